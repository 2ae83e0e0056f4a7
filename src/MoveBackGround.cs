/*
 * When a collider tagged Player enters this object's 2D trigger, the CameraBackgrounds component
 * on backgrounds is told to update.
 */
using UnityEngine;

public class MoveBackGround : MonoBehaviour
{

	public string myRole;
	public GameObject backgrounds;
	CameraBackgrounds camerabg;


	// Use this for initialization
	void Start() {
		
		// Cached once in Start, so backgrounds must already carry a CameraBackgrounds component
		// before the first trigger.
		camerabg = backgrounds.GetComponent<CameraBackgrounds> ();
			
	}
	

	void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject.CompareTag ("Player")) {
			if (myRole.Equals("Front")) {
				camerabg.UpdateBacgkrounds ();
			} else {
				camerabg.UpdateBacgkrounds ();
			}

		}
	}
}
