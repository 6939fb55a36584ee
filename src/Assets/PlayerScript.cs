/*
 * Controls the player ship. It reads movement and mouse input, fires single or three-way volleys
 * toward the cursor on a cooldown, and runs a timed dash. It takes damage when objects with
 * specific names touch it, using damage values from gameManager. Update handles input, timers,
 * aiming and firing, and the shot methods reuse the aim it computes in the same frame. FixedUpdate
 * applies velocity and ends a dash once dashTimer reaches dashDuration, restoring the collider and
 * normal sprite. Sound clips are chosen by index: 0 on damage, 1 on dash, 2 when the dash becomes
 * ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour
{
    //player Stats
    public float health;
    public float maxHealth;
    public float speed;
    public float regeneration;
    public float bulletDamage;
    public float bulletSpeed;
    public float bulletRange;
    public float bulletCouldown;
    public float score;
    public float level;
    public float coinsNumber;
    float explosionResistanceTimer;
    float previousHealth;

    /// <summary>
    /// Compared with "Simple" and "Triple" in Update; any other value fires nothing.
    /// </summary>
    public string shootState;
    public float explosiveShotPourcentage;
    public float piercingShotPourcentage;
    public float pierceableTargetsNumber;
    //player control

    public float horizontal;
    public float vertical;
    float dashHorizontal;
    float dashVertical;
    public float horizontalAndVerticalVariation;

    public float dashLoadingCouldown;
    public float dashLoadingTimer;
    float dashTimer;
    public float dashDuration;
    public float dashSpeed;



    //Bullets instantions

    float bulletTimer;
    float tapShotTimer;
    public GameObject bullet;
    public GameObject purpleTriangle;
    public GameManagerScript gameManager;
    public playerUpgradesScript playerUpgrades;

    float bulletDirectionX;
    float bulletDirectionY;
    float totalDirection;

    public float piercingBulletNumber;
    public bool hasToResetPiercing=false;
    public float explosiveBulletNumber;
    public bool hasToResetExplosive =false;

    Vector3 cursorDirection;
    Vector3 PlayerScreenPosition;
    

    //player assets

    public Rigidbody2D rb;
    public CircleCollider2D circleCollider;
    public Camera MainCamera;
    public ParticleSystem bulletParticles;
    public ParticleSystem dashParticles;
    ParticleSystem dashParticlesInstance;

    //assets pictures and audio

    public SpriteRenderer spriteRenderer;
    public Sprite[] spriteArray;
    public AudioClip[] audioClips;
    public AudioSource audioSource;


    //variables to manage functionnalities
    public bool dead;
    public bool isCollidingBorder;

    public bool isAutoFiring;

    public bool isDashing;
    public bool isDashReady;



    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!dead)
        {
            // Hits are matched by exact object name, so an object with any other name deals no
            // damage here.
            if (collision.gameObject.name == "diamondABullet")
            {
                health -= gameManager.daDistanceDamage;
            }
            if (collision.gameObject.name == "diamondBBullet")
            {
                health -= gameManager.dbDistanceDamage;
            }
            if (collision.gameObject.name == "squareBBullet")
            {
                health -= gameManager.sbDistanceDamage;
            }
            if (collision.gameObject.name == "explodingTriangleB")
            {
                health -= gameManager.tbExplosionDamage;

            }
            if (collision.gameObject.name == "explodingSquareBulletC")
            {
                // explosionResistanceTimer grows every frame in Update, so this explosion can hurt
                // only when more than 0.1 s has passed since its last hit.
                if (explosionResistanceTimer > .1f)
                {
                    health -= gameManager.scExplosionDamage;
                    explosionResistanceTimer = 0;
                }
            }
            if (collision.gameObject.name == "laser(Clone)")
            {
                health -= gameManager.dcDistanceDamage;
                // Particles appear at the point of the laser's collider nearest the player and are
                // destroyed after one second. The two colors passed are dcColor lightened and
                // darkened by grayColor.
                ParticleSystem instance = Instantiate(bulletParticles, collision.ClosestPoint(transform.position), Quaternion.Euler(0, 0, 0));
                Destroy(instance.gameObject, 1f);
                gameManager.SetParticleOptions(instance, 30, gameManager.dcColor + gameManager.grayColor, gameManager.dcColor - gameManager.grayColor);
            }
        }
    }
   

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Borders")
        {
            isCollidingBorder = true;
        }
    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Borders")
        {
            isCollidingBorder = false;
        }
    }
    private void Start()
    {
        isAutoFiring = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            isAutoFiring = !isAutoFiring;
        }

        if (!dead)
        {
            horizontal = Input.GetAxisRaw("Horizontal");
            vertical = Input.GetAxisRaw("Vertical"); 
        }

        // Any drop since the previous frame plays the damage clip once, whatever caused it.
        if (health < previousHealth)
        {
            PlaySound(0);
        }
        previousHealth = health;

        Vector3 cursorPosition = Input.mousePosition;
        PlayerScreenPosition = MainCamera.WorldToScreenPoint(transform.position);

        bulletDirectionX= cursorPosition.x - PlayerScreenPosition.x;
        bulletDirectionY= cursorPosition.y - PlayerScreenPosition.y;
        // The L1 sum only rescales the offset, and normalized then gives a unit vector, e.g. a
        // cursor offset of (30, 40) gives (0.43, 0.57) and then (0.6, 0.8). TripleShot reuses
        // totalDirection as a circle radius.
        totalDirection = Mathf.Abs(bulletDirectionX) + Mathf.Abs(bulletDirectionY);
        cursorDirection = new Vector3(bulletDirectionX/totalDirection, bulletDirectionY /totalDirection, 0).normalized;


        dashLoadingTimer += Time.deltaTime;

        // Once the cooldown has elapsed the dash stays ready. isDashReady makes the ready clip
        // play only on the first such frame.
        if (dashLoadingTimer > dashLoadingCouldown)
        {
            if (!isDashReady)
            {
                isDashReady = true;
                PlaySound(2);
            }
            if (Input.GetKeyDown(KeyCode.Mouse1) && !dead)
            {
                dashHorizontal = horizontal;
                dashVertical = vertical;
                dashLoadingTimer = 0;
                isDashing = true;
                // The collider stays off for the whole dash, so no triggers reach the player until
                // FixedUpdate ends the dash and turns it back on.
                circleCollider.enabled = false;
                isDashReady = false;
                spriteRenderer.sprite = spriteArray[1];
                PlaySound(1);
                // With no movement input, the dash goes straight up.
                if (dashHorizontal == 0 && dashVertical == 0)
                {
                    dashVertical = 1;
                }
                var direction = new Vector3(dashHorizontal, dashVertical,0);
                var shape = dashParticles.shape;
                // The emitter is turned to LookRotation's z angle minus 90 degrees. It sits 30
                // units behind along the unnormalized direction, so a diagonal (1, 1) dash offsets
                // it by 30 on each axis.
                shape.rotation = new Vector3(0, 0, Quaternion.LookRotation(Vector3.forward,direction).eulerAngles.z + 90 - 180);
                shape.position = new Vector3(transform.position.x - direction.x * 30, transform.position.y - direction.y*30, 0);
                dashParticles.Play();
            }
            if (dashParticles.isPlaying)
            {
                if (!isDashing)
                {
                    dashParticles.Stop();
                }
            }
        }

            // bulletTimer grows only while firing is held or automatic and the game is alive and
            // unpaused. The first shot of a hold therefore waits a full cooldown unless the tap
            // rule below has preloaded it.
            if (Input.GetKey(KeyCode.Mouse0) || isAutoFiring)
            {
                if (!dead && !gameManager.isPaused)
                {
                    bulletTimer += Time.deltaTime;
                    if (bulletTimer >= bulletCouldown)
                    {
                        bulletTimer = 0;
                        tapShotTimer = 0;
                        if (shootState == "Simple")
                        {
                            SingleShot();
                        }
                        else if (shootState == "Triple")
                        {
                            TripleShot();
                        }
                    }
                }
            }

            explosionResistanceTimer += Time.deltaTime;
            tapShotTimer += Time.deltaTime;
            // A new click at least one cooldown after the last shot sets bulletTimer to the
            // cooldown, so the next frame that passes the checks above fires at once; e.g. with a
            // cooldown of 0.5, a click 0.8 s after a shot. A shot in this same frame leaves
            // tapShotTimer at one frame's time, which blocks this branch.
            if (Input.GetKeyDown(KeyCode.Mouse0) && tapShotTimer > bulletCouldown)
            {
                bulletTimer = bulletCouldown;
                tapShotTimer = 0;
            }

        // Repeated every frame while dead, so input and health stay at zero.
        if (dead)
        {
            horizontal = 0;
            vertical = 0;
            health = 0;
            regeneration = 0;
        }
    }
    private void FixedUpdate()
    {
        if (isDashing && dashTimer < dashDuration)
        {
            // Time.deltaTime inside FixedUpdate is the fixed step, so the dash lasts about
            // dashDuration seconds of physics time.
            dashTimer += Time.deltaTime;
            rb.velocity = new Vector2(dashHorizontal,dashVertical).normalized *dashSpeed;
        }
        else
        {
            dashTimer = 0;
            circleCollider.enabled = true;
            spriteRenderer.sprite = spriteArray[0];
            isDashing = false;
            // Normalizing keeps diagonal input from moving faster. With no input the vector stays
            // zero and the player stops.
            rb.velocity = new Vector2(horizontal, vertical).normalized * speed;
            dashParticles.Stop();
        }

    }

    void SingleShot()
    {
        // The bullet spawns 0.45 units from the player's center along the aim, and LookRotation
        // turns its up axis toward that direction.
        var newbullet = Instantiate(bullet, new Vector3(transform.position.x+cursorDirection.x*.45f, transform.position.y + cursorDirection.y*.45f, 0), bullet.transform.rotation);
        newbullet.name = "playerBullet";
        BulletScript bulletScript = newbullet.GetComponent<BulletScript>();
        Transform bulletTransform = newbullet.GetComponent<Transform>();
        bulletScript.direction = cursorDirection;
        bulletTransform.rotation = Quaternion.LookRotation(Vector3.forward, cursorDirection);

    }
    void TripleShot()
    {
            for (int i=0; i<3; i++)
            {
            // The offsets are -π/8, 0 and +π/8 (-22.5°, 0°, 22.5°) from the cursor direction. The
            // radius only scales the point, because the offset is normalized below.
            Vector3 result = CalculatePointOnCircle(PlayerScreenPosition.x, PlayerScreenPosition.y, totalDirection, Input.mousePosition.x, Input.mousePosition.y, (-Mathf.PI/8) + (Mathf.PI / 8)*i);
            float shotDirectionX = result.x - PlayerScreenPosition.x;
            float shotDirectionY = result.y - PlayerScreenPosition.y;
            float shotTotalDirection = Mathf.Abs(shotDirectionX) + Mathf.Abs(shotDirectionY);
            Vector3 shotDirection = new Vector3(shotDirectionX / shotTotalDirection, shotDirectionY / shotTotalDirection, 0).normalized;
            var newbullet = Instantiate(bullet, new Vector3(transform.position.x + shotDirection.x*.45f, transform.position.y + shotDirection.y *.45f, 0), Quaternion.LookRotation(Vector3.forward, shotDirection));
            newbullet.name = "playerBullet";
            BulletScript bulletScript = newbullet.GetComponent<BulletScript>();
            Transform bulletTransform = newbullet.GetComponent<Transform>();
            bulletScript.direction = shotDirection;
            bulletTransform.rotation = Quaternion.LookRotation(Vector3.forward, shotDirection);
        }
        
    }
    /// <summary>
    /// Returns the point at distance rayon from the center, in the direction of (xpoint, ypoint)
    /// rotated by thetaARajouter radians; e.g. center (0, 0), radius 10, point (10, 0) and angle
    /// π/2 give about (0, 10).
    /// </summary>
    public static Vector3 CalculatePointOnCircle(double xcentre, double ycentre, double rayon, double xpoint, double ypoint, double thetaARajouter)
    {
        double theta = System.Math.Atan2(ypoint - ycentre, xpoint - xcentre)+ thetaARajouter;
        double xp = xcentre+rayon * System.Math.Cos(theta);
        double yp = ycentre+rayon * System.Math.Sin(theta);
        return new Vector3((float)xp,(float)yp, 0);
    }



    // Fonction pour jouer un son
    void PlaySound(int soundIndex)
    {
        // Indices at or beyond audioClips.Length are skipped. Setting the clip and calling Play
        // restarts the source, cutting off any clip already playing.
        if (audioSource != null && audioClips != null && soundIndex < audioClips.Length)
        {
            audioSource.clip = audioClips[soundIndex];
            audioSource.Play();
        }
    }
}
