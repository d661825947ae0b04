/*
 * Moves one falling petal or leaf sprite together with a shadow object that it spawns. Start
 * scales speeds by screen height, picks a sprite for the season and creates the shadow. Update
 * moves both while delayToStay is positive, and it re-randomizes speed and wind on separate
 * timers. Trigger callbacks decide when the petal settles. After it settles, a whole-second
 * lifetime runs out, and then the petal fades and respawns at a shared point with a new sprite.
 */
using UnityEngine;

public class Petal : MonoBehaviour {

    private float dynamicSpeed=0.5f;
    private float initialVelocity;
    private float windSpeed=1;
    private float speedChangesTime=0.5f;
    private float windChangesTime=0.5f;
    /// <summary>
    /// Remaining flight time. The petal moves while this is positive, but it counts down only when
    /// delayTriggerBool is set, so a petal that hits no trigger keeps falling.
    /// </summary>
    private float delayToStay=0.1f;
    private bool delayTriggerBool;
    /// <summary>
    /// A value of −20 marks a petal that has not settled. Update resets it to this value in flight,
    /// and OnTriggerStay2D assigns a lifetime only when it sees this value.
    /// </summary>
    private float lifeTime=-20;
    private float sprite_Color_A=0.83f;
    private float shadowSprite_Color_A=0.29f;

    public Sprite[] petalsAtlas;
    private int spriteValue;
    private SpriteRenderer sprite;
    private SpriteRenderer shadowSprite;
    public GameObject petalShadow;
    private GameObject shadow;
    private float screenScale;
    public bool RecycleBinBool;

    private void Start()
    {
        // Divides by a reference height of 1920 pixels. At 1920 the scale is 1.0 and at 1080 it is
        // 0.5625, so every speed and timer shrinks on shorter screens.
        screenScale = Screen.height / 100f / 19.2f;
        dynamicSpeed = dynamicSpeed * screenScale;
        speedChangesTime = speedChangesTime * screenScale;
        windChangesTime = windChangesTime * screenScale;
        windSpeed = windSpeed * screenScale;

        transform.localScale = new Vector3(Random.Range(0.5f, 1.1f), Random.Range(0.5f, 1.1f), Random.Range(0.5f, 1.1f));
        sprite = gameObject.GetComponent<SpriteRenderer>();
        // Random.Range with int bounds excludes the maximum, so season 0 picks sprites 0–11 and
        // season 2 picks 12–19. Seasons 1 and 3 keep index 0, and Update destroys the petal in
        // those seasons.
        switch (Season.season)
        {
            case 0:
                spriteValue = Random.Range(0, 12);//拿樱花素材
                break;
            case 1:
                break;
            case 2:
                spriteValue = Random.Range(12, 20);//拿落叶素材
                break;
            case 3:
                break;
        }
        sprite.sprite = petalsAtlas[spriteValue];

        initialVelocity = Random.Range(0.7f, 1.2f);
        OnPetal();

        OnInstance();
    }
    private void Update()
    {
        // Above y 5.5 the delay is held at 0.1, so a petal cannot settle before falling below that
        // height.
        if (transform.localPosition.y > 5.5f)
        {
            delayToStay = 0.1f;
        }
        
        if (delayToStay > 0)
        {
            if (lifeTime != -20)
            {
                lifeTime = -20;
            }
            if (speedChangesTime <= 0)
            {
                OnPetal();
            }
            else
            {
                speedChangesTime -= Time.deltaTime;
            }
            if (windChangesTime <= 0)
            {
                windSpeed = Random.Range(-0.5f, 0.6f) * screenScale;
                windChangesTime = Random.Range(0.8f, 1.8f) * screenScale;
            }
            else
            {
                windChangesTime -= Time.deltaTime;
            }
            if (delayTriggerBool)
            {
                delayToStay -= Time.deltaTime;
            }
            transform.Translate(new Vector3(windSpeed, -1 * dynamicSpeed, 0) * Time.deltaTime);
            // The shadow stays 0.4 right of the petal and rises at a rate scaled by
            // 1/(1.1·screenScale), so the two converge as the petal falls.
            shadow.transform.localPosition = new Vector3(transform.localPosition.x + 0.4f, shadow.transform.localPosition.y + 1f*dynamicSpeed*Time.deltaTime/(1.1f*screenScale), shadow.transform.localPosition.z);

        }
        // Once settled, the lifetime ticks down. When it reaches zero or less, the next branch
        // fades the petal.
        if (lifeTime > 0 && delayToStay < 0)
        {
            lifeTime -= Time.deltaTime;
        }
        else if (lifeTime > -20 && lifeTime <= 0)
        {
            if (sprite_Color_A > 0)
            {
                // Opacity drops by 0.1 per second, so the petal starting at 0.83 is invisible
                // after about 8.3 s. The shadow starts fading from 0.29 once the petal is below
                // 0.6, about 2.3 s in.
                sprite_Color_A -= Time.deltaTime * 0.1f;
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite_Color_A);
                if (shadowSprite_Color_A > 0 && sprite_Color_A < 0.6f)
                {
                    shadowSprite_Color_A -= Time.deltaTime * 0.1f;
                    shadowSprite.color = new Color(shadowSprite.color.r, shadowSprite.color.g, shadowSprite.color.b, shadowSprite_Color_A);
                }
            }
            else
            {
                // Respawn resets position, colours and sprite. A delay of 0.1 with no trigger
                // restarts flight, and on the next frame flight resets lifeTime to −20.
                gameObject.transform.localPosition = SeasonGenericPoint.seasonGenericPoint.transform.localPosition;
                shadow.transform.localPosition = SeasonGenericPoint.ShadowPoint.transform.localPosition;
                sprite_Color_A = 0.83f;
                shadowSprite_Color_A = 0.29f;
                sprite.color = new Color(1f, 1f, 1f, 1f);
                shadowSprite.color = new Color(0.5f, 0.21f, 0.05f, 0.29f);
                switch (Season.season)
                {
                    case 0:
                        spriteValue = Random.Range(0, 12);//拿樱花素材
                        break;
                    case 1:
                        break;
                    case 2:
                        spriteValue = Random.Range(12, 20);//拿落叶素材
                        break;
                    case 3:
                        break;
                }
                sprite.sprite = petalsAtlas[spriteValue];
                shadowSprite.sprite = petalsAtlas[spriteValue];
                delayToStay = 0.1f;
                delayTriggerBool = false;
            }
        }
        // While Season.colliderBool is set, every petal outside the recycle bin is held in flight,
        // frame after frame.
        if (Season.colliderBool && !RecycleBinBool)
        {
            delayTriggerBool = false;
            delayToStay = 0.1f;
        }
        if (Season.season == 1 || Season.season == 3)
        {
            Destroy(shadow.gameObject);
            Destroy(gameObject);
        }

    }
    private void OnPetal()
    {
        // For example, an initialVelocity of 1.0 gives a fall speed between 0.5 and 1.6 times
        // screenScale, kept for 0.2 to 1 scaled seconds.
        speedChangesTime = Random.Range(0.2f, 1f) * screenScale;
        dynamicSpeed = Random.Range(initialVelocity - 0.5f, initialVelocity + 0.6f) * screenScale;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Glass, obstacle and windowsill hits are ignored while Season.colliderBool is set. The
        // recycle bin is handled either way.
        if (!Season.colliderBool)
        {
            if (collision.tag == "Glass" || collision.tag == "Glass_1")
            {
                sprite.color = new Color(0.71f, 0.77f, 0.81f, 0.83f);
                // Every sprite is tinted on glass, but only indices below 7 get a settle timer.
                // Leaving the glass restarts flight, so a petal settles only if it is still inside
                // when the timer ends.
                if (collision.tag == "Glass" && spriteValue < 7)
                {
                    delayTriggerBool = true;
                    delayToStay = Random.Range(0.9f, 1.1f);
                }
                if (collision.tag == "Glass_1" && spriteValue < 7)
                {
                    delayTriggerBool = true;
                    delayToStay = Random.Range(1.1f, 3.1f);
                }
            }
            if (collision.tag == "Obstacle")
            {
                // Left of x −3 the wind pushes the petal left at full scaled speed, and elsewhere
                // it pushes right at half that speed, until the next random wind change.
                if (transform.localPosition.x < -3)
                {
                    windSpeed = -1 * screenScale;
                }
                else
                {
                    windSpeed = 0.5f * screenScale;
                }
            }
            if (collision.tag == "Windowsill")
            {
                delayTriggerBool = true;
                delayToStay = Random.Range(0.1f, 0.2f);
            }
        }

        // Stops the petal at once with a delay of 0 and picks its next sprite. The object name
        // must be integer text, or int.Parse throws FormatException.
        if (collision.tag == "RecycleBin")
        {
            delayTriggerBool = false;
            delayToStay = 0;
            RecycleBinBool = true;
            switch (Season.season)
            {
                case 0:
                    spriteValue = Random.Range(0, 12);//拿樱花素材
                    break;
                case 1:
                    break;
                case 2:
                    spriteValue = Random.Range(12, 20);//拿落叶素材
                    break;
                case 3:
                    break;
            }
            sprite.sprite = petalsAtlas[spriteValue];
            shadowSprite.sprite = petalsAtlas[spriteValue];

            SeasonGenericPoint.flowerlistCount.Add(int.Parse(gameObject.name));
        }
    }
    void OnTriggerStay2D(Collider2D collision)
    {
        // Int arguments give a whole number of seconds from 5 to 29.
        if (collision.tag != "RecycleBin" && delayToStay <= 0 && lifeTime == -20)
        {
            lifeTime = Random.Range(5, 30);
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Glass" || collision.tag == "Glass_1")
        {
            sprite.color = new Color(1, 1, 1, 1);
            delayTriggerBool = false;
            delayToStay = 0.1f;
        }
        if (collision.tag == "RecycleBin")
        {
            // Leaving the bin resumes flight and returns the shadow to its spawn point.
            shadow.transform.localPosition = SeasonGenericPoint.ShadowPoint.transform.localPosition;
            RecycleBinBool = false;

            delayToStay = 0.1f;
        }
    }
    private void OnInstance()
    {
        // The shadow is reparented under Room without keeping its world position and is then
        // placed at ShadowPoint.
        shadow = GameObject.Instantiate(petalShadow, transform.localPosition, transform.rotation);
        shadow.transform.localScale = transform.localScale;

        shadowSprite = shadow.gameObject.GetComponent<SpriteRenderer>();
        shadowSprite.sprite = petalsAtlas[spriteValue];
        shadow.gameObject.transform.SetParent(SeasonGenericPoint.Room.gameObject.transform, false);
        shadow.transform.localPosition = SeasonGenericPoint.ShadowPoint.transform.localPosition;
    }
}
