/*
 * Starts iTween animations on its object when Start runs: a looping move by (mx, my, mz) over
 * mtime seconds if mtime is nonzero, and a looping Z rotation by rotateZ over rtime if rotateZ is
 * nonzero.
 */
using UnityEngine;
using System.Collections;

public class MoveScript : MonoBehaviour
{
    public float mx, my, mz, mtime;
    public float rtime, rotateZ;
    public string mEaseType = "easeInOutQuad";
    public string mLoopType = "pingPong";
    public string rEaseType = "linear";
    public string rLoopType = "loop";

    GameObject go;

    // Use this for initialization
    void Start () {
        go = gameObject;
        if (name.Equals("pfBaddieRotate")) {
            // An object named exactly pfBaddieRotate is hidden but still gets its tweens.
            renderer.enabled = false;
        }
        
        Hashtable parameters = new Hashtable();

        if (mtime != 0){
            parameters.Add("x",mx);
            parameters.Add("y",my);
            parameters.Add("z",mz);
            parameters.Add("time",mtime);
            parameters.Add("easetype",mEaseType);
            parameters.Add("looptype", mLoopType);
            iTween.MoveBy(gameObject, parameters);
        }

        if (rotateZ != 0){
            // A fresh table keeps the move keys out of RotateBy. iTween reads RotateBy amounts as
            // fractions of a full turn, so rotateZ 1 spins the object 360 degrees.
            parameters = new Hashtable();
            parameters.Add("z",rotateZ);
            parameters.Add("time",rtime);
            parameters.Add("easetype",rEaseType);
            parameters.Add("looptype", rLoopType);
            iTween.RotateBy(gameObject, parameters);
        }
    }
}
