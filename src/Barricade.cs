/*
 * When a Player-tagged collider enters this trigger, plays the "Play" animation on this object and
 * on the linked barricade object, and requests the barricade sound from the AudioManager once.
 */
using UnityEngine;

public class Barricade : MonoBehaviour
{
    public GameObject barricade;
    private Animator animator;
    private bool activated;


    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();


    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {

            barricade.GetComponent<Animator>().SetTrigger("Play");
            animator.SetTrigger("Play");

            // The animations replay on every entry; this flag limits the sound to the first one.
            if (!activated)
            {
                GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>().ActivateBarricade();
                activated = true;
            }



        }



    }
}
