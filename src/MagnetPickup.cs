/*
 * Destroys this pickup when a Player-tagged collider enters it, applying no effect itself.
 */
using UnityEngine;



public class MagnetPickup : MonoBehaviour
{

    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
         
            Destroy(gameObject);
        }

    }

}
