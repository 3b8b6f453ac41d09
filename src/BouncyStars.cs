/*
 * Follows a projectile arc from a start point, bouncing off colliders found by raycasts, and
 * leaves stars along the path. setBouncyStars builds the star pool and launch values, and
 * DropStars starts the clock. Each Update then works out the arc point, restarts the arc on a
 * nearby hit and lets dropStar place a pooled star.
 */
using System;
using UnityEngine;

public class BouncyStars : MonoBehaviour
{
	GameObject[] goStars;

	int nStars;
	int gap=8;
	float x;
	float y;
	int curStarIndex;
    
    
	float dropX;
	float dropY;
	bool bDrop;	

	public float jumpTimeStep=4.0f;
	
	float jumpVel;
	float jumpAng;

	float jumpTimeStart;
    
	int jumpDir;

	float sx;
	float sy;

	float prevX;
	float prevY;

	float OffsetDown=3.33f;
	
	RaycastHit hitUp;
	RaycastHit hitDown;
	RaycastHit hitLeft;
	RaycastHit hitRight;

	public void setBouncyStars(GameObject pfStar, int nStars,int gap, float x,
	                           float y,float velocity, float angle,int dir)
	{
		goStars = new GameObject[nStars];
		this.nStars  = nStars;

		for (int i=0;i<goStars.Length;i++) {
			goStars[i] = GameObject.Instantiate(pfStar) as GameObject;
			goStars[i].name="pfStar";
		}

		prevX = 0;
		prevY = 0;
		
		this.gap = gap;
		this.x = x;
		this.y = y;
		this.transform.position = new Vector3(x, y, 0);
		this.jumpVel = velocity;
		this.jumpAng = angle;
		this.jumpDir = dir;
	}


	public void DropStars() {
		jumpTimeStart = Time.time;    
		bDrop = true;        
	}
	
	void dropStar()
	{
	
		// While either stored coordinate is zero, as on the first call, the current point is
		// stored and no star is placed.
		if (dropX == 0 || dropY ==0) {   
			dropX = sx;
			dropY = sy;
		}

		// A star moves only once the path is more than gap units from the last drop on some axis.
		// With gap 8, going from x 10 to 19 places one.
		if (Math.Abs(dropX-sx)>gap || Math.Abs(dropY-sy)>gap) {    
			dropX = sx;
			dropY = sy;
			goStars[curStarIndex].transform.position = new Vector3(dropX+0, dropY, 0);

			curStarIndex++;
			// Stars are reused in a ring, so the trail never holds more than nStars.
			if (curStarIndex == nStars) {
				curStarIndex = 0;
			}
		}
	}
	
	float jumpX(float t, float v, float a) {                
		return v*Utils.Cos(a) * t;
	}
	
	float jumpY(float t, float v, float a) {
		// The arc peaks at t = v·sin(a)/20.
		return v*Utils.Sin(a) * t - 10*t*t;
	}
	
	
	void Start() {
		
	}
	
	void Update() {
		if (bDrop) {
			float now =( Time.time - jumpTimeStart)*jumpTimeStep;
			sx = x + jumpDir*jumpX(now, jumpVel, jumpAng);
			sy = y + jumpY(now, jumpVel, jumpAng);
			
			
			float distUp = 7;
			float distDown = 7;
			float distLeft = 7;
			float distRight=7;

			float disUp		=0;
			float disDown	=0;
			float disLeft	=0;
			float disRight	=0;
			
			Vector2 tPos = new Vector2(sx,sy);

			if (Physics.Raycast(tPos, Vector3.up, out hitUp, distUp))
	            
			disUp = Vector2.Distance(tPos, hitUp.point);	
			if (Physics.Raycast(tPos, -Vector3.up, out hitDown, distDown))            
				disDown = Vector2.Distance(tPos, hitDown.point);	
			if (Physics.Raycast(tPos, -Vector3.right, out hitLeft, distLeft))            
				disLeft = Vector2.Distance(tPos, hitLeft.point);	
			if (Physics.Raycast(tPos, Vector3.right, out hitRight, distRight))  
				disRight = Vector2.Distance(tPos, hitRight.point);	
			
	
			// Only a wall on the side of travel within OffsetDown flips direction. A distance of 0
			// means the ray hit nothing.
			if (jumpDir < 0) {		
				if (disLeft!=0 && disLeft<=OffsetDown) {
					jumpDir *= -1;
					BounceReset();
				}
			}
			else {
				if (disRight!=0 && disRight<=OffsetDown) {
					jumpDir*=-1;
					BounceReset();
				}
			}
		
			
			if (disDown!=0 && disDown<=OffsetDown) {
				BounceReset();
			}
			if (disUp!=0 && disUp<=OffsetDown) {
			BounceReset();
			}
			
			
			
			
	
		
			dropStar();
		}
	}
	/// <summary>
	/// Restarts the arc from here at nine tenths of the speed, so 20 becomes 18. A frame that hits
	/// both a wall and the floor calls this twice.
	/// </summary>
	void BounceReset()
	{
		x = sx;
		y = sy;
		jumpTimeStart = Time.time;
		jumpVel -=jumpVel/10;
	}
	
}
