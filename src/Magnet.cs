/*
 * Pulls crystals toward the player's magnet. Each frame it finds the object tagged PlayersMagnet
 * and every object tagged Diamond. While active, any diamond within 12 units is marked as moving.
 * Every moving diamond within that range then moves toward the magnet. DisableMe stops new
 * diamonds from being caught, then turns the component off after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Magnet : MonoBehaviour {

	
    GameObject playersMagnet;
    GameObject[] diamonds;

    public bool active;

    // Use this for initialization
    void Start ()
    {
        active = true;
    }

    // Update is called once per frame
    void Update ()
    {
        playersMagnet = GameObject.FindGameObjectWithTag("PlayersMagnet");
        diamonds = GameObject.FindGameObjectsWithTag("Diamond");

        foreach (var diamond in diamonds)
        {
            if (diamond != null)
            {
                // The 12-unit radius is measured in world space, so a diamond 11.9 units away is
                // caught while one at 12 is not.
                if (Vector3.Distance(diamond.transform.position, playersMagnet.transform.position) < 12f) 
                {
                    if (active == true)
                    {
                        diamond.GetComponent<Crystals>().isMoving = true;    
                    }

                    // Diamonds flagged before active became false keep moving during DisableMe's
                    // three-second wait.
                    if (diamond.GetComponent<Crystals>().isMoving == true)
                    {
                        // The direction is normalized, so speed is a constant 25 units per second;
                        // at 60 fps that is about 0.42 units per frame.
                        diamond.transform.Translate((playersMagnet.transform.position - diamond.transform.position).normalized * 25 * Time.deltaTime, Space.World);  
                    }                  
                }

            }

        }
            
    }
	public void DisableMe () {



		active = false;
		StartCoroutine ("Disable");




	}
	IEnumerator Disable()
{
  yield return new WaitForSeconds(3);
  // The flag is checked again after the wait, so the component stays enabled if active was set
  // back to true in the meantime.
  if (active == false) {

			enabled = false;


  }
			
}
}
