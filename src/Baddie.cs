/*
 * Moves an object toward a target by a fixed step every frame and turns it to face that target.
 */
using UnityEngine;

public class Baddie : MonoBehaviour
{
	GameObject target;
	float speed;

	public Baddie()
	{

	}

	/// <summary>
	/// Must run before the first Update, because Follow reads target.
	/// </summary>
	public void setBaddie(GameObject t, float s,int x,int y) {
		this.target = t;
		this.speed = s;

		this.gameObject.transform.position = new Vector2(x, y);
	}

	// Use this for initialization
	void Start () {
	
			
	}
	
	// Update is called once per frame
	void Update () {
		Follow ();
	}
	
	void Follow()
	{

		// The step is not scaled by frame time.
		transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed);
		transform.LookAt(target.transform);
	}

	void Evade()
	{


		transform.LookAt(target.transform);
		transform.Rotate(0,180,0);
		transform.Translate(Vector3.forward);
	}


}
