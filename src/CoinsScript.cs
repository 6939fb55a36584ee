using UnityEngine;

/// <summary>
/// A coin bursts out in a random direction. It is pulled toward the player when close and expires
/// after depopTime seconds.
/// </summary>
public class CoinsScript : MonoBehaviour
{
    private PlayerScript player;
    public GameManagerScript gameManager;
    public Rigidbody2D rb;
    public float speed;
    public float attractingSpeed;
    public float attractingRadius;
    public float coinsValue;
    public float depopTime;
    float lifeTimer;
    float randomScale;
    Vector3 direction;
    public Animator coinAnimator;
    bool hasStart;
    // Audio
    public AudioClip[] audioClips;
    private int soundIndex = -1;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerScript>();
        gameManager = GameObject.FindGameObjectWithTag("gameManager").GetComponent<GameManagerScript>();

    }

    // Update is called once per frame
    void Update()
    {
        // Assigns start points for the object according to its spawning. Other objects are pre-already at the right start point
        if (!hasStart)
        {
            // Randomised in the first Update, so a spawner can instantiate many coins at one point
            // and they still spread out.
            randomScale = Random.Range(0.01f, 0.015f);
            transform.localScale = new Vector3(randomScale, randomScale, 0);
            direction = new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), 0);
            transform.rotation = Quaternion.Euler(0, 0, Random.Range(-180, 180));
            // Direction is not normalised. Components of (60, -80) with speed 1 give a velocity of
            // (3, -4), so burst speed varies per coin.
            rb.velocity = direction * speed * 0.05f;
            hasStart = true;
        }
        // Attracts the coin when it's near the player
        float distanceX = player.transform.position.x - this.transform.position.x;
        float distanceY = player.transform.position.y - this.transform.position.y;
        // This is Manhattan distance, not straight-line distance, so the pull area is a diamond.
        float totalDistance = Mathf.Abs(distanceX) + Mathf.Abs(distanceY);

        // If the player is near, attracts the coin
        if (totalDistance < attractingRadius)
        {
            // Dividing by the Manhattan sum gives |x| + |y| = 1. Actual speed runs from
            // attractingSpeed (along an axis) down to about 0.71 times it (diagonal).
            Vector3 attractingDirection = new Vector3(distanceX / totalDistance, distanceY / totalDistance, 0);
            // Drag is cleared so the attraction speed is not damped.
            rb.drag = 0;
            rb.velocity = attractingDirection * attractingSpeed;
        }
        else
        {
            // If it gets too close from a border, makes it stop
            if (this.transform.position.x > gameManager.cameraWidth - 0.1f || this.transform.position.x < -gameManager.cameraWidth + 0.1f || this.transform.position.y > gameManager.cameraHeight - 0.1f || this.transform.position.y < -gameManager.cameraHeight + 0.1f)
            {
                rb.velocity = Vector2.zero;
            }
        }

        // When the player gets near the coin (almost touching it), destroys it
        if (totalDistance < 0.1f)
        {
            // Destroy takes effect at the end of the frame, so the rest of this Update still runs.
            player.coinsNumber += coinsValue;
            soundIndex = 0;
            Destroy(this.gameObject);
        }

        // Update life timer
        lifeTimer += Time.deltaTime;

        // When it has to be destroyed, make it flicker / emmit light
        if (lifeTimer >= depopTime - 3 && lifeTimer < depopTime - 1)
        {
            // With depopTime 10, the coin flickers at speed 2 from 7 to 9 s, at speed 4 from 9 to
            // 10 s, and is removed at 10 s.
            coinAnimator.enabled = true;
            coinAnimator.speed = 2;
        }
        if (lifeTimer >= depopTime - 1 && lifeTimer < depopTime)
        {
            coinAnimator.speed = 4;
        }

        // If the timer reaches the time or if the player is dead, destroy it
        if (lifeTimer >= depopTime || player.dead == true)
        {
            Destroy(this.gameObject);
        }


    }

    void OnDestroy()
    {
        // Only a collected coin sets soundIndex, so expiry and player death are silent.
        if (soundIndex >= 0)
        {
            GameObject ob = new GameObject("CoinAudio");
            AudioSource audio = ob.AddComponent<AudioSource>();
            if (audio != null && audioClips != null && soundIndex < audioClips.Length)
            {
                audio.clip = audioClips[soundIndex];
                audio.Play();
            }
            Destroy(ob, audio.clip != null ? audio.clip.length : 0);
        }
    }
}
