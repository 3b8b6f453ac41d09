/*
 * Pulls star pickups toward the player. Any trigger object named exactly "pfStar" is stored in a
 * fixed ring buffer of _Global.MagnetIndex slots, and Update moves each stored object toward this
 * object's position every frame. The CharacterController's radius and height set the catch area
 * and are sized from _Global.MagnetSize in Awake.
 */
using UnityEngine;

public class PlayerMagnet : MonoBehaviour {
	
	// NOTE: for child controller and magnet script
	
	
	public CharacterController cc;
	/// <summary>
	/// Ring buffer of pulled stars; the array length is read from _Global.MagnetIndex when each
	/// instance is created, and Unity's null check also skips stars that have since been destroyed.
	/// </summary>
	GameObject[] goSprite = new GameObject[_Global.MagnetIndex];
	int starIndex = 0;
	
	public void setMagnet (float size) {
		
		this.cc.radius = size;
		this.cc.height = size;
		
	}
	

	
	void Awake () {
		setMagnet (_Global.MagnetSize);
	}
	
	void Update () {
		for (int i = 0; i < goSprite.Length; i++) {
			if (goSprite[i] != null) {
				// Moves at most MagnetSpeed units per frame (2 by default), so a star stops on the
				// player instead of overshooting it.
				goSprite[i].transform.position = Vector3.MoveTowards (goSprite[i].transform.position, this.gameObject.transform.position, _Global.MagnetSpeed);
			}
		}
	}
	
	public void OnTriggerEnter (Collider trigger) {
		string name = trigger.gameObject.name.ToString();
		switch (name) {
			
			
		case "pfStar":
			goSprite[starIndex] = trigger.gameObject;
			starIndex++;
			// Wraps the write index: with 25 slots, the 26th star goes into slot 0 and replaces
			// the first star's reference.
			if (starIndex > goSprite.Length-1) {
				starIndex = 0;
			}
			break;
		}
		
		
	}
	
	
	
	
	
}
