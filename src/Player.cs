using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Player singleton; head and body parts are found by child order, not by name.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player instance;

    public int playerSize { get; set; }         //player size to handle by blocks

    public bool shieldUp { get; set; }          //shield flag
    /// <summary>
    /// The getter is private, so other classes can set the timer but not read it.
    /// </summary>
    public float shieldTimer { private get; set; } //shield timer

    private float bodySpeed = 10f;              //speed of the player body parts
    private Transform headTransform;            //player head
    private Transform[] bodyTransforms;         //player body parts
    private SpriteRenderer headSpriteRenderer;  //players head sprites
    private SpriteRenderer[] bodySpriteRenderers; //players body sprites
    private TextMesh sizeText;                  //player size value

    private float xClamp;                       //constrained to move player
    private float moveMultiplier;               //multiplier of player head distance
    /// <summary>
    /// Keeps the prefab scale so growth multiplies the original size, not the current one.
    /// </summary>
    private float naturalHeadScale = 1;         //natural size of players head
    private float naturalBodyScale = 1;         //natural size of players body

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }

    private void Start()
    {
        InitPlayer();
    }

    private void Update()
    {
        MovePlayerBody();
        HandleShield();
    }

    /// <summary>
    /// Moving the player with pointer dragging
    /// </summary>
    /// <param name="data"></param>
    public void MovePlayer(BaseEventData data)
    {
        // Uses the static instance because this method is called as an event handler that may sit
        // on another object.
        if (instance)
        {
            var pointerData = data as PointerEventData;

            //player head movement
            instance.headTransform.Translate(pointerData.delta.x * Time.deltaTime * instance.moveMultiplier, 0, 0);

            //set Player head if he leaves the playzone value
            float xClamped = Mathf.Clamp(instance.headTransform.position.x, -instance.xClamp, instance.xClamp);
            // Z is forced to 0 to keep the head on the 2D plane.
            instance.headTransform.position = new Vector3(xClamped, instance.headTransform.position.y, 0);
        }
    }

    /// <summary>
    /// Respawn player
    /// </summary>
    public void Respawn()
    {
        // Respawning gives three seconds of shield.
        shieldUp = true;
        shieldTimer = 3f;
        HandleShieldSprites();

        // Undoes what KillPlayer disabled; size goes back to the starting 4.
        sizeText.gameObject.SetActive(true);
        headSpriteRenderer.enabled = true;
        headTransform.gameObject.GetComponent<Collider2D>().enabled = true;

        playerSize = 4;
        UpdatePlayerSize();
    }

    /// <summary>
    /// Kill the player
    /// </summary>
    public void KillPlayer()
    {
        // The collider is disabled so no more blocks or saws trigger during the end panel.
        headTransform.gameObject.GetComponent<Collider2D>().enabled = false;
        sizeText.gameObject.SetActive(false);

        RemoveTail();
    }

    /// <summary>
    /// Handler of update player size
    /// </summary>
    public void UpdatePlayerSize()
    {
        sizeText.text = playerSize.ToString();

        //player tail update
        for (int i = 0; i < bodySpriteRenderers.Length; i++)
        {
            // Shows one body part per point of size, capped at the number of parts.
            if (playerSize > i) bodySpriteRenderers[i].enabled = true;
            else bodySpriteRenderers[i].enabled = false;
        }

        UpdatePlayerScale();
    }

    /// <summary>
    /// Set players sprites depend on shield
    /// </summary>
    public void HandleShieldSprites()
    {
        Color alpha = new Color(1, 1, 1, 1);
        if (shieldUp) alpha = new Color(1, 1, 1, 0.3f);

        if (instance != null)
        {
            headSpriteRenderer.color = alpha;
            foreach (SpriteRenderer spriteRenderer in bodySpriteRenderers)
                spriteRenderer.color = alpha;
        }
    }

    public void DestroyPlayer()
    {
        instance = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Handle player sprite scaling
    /// </summary>
    private void UpdatePlayerScale()
    {
        // Integer division scales in steps: size 0 to 9 gives x1, 10 to 19 gives x2, 25 gives x3.
        int multiplier = playerSize / 10 + 1;
        float headScale = naturalHeadScale * multiplier;
        float bodyScale = naturalBodyScale * multiplier;

        Vector3 headScaleVec = new Vector3(headScale, headScale, headScale);
        Vector3 bodyScaleVec = new Vector3(bodyScale, bodyScale, bodyScale);

        headTransform.localScale = headScaleVec;
        // Re-clamped because a larger head could now stick out past the screen edge.
        float xClamped = Mathf.Clamp(headTransform.position.x, -xClamp, xClamp);
        headTransform.position = new Vector3(xClamped, headTransform.position.y, 0);

        foreach (Transform bodyTransform in bodyTransforms)
            bodyTransform.localScale = bodyScaleVec;
    }

    /// <summary>
    /// Handle shield time and sprites
    /// </summary>
    private void HandleShield()
    {
        if (shieldUp)
        {
            // Counts down only while the shield is up; reaching zero ends it and restores full
            // opacity.
            shieldTimer -= Time.deltaTime;

            if (shieldTimer <= 0)
            {
                shieldUp = false;
                HandleShieldSprites();
            }
        }
    }

    /// <summary>
    /// Handle remove player tail
    /// </summary>
    private void RemoveTail()
    {
        foreach (SpriteRenderer spriteRenderer in bodySpriteRenderers)
            spriteRenderer.enabled = false;
    }

    /// <summary>
    /// Player body parts move
    /// </summary>
    private void MovePlayerBody()
    {
        //update players body part position
        for (int i = 0; i < bodyTransforms.Length; i++)
        {
            // Only x follows; each part eases toward the one ahead, giving the trailing tail.
            Vector3 moveVector;

            //attention to player head for firs body part
            if (i == 0)
                moveVector = new Vector3(headTransform.position.x - bodyTransforms[i].position.x, 0, 0);
            //attention to next players body part
            else
                moveVector = new Vector3(bodyTransforms[i - 1].position.x - bodyTransforms[i].position.x, 0, 0);

            //direction of nex body part
            bodyTransforms[i].Translate(moveVector * Time.deltaTime * bodySpeed);
        }
    }

    /// <summary>
    /// Get all player body parts
    /// </summary>
    private void InitPlayerParts()
    {
        // Expects the order root, head, size text, then body parts; the array includes the root's
        // own Transform at index 0.
        Transform[] playerTransforms = FindObjectOfType<Player>().GetComponentsInChildren<Transform>();

        headTransform = playerTransforms[1];
        naturalHeadScale = headTransform.localScale.x;
        headSpriteRenderer = headTransform.GetComponent<SpriteRenderer>();
        sizeText = playerTransforms[2].gameObject.GetComponent<TextMesh>();
        sizeText.text = playerSize.ToString();

        // Needs at least one body part, since index 0 is read below.
        bodyTransforms = new Transform[playerTransforms.Length - 3];
        for (int i = 0; i < bodyTransforms.Length; i++)
            bodyTransforms[i] = playerTransforms[i + 3];

        naturalBodyScale = bodyTransforms[0].localScale.x;

        bodySpriteRenderers = new SpriteRenderer[bodyTransforms.Length];
        for (int i = 0; i < bodyTransforms.Length; i++)
            bodySpriteRenderers[i] = bodyTransforms[i].gameObject.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Initialization
    /// </summary>
    private void InitPlayer()
    {
        transform.localScale *= GeneralManager.instance.objectScaleMultiplier;

        // Screen right edge in world units, inset by 0.3; the head is clamped symmetrically about
        // x = 0.
        xClamp = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 0.3f;
        // Scales the pointer drag by screen density so sensitivity differs less across devices.
        moveMultiplier = 1 - Screen.dpi / Screen.width;

        //init body parts
        InitPlayerParts();

        playerSize = 4;
        UpdatePlayerSize();
    }
}
