/*
 * Drives the player in the runner. Update drains stamina (health) while the game runs, kills the
 * player on timeout, turns mouse clicks into jumps and times the coin magnet, while FixedUpdate
 * moves the character each physics step. Trigger handlers route tagged objects to pickups, speed
 * zones, water, enemies, checkpoints and the level end, usually notifying LevelManager as well.
 * PlayerDie either spends the shield on 3 seconds of invincibility or stops the character and
 * reports death; ReviveVideo leads through GetClosest, ShieldRevive and ResumeGame to respawn at
 * the nearest Safespawn. The flags playerAlive, shieldPowerUp, invincible and coinMagnet are
 * shared by all these paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    [RequireComponent(typeof(PlatformerCharacter2D))]
    public class Platformer2DUserControl : MonoBehaviour
    {
        private PlatformerCharacter2D m_Character;
        /// <summary>
        /// CurrentVal is the remaining stamina in seconds, drained by 1 per second in Update;
        /// MaxVal is set by the level-type methods.
        /// </summary>
        [SerializeField] private Stat health;
        private LevelManager m_LevelManager;
        private bool m_Jump;
        private bool allowClicks = true;
        public GameObject ground;

        public GameObject waterbubles;
        public GameObject shieldBubble;
        
        public GameObject magnetElectricity;

        /// <summary>
        /// Cleared on death or level end, which stops Update's drain, input and magnet timer;
        /// PlayerDie uses it so a death runs only once.
        /// </summary>
        public bool playerAlive = true;
        public bool coinMagnet;
        public bool shieldPowerUp;
        /// <summary>
        /// Magnet duration in seconds: a Magnet pickup sets 15, StompMagnet sets 1, and
        /// PowerUpActivate(0) reuses whatever value was set last.
        /// </summary>
        public float timeForMagnet = 15f;
        public float MagnetTimer;
        public float ShieldTimer;
        public float StaminaTimer;

        /// <summary>
        /// Set only by TimeAttackLevel and NotTimeAttackLevel; it selects the starting speed and
        /// the stamina refill size.
        /// </summary>
        private bool timeattack;
        private float newstaminatimer;
        private float timerOut;
        /// <summary>
        /// Set by GetClosest and read by ShieldRevive 0.5 seconds later; it stays unset if no
        /// Safespawn object exists.
        /// </summary>
        private GameObject closest;

        private Magnet _magnet;

        private Animator m_Anim;
        private int sound;
        public GameObject waterSplash;
        public GameObject safeSpawnPosition;

        public GameObject iceBreakParticle;
        /// <summary>
        /// True during the 3 seconds after a shield absorbs a hit; enemies cannot kill the player
        /// meanwhile.
        /// </summary>
        public bool invincible;
        /// <summary>
        /// True from WaterEntrance until WaterGround; clicks are ignored while it is set.
        /// </summary>
        public bool enteringWater;
        public bool canstart;

        private void Awake()
        {
            m_Character = GetComponent<PlatformerCharacter2D>();
            _magnet = GetComponent<Magnet>();
            m_Anim = GetComponent<Animator>();
            // Found by tag, so the scene must contain an object tagged LevelManager before Awake
            // runs.
            m_LevelManager = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();

        }

        private void Start()
        {
            sound = PlayerPrefs.GetInt("Sound");
         }

        public void StartPlay()
        {
            m_Anim.SetTrigger("StartGame");
            // Time-attack levels start at the speed-up speed instead of the normal one.
            if (timeattack == false)
            {
                m_Character.m_MaxSpeed = m_LevelManager.playerSpeed;
            }
            else
            {
                m_Character.m_MaxSpeed = m_LevelManager.playerSpeedUpSpeed;
            }
        }


        public IEnumerator RemoveTransition()
        {

            yield return new WaitForSeconds(1f);
            
        }


        private void OnCollisionEnter2D(Collision2D coll)

        {

            if (coll.gameObject.tag == "Jelly")
            {
                m_LevelManager._audioManager.JellyJump();

            }

        }

        void OnTriggerEnter2D(Collider2D other)
        {
            switch (other.gameObject.tag)
            {
                case "WaterEntrance":
                    enteringWater = true;
                    // Turning off the ground collider lets the player sink into the water;
                    // ReturnPlatform turns it back on after a jump out in World1.
                    ground.GetComponent<BoxCollider2D>().enabled = false;
                    WaterSplash();
                    if (sound == 0) { m_LevelManager.EnterWatter(); }
                    break;
                    
                // Splashes like WaterEntrance but keeps the ground collider enabled.
                case "WatterWorld":


                    WaterSplash();
                    if (sound == 0) { m_LevelManager.EnterWatter(); }
                    break;

                case "WaterGround":
                    waterbubles.SetActive(true);
                    enteringWater = false;
                    break;

                case "Shield":
                    // A second shield while one is active does nothing, not even the LevelManager
                    // notification.
                    if (!shieldPowerUp)
                    {
                        m_LevelManager.ShieldPickup();
                        shieldPowerUp = true;
                        shieldBubble.SetActive(true);
                    }
                    break;
                case "Diamond":
                    // Deactivated rather than destroyed, which drops it from countCrystals.
                    other.gameObject.SetActive(false);
                    m_LevelManager.DiamondPickup();
                    break;

                // Restarts the magnet at a full 15 seconds even if one is already running, so a
                // pickup extends it.
                case "Magnet":
                    _magnet.enabled = true;
                    _magnet.active = true;
                    coinMagnet = true;
                    magnetElectricity.SetActive(true);
                    timeForMagnet = 15f;
                    MagnetTimer = 0f;
                    m_LevelManager.MagnetOn();




                    break;

                case "StaminaPickup":
                    m_LevelManager.StaminaPickup();
                    // Refills 10 stamina seconds, or 5 in a time-attack level.
                    UpdateTimerStamina();
                    break;

                // Speed zones change the top speed only while the player is inside;
                // OnTriggerExit2D sets playerSpeed back.
                case "SpeedUp":
                    m_Character.m_MaxSpeed = m_LevelManager.playerSpeedUpSpeed;
                    m_LevelManager._audioManager.SoundDown();
                    m_LevelManager.PlaySpeedUpAudio();

                    break;

                case "SlowDown":
                    m_Character.m_MaxSpeed = m_LevelManager.playerSlowDownSpeed;
                    m_LevelManager._audioManager.SoundDown();
                    m_LevelManager.SpeedDown();
                    break;

                case "JumpSpring":
                    // SpringJump clears the SpringJumped animator bool 0.2 seconds after JumpPad
                    // or EnemyBounce sets it.
                    StartCoroutine("SpringJump");
                    m_Character.JumpPad();
                    m_LevelManager.JumpPad();
                    break;

                case "EnemyJump":
                    StartCoroutine("SpringJump");
                    m_Character.EnemyBounce();
                    m_LevelManager.JumpPad();
                    break;


                case "Enemy":
                    if (invincible == false)
                    {
                        // With a shield, PlayerDie spends it instead of killing, and an active
                        // magnet is switched off as well.
                        if (shieldPowerUp == false)
                        {
                            PlayerDie();

                        }
                        else
                        {


                            PlayerDie();
                            if (coinMagnet)
                            {
                                coinMagnet = false;
                                MagnetTimer = 0f;
                                m_LevelManager.MagnetOff();
                                magnetElectricity.SetActive(false);

                            }

                        }

                    }
                    break;

                case "EndLevel":
                    // Clearing playerAlive stops Update's stamina drain and click handling once
                    // the level ends.
                    playerAlive = false;
                    m_Character.m_MaxSpeed = 0f;
                    m_Anim.SetTrigger("LevelEnded");
                    m_LevelManager.LevelDone();
                    break;

                case "SpawnCheckPoint":

                    other.gameObject.GetComponent<SpawnCheckPoint>().EnableParticleSystem();
                    // The respawn marker takes the player's current x with a fixed height of 1.5.
                    safeSpawnPosition.transform.position = new Vector3(gameObject.transform.position.x, 1.5f, 0.0f);
                    m_LevelManager.PlayCheckPointSound();

                    break;

            }
        }

        /// <summary>
        /// Keeps checking while the player overlaps an enemy, so once the shield and invincibility
        /// run out an enemy still being touched kills the player.
        /// </summary>
        private void OnTriggerStay2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Enemy"))
            {

                if (invincible == false && shieldPowerUp == false)
                {
                    PlayerDie();

                }

            }
        }

        /// <summary>
        /// Leaving either speed zone restores playerSpeed and normal audio.
        /// </summary>
        private void OnTriggerExit2D(Collider2D other)
        {
            switch (other.gameObject.tag)
            {
                case "SpeedUp":


                    m_Character.m_MaxSpeed = m_LevelManager.playerSpeed;
                    m_LevelManager._audioManager.SoundNormal();
                    break;
                case "SlowDown":
                    m_Character.m_MaxSpeed = m_LevelManager.playerSpeed;
                    m_LevelManager._audioManager.SoundNormal();

                    break;
                case "WaterGround":
                    waterbubles.SetActive(false);

                    break;

            }
        }
        

        /// <summary>
        /// Finds the nearest Safespawn, re-shows every stamina pickup, then starts ShieldRevive.
        /// </summary>
        public void GetClosest()
        {

            GameObject[] gos;
            gos = GameObject.FindGameObjectsWithTag("Safespawn");
            float distance = Mathf.Infinity;
            Vector3 position = transform.position;
            foreach (GameObject go in gos)
            {
                Vector3 diff = go.transform.position - position;
                // Comparing squared distances keeps the same ordering without a square root; the
                // first object at the smallest distance wins ties.
                float curDistance = diff.sqrMagnitude;
                if (curDistance < distance)
                {
                    closest = go;
                    distance = curDistance;
                }
            }

            GameObject[] gostamina;
            // Collected stamina pickups keep their GameObject active with only renderer and
            // collider off, so this search still finds them to restore.
            gostamina = GameObject.FindGameObjectsWithTag("StaminaPickup");

            foreach (GameObject go in gostamina)
            {
                go.GetComponent<StaminaPickUp>().EnableEmition();
            }


            StartCoroutine("ShieldRevive");
        }



        public void PlayerDie()
        {
            // A shield absorbs the hit: invincibility lasts 3 seconds, and shieldPowerUp stays
            // true until Invincible clears it.
            if (shieldPowerUp)
            {
                invincible = true;
                shieldBubble.GetComponent<Animator>().SetTrigger("Bubble");
                StartCoroutine("Invincible");
            }
            else
            {
                // Guards against repeated calls from OnTriggerStay2D or the timeout path after
                // death.
                if (playerAlive)
                {
                    playerAlive = false;

                    m_Character.m_Anim.SetTrigger("Die");

                    m_Character.m_MaxSpeed = 0f;
                    m_Character.m_Rigidbody2D.velocity = new Vector2(0f, 0f);
                    // Zero velocity and zero gravity leave the body fixed where it died;
                    // ShieldRevive sets gravity back to 5.
                    m_Character.m_Rigidbody2D.gravityScale = 0f;

                    _magnet.enabled = false;
                    shieldBubble.SetActive(false);
                    magnetElectricity.SetActive(false);
                    waterbubles.SetActive(false);
                    m_LevelManager.PlayDieAudio();


                    // Reports death to LevelManager 0.3 seconds later and hides the mesh.
                    StartCoroutine("Killme");
                }
            }
        }

        public IEnumerator Invincible()
        {
            yield return new WaitForSeconds(3f);
            invincible = false;
            shieldBubble.GetComponent<Animator>().SetTrigger("Off");
            shieldBubble.SetActive(false);
            shieldPowerUp = false;
        }

        public IEnumerator Killme()
        {

            yield return new WaitForSeconds(0.3f);
            m_LevelManager.PlayerDead();
            // ShieldRevive turns the MeshRenderer back on.
            this.GetComponent<MeshRenderer>().enabled = false;

        }

        public void ReviveVideo()
        {


            m_Character.m_Anim.SetTrigger("Revive");
            GetClosest();

        }

 
        void Update()
        {

            if (Input.GetKeyDown(KeyCode.O))
            {
                PlayerDie();
            }

            if (Input.GetKeyDown(KeyCode.I))
            {
                m_LevelManager.RevivePlayer();
            }


            if (playerAlive == true && m_LevelManager.levelCompleated == false)
            {


                if (m_LevelManager.gameStarted)
                {

                    // Drains one stamina second per real second; a normal level's 60 lasts 60
                    // seconds.
                    health.CurrentVal -= 1f * Time.deltaTime;
                    StaminaTimer = health.CurrentVal;


                    // Runs only once, because PlayerDie clears playerAlive and Update then skips
                    // this block.
                    if (health.CurrentVal <= 0f)
                    {

                        m_LevelManager.PlayerTimeOut();
                        // A shield does not hold off a timeout.
                        shieldPowerUp = false;
                        PlayerDie();


                    }

                    if (Input.GetMouseButtonDown(0))

                    {
                        // Clicks are ignored between the water entrance and the water ground.
                        if (enteringWater == false)
                        {
                            m_Character.Jump();


                            // Jump does not change m_WatterGround, so this reads the water state
                            // from before the click; in World1 the ground collider returns 0.3
                            // seconds later.
                            if (m_Character.m_WatterGround == true)
                            {

                                waterbubles.SetActive(false);
                                if (m_LevelManager.currentWorld.Equals("World1"))
                                {
                                    StartCoroutine("ReturnPlatform");
                                }

                            }

                        }

                    }
                    if (coinMagnet)
                    {
                        MagnetTimer += 1f * Time.deltaTime;

                        // The timer runs only while the player is alive and the game has started,
                        // e.g. 15 seconds of play for a 15-second magnet.
                        if (MagnetTimer >= timeForMagnet)
                        {
                            coinMagnet = false;
                            MagnetTimer = 0f;
                            magnetElectricity.SetActive(false);
                            _magnet.DisableMe();

                        }
                    }
                }

            }
                    
        }

        public IEnumerator ShieldRevive()
        {
            yield return new WaitForSeconds(0.5f);
            // Makes the body simulated again before it is moved to the spawn point.
            m_Character.m_Rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            m_Character.m_Anim.SetTrigger("Revive");
            this.gameObject.transform.position = new Vector3(closest.transform.position.x, closest.transform.position.y, 0);
            waterbubles.SetActive(false);
            playerAlive = true;

            m_Character.m_Rigidbody2D.gravityScale = 5f;
            // Holds the player still through the revive countdown.
            m_Character.m_MaxSpeed = 0f;
            // A revive always comes back without a shield.
            shieldPowerUp = false;
            this.GetComponent<MeshRenderer>().enabled = true;
            StartCoroutine("ResumeGame");
            // A revive also grants the usual stamina refill of 10, or 5 in time attack.
            UpdateTimerStamina();
        }

        public IEnumerator ResumeGame()
        {

            // The countdown shows for 1.64 seconds before LevelManager.StartGame is called.
            m_LevelManager.GoCount();
            yield return new WaitForSeconds(1.64f);
            m_LevelManager.StartGame();
            m_Character.m_Anim.ResetTrigger("Revive");
            m_LevelManager.GoCountOff();

        }


        IEnumerator ReturnPlatform()
        {

            yield return new WaitForSeconds(0.3f);
            ground.GetComponent<BoxCollider2D>().enabled = true;

        }



        private void FixedUpdate()
        {
            // Move changes horizontal velocity only when the character touches ground or water
            // ground.
            m_Character.Move();
        }

        /// <summary>
        /// The number of Diamond objects in the level.
        /// </summary>
        public int countCrystals()
        {
            GameObject[] gos;
            // FindGameObjectsWithTag returns only active objects, and collected diamonds are
            // deactivated, so this counts those not yet picked up.
            gos = GameObject.FindGameObjectsWithTag("Diamond");
            int count = 0;

            foreach (GameObject go in gos)
            {
                count += 1;

            }

            return count;

        }
        void UpdateTimerStamina()
        {


            if (timeattack == false)
            {
                health.CurrentVal += 10;
            }
            else
            {
                health.CurrentVal += 5;
            }


        }

        public void WaterSplash()
        {


            // Deactivating then reactivating restarts the splash effect when it is already
            // showing.
            waterSplash.SetActive(false);
            waterSplash.SetActive(true);
            // Puts the splash 0.8 units ahead of the player at height 0.
            waterSplash.transform.position = new Vector3(gameObject.transform.position.x + 0.8f, 0.0f, 0.0f);



        }

        /// <summary>
        /// 0 starts a magnet, 1 a shield, 2 does nothing and 3 adds bonus time; any other value is
        /// ignored.
        /// </summary>
        public void PowerUpActivate(int number)
        {
            if (number == 0)
            {
                _magnet.enabled = true;
                _magnet.active = true;
                coinMagnet = true;
                magnetElectricity.SetActive(true);
                // The duration is not reset here, so this magnet lasts whatever timeForMagnet
                // currently holds.
                MagnetTimer = 0f;
                m_LevelManager.MagnetOn();
            }
            else if (number == 1)
            {

                m_LevelManager.ShieldPickup();
                shieldPowerUp = true;
                shieldBubble.SetActive(true);
            }
            else if (number == 2)
            {

            }
            else if (number == 3)
            {
                BonusTime();
            }
               

        }

        public void BonusTime()
        {
            // Raises the cap and refills to it; a normal level goes from 60 to a full 90.
            health.MaxVal += 30f;
            health.CurrentVal = health.MaxVal;
        }




        public void NotTimeAttackLevel()
        {

            timeattack = false;
            // A normal level starts full at 60 stamina seconds.
            health.MaxVal = 60;
            health.CurrentVal = 60;
        }

        public void TimeAttackLevel()
        {

            timeattack = true;
            health.MaxVal = 30;
            // A time-attack level starts at 10 of a possible 30.
            health.CurrentVal = 10;

        }

        public IEnumerator SpringJump()
        {

            yield return new WaitForSeconds(0.2f);
            m_Anim.SetBool("SpringJumped", false);


        }

        /// <summary>
        /// Started by PlatformerCharacter2D when the player jumps out of water; World1 shows ice
        /// breaking, and other worlds show a splash.
        /// </summary>
        public IEnumerator SpawnIce()
        {

            yield return new WaitForSeconds(0.1f);



            if (m_LevelManager.currentWorld.Equals("World1"))
            {
                iceBreakParticle.SetActive(false);
                iceBreakParticle.SetActive(true);
                iceBreakParticle.transform.position = new Vector3(gameObject.transform.position.x + 0.8f, 0.0f, 0.0f);
            }
            else
            {

                WaterSplash();
            }



        }

        /// <summary>
        /// Starts a 1-second magnet only when none is active. timeForMagnet stays at 1 until a
        /// Magnet pickup sets it back to 15.
        /// </summary>
        public void StompMagnet()
        {
            if (!coinMagnet)
            {
                _magnet.enabled = true;
                _magnet.active = true;
                coinMagnet = true;
                magnetElectricity.SetActive(true);
                timeForMagnet = 1f;
                MagnetTimer = 0f;
                m_LevelManager.MagnetOn();
            }
            
        }




    }
