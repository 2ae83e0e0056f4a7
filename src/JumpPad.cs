/*
 * Plays this object's "JumpPad" animation whenever a Player-tagged collider enters its 2D trigger;
 * it applies no force itself.
 */
using UnityEngine;

public class JumpPad : MonoBehaviour
{
    private Animator animator;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();


    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            animator.SetTrigger("JumpPad");

           

        }

        

    }
}
