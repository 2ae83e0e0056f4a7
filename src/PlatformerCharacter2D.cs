/*
 * Moves the player character through physics. FixedUpdate tests two capsules under GroundCheck,
 * one against the ground layers and one against the water layers, and copies the results into
 * Animator bools. Move sets horizontal velocity to m_MaxSpeed only while either test hits. Jump
 * chooses between a ground jump, one mid-air double jump and a jump out of water, while JumpPad
 * and EnemyBounce launch from an external hit. Platformer2DUserControl writes the public speed,
 * animator and rigidbody fields directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;




    public class PlatformerCharacter2D : MonoBehaviour
    {
        /// <summary>
        /// Top horizontal speed, written by Platformer2DUserControl; 0 stops the character whenever
        /// it touches ground or water.
        /// </summary>
        public float m_MaxSpeed;

        [SerializeField] private float m_JumpForce = 920f; // Amount of force added when the player jumps.
        [SerializeField] private LayerMask m_WhatIsGround;
        [SerializeField] private LayerMask m_WhatIsWatter;
        private Transform m_GroundCheck; // A position marking where to check if the player is grounded.
        const float k_GroundedRadius = .2f; // Radius of the overlap circle to determine if grounded
        public bool m_Grounded;
        public Animator m_Anim; // Reference to the player's animator component.
        public Rigidbody2D m_Rigidbody2D;
        Platformer2DUserControl m_PlayerController;
        public bool m_WatterGround;
        LevelManager m_levelManager;
        public float jumpadForce = 500f;
        public float watterForce = 700f;
        public float doubleJumpForce = 200f;
        public float enemyJumpForce = 100f;

 

        private bool m_FacingRight = true;  // For determining which way the player is currently facing.
        /// <summary>
        /// Re-armed by a ground jump or a JumpPad launch, and spent by a double jump, an
        /// EnemyBounce or a water jump.
        /// </summary>
        private bool allowDoubleJump = true;
        /// <summary>
        /// Size of the horizontal capsule used for both the ground test and the water test.
        /// </summary>
        private Vector2 capsule = new Vector2(2.8f, 0.2f);

        private void Awake()
        {
            // Setting up references.
            m_GroundCheck = transform.Find("GroundCheck");
            m_Anim = GetComponent<Animator>();
            m_Rigidbody2D = GetComponent<Rigidbody2D>();
            m_PlayerController = GetComponent<Platformer2DUserControl>();
            m_levelManager = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();

        }

        private void FixedUpdate()
        {
            // Just telling the player that it's grounded.

           m_Grounded = Physics2D.OverlapCapsule(m_GroundCheck.position, capsule, CapsuleDirection2D.Horizontal, 280f, m_WhatIsGround);
            // Ground and water are tested separately, so both flags can be true in the same step.
            m_WatterGround = Physics2D.OverlapCapsule(m_GroundCheck.position, capsule, CapsuleDirection2D.Horizontal, 280f, m_WhatIsWatter);
            m_Anim.SetBool("Ground", m_Grounded);
            m_Anim.SetBool("Watter", m_WatterGround);
        }

        // Basic moving of the player
        public void Move()
        {



            // In the air the x velocity is left as it is, so the character keeps its speed from
            // takeoff.
            if (m_Grounded)
            {
                m_Rigidbody2D.velocity = new Vector2(1f * m_MaxSpeed, m_Rigidbody2D.velocity.y);
            }

            if (m_WatterGround)
            {
                
                m_Rigidbody2D.velocity = new Vector2(1f * m_MaxSpeed, m_Rigidbody2D.velocity.y);
            }


        }

        // This is determened from whiul the player clicks on the screen.
        public void Jump()
        {
            // Requires both the physics flag and the Animator's "Ground" bool.
            if (m_Grounded && m_Anim.GetBool("Ground"))
            {
                m_levelManager.playJump();
                // Cleared at once, so another click before the next physics step counts as a
                // double jump.
                m_Grounded = false;
                m_Anim.SetBool("Ground", false);
                m_Anim.SetTrigger("Jump");
                m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce));
                allowDoubleJump = true;
                m_Anim.ResetTrigger("Jump");


            }
            
           
            
            else if (!m_Grounded && allowDoubleJump && !m_WatterGround)
            {
                m_levelManager.playDoubleJump();
                m_Anim.SetTrigger("DoubleJump");
                // Zeroing vertical speed gives the same height at any point of the fall: 920 + 200
                // = 1120 force.
                m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, 0);
                m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce + doubleJumpForce));
                // Gravity is raised to 6 here and not lowered again in this class; ShieldRevive
                // sets 5.
                m_Rigidbody2D.gravityScale = 6f;            
                allowDoubleJump = false;
            }

            // Not chained with the checks above, so one click can apply a ground jump and this
            // water jump if both tests hit.
            if (m_WatterGround && m_Anim.GetBool("Watter"))
            {
                if (m_levelManager.currentWorld.Equals("World1"))
                {
                    m_PlayerController.ground.GetComponent<BoxCollider2D>().enabled = false;
                }

                m_levelManager.DoubleJump();
                m_levelManager.OutOfWatter();
                m_Anim.SetBool("Swim", false);
                m_Anim.SetBool("Watter", false);
                m_Anim.SetTrigger("JumpOutOfWatter");
                // Jumping out of water adds 920 + 700 = 1620 force without zeroing vertical speed.
                m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce + watterForce));
                allowDoubleJump = false;
                m_PlayerController.StartCoroutine("SpawnIce");
                // "Swim" is turned back on 0.5 seconds later.
                StartCoroutine("AllowBackInWater");
            }


        }

        /// <summary>
        /// Launches from a spring: vertical speed zeroed, then 920 + 500 force, and the double jump
        /// is re-armed.
        /// </summary>
        public void JumpPad()
        {

            m_Anim.SetBool("SpringJumped", true);
            m_Anim.SetBool("Ground", false);
            m_Anim.SetTrigger("JumpSpring");
            m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, 0);
            m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce + jumpadForce));
            m_Rigidbody2D.gravityScale = 6f;
            allowDoubleJump = true;
            

        }

        /// <summary>
        /// Like JumpPad with 920 + 100 force, but the double jump is used up.
        /// </summary>
        public void EnemyBounce()
        {

            m_Anim.SetBool("SpringJumped", true);
            m_Anim.SetBool("Ground", false);
            m_Anim.SetTrigger("JumpSpring");
            m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, 0);
            m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce + enemyJumpForce));
            m_Rigidbody2D.gravityScale = 6f;
            allowDoubleJump = false;


        }


        public IEnumerator AllowBackInWater()
        {

            yield return new WaitForSeconds(0.5f);
            m_Anim.SetBool("Swim", true);



        }
    }
