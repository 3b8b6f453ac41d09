using UnityEngine;

public class _Test_ : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
		// The debug ray is drawn 5 units straight down, the same segment the linecast probes.
		float nDist = 5;
			
		Debug.DrawRay(this.transform.position, new Vector2(0, -nDist), Color.white);		
		RaycastHit hit;
		
		GameObject go = null;
		
		// The probe uses 3D Physics, so it hits only 3D colliders; 2D colliders are ignored.
		if (Physics.Linecast(this.transform.position, new Vector2(this.transform.position.x, this.transform.position.y - nDist), out hit))
		{
			go = hit.collider.gameObject;						
			
			if (go != null)
			{
				Debug.Log(go.name + ", " + Vector2.Distance (this.transform.position, hit.point));
			}			
		}				
    }
}
