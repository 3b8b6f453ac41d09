/*
 * Plain data node holding a start point, angle, velocity and direction, with a parent link so
 * nodes can be chained back toward a root.
 */
using UnityEngine;

public class PlayerNode
{
public PlayerNode parent;
public float startX;
public float startY;
public float Angle;
public float Velocity;
public int Dir;

	public void setNode (float pStartX, float pStartY, float pAngle, float pVel, int pDir, PlayerNode p) {
		this.startX = pStartX;
		this.startY = pStartY;
		this.Angle = pAngle;
		this.Velocity = pVel;
		this.Dir = pDir;
		this.parent = p;
	}
	

  
  
}
