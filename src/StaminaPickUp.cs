/*
 * Hides a stamina pickup when a Player-tagged collider touches it by turning off its particle
 * object, child sprite and collider while the GameObject stays active, so EnableEmition can
 * restore it, as GetClosest does on revive.
 */
using UnityEngine;



// This when Stamina Pick UPs collected. 
public class StaminaPickUp : MonoBehaviour
{
    public GameObject particlesystem;
    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
   
            DisableEmition();
        }

    }

    public void DisableEmition()
    {
        particlesystem.SetActive(false);
        gameObject.GetComponentInChildren<SpriteRenderer>().enabled = false;
        gameObject.GetComponent<CircleCollider2D>().enabled = false;
    }

    public void EnableEmition()
    {
        particlesystem.SetActive(true);
        gameObject.GetComponentInChildren<SpriteRenderer>().enabled = true;
        gameObject.GetComponent<CircleCollider2D>().enabled = true;
    }


}
