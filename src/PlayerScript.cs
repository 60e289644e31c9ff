/*
 * Controls the player's three movement modes, health and damage. The m_Mode setter applies a mode:
 * it sets speeds, jump and wall-jump flags on the FirstPersonController, the HUD colours and
 * labels, the light colour, and the two neighbouring modes that Next and Previous switch to.
 * FixedUpdate enables wall jumps near a wall in WALLJUMP mode. takeDamage ignores bullets whose
 * mode matches the player's. Mode switching and wall checks stop once the enemy is dead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityStandardAssets.Characters.FirstPerson;

[AddComponentMenu("Scripts/Mechanics/Player")]
[RequireComponent(typeof(Light))]
[RequireComponent(typeof(FirstPersonController))]
public class PlayerScript : MonoBehaviour
{
    public float static_JumpSpeedNormal = 8f;
    public float static_JumpSpeedHigh = 12f;
    public float static_WallJumpDistance = 1f;
    /// <summary>
    /// Applied to both speeds in FAST mode; 2 with a run speed of 8 gives 16.
    /// </summary>
    public float static_MotionSpeedMultiplier = 2f;
    public Color static_WallJumpColor;
    public Color static_FastColor;
    public Color static_HighJumpColor;
    /// <summary>
    /// Invoked once, when Health first reaches 0.
    /// </summary>
    public UnityEvent OnDeath;
    public float Health { get; private set; }
    public float init_Health;
    public bool IsDead { get; private set; }
    public float m_WalkSpeedNormal = 5f;
    public float m_RunSpeedNormal = 8f;

    /// <summary>
    /// Next cycles FAST, HIGHJUMP, WALLJUMP and back to FAST; Previous goes the other way.
    /// </summary>
    public enum Mode { FAST, WALLJUMP, HIGHJUMP };
    Mode m_LeftMode;
    Mode m_RightMode;

    private Mode _Mode;
    public Mode init_Mode = Mode.WALLJUMP;
    /// <summary>
    /// Every assignment reapplies all settings, even for the current mode, so the fields and HUD
    /// references must be set before the first one.
    /// </summary>
    public Mode m_Mode
    {
        get
        { 
            return _Mode; 
        }
        private set
        {
            _Mode = value;
            switch(value)
            {
                // FAST and HIGHJUMP clear the wall-jump flags, so a wall jump cannot carry over
                // into them.
                case Mode.FAST:
                    m_PersonController.m_RunSpeed = static_MotionSpeedMultiplier * m_RunSpeedNormal;
                    m_PersonController.m_WalkSpeed = static_MotionSpeedMultiplier * m_WalkSpeedNormal;
                    m_PersonController.wallNormal = Vector3.zero;
                    m_PersonController.doubleJumpAllowed = false;
                    m_PersonController.m_JumpSpeed = static_JumpSpeedNormal;
                    m_PersonController.airControll = false;
                    m_LeftMode = Mode.HIGHJUMP;
                    m_RightMode = Mode.WALLJUMP;
                    m_leftImage.color = static_HighJumpColor;
                    m_rightImage.color = static_WallJumpColor;
                    m_leftText.text = "High Jump";
                    m_rightText.text = "Wall Jump"; 
                    m_light.color = static_FastColor;
                    break;
                // WALLJUMP leaves doubleJumpAllowed and wallNormal to FixedUpdate, which sets them
                // from the wall raycast.
                case Mode.WALLJUMP:
                    m_PersonController.m_RunSpeed = m_RunSpeedNormal;
                    m_PersonController.m_WalkSpeed =  m_WalkSpeedNormal;
                    m_PersonController.m_JumpSpeed = static_JumpSpeedNormal;
                    m_PersonController.airControll = false;
                    m_LeftMode = Mode.FAST;
                    m_RightMode = Mode.HIGHJUMP;
                    m_leftImage.color = static_FastColor;
                    m_rightImage.color = static_HighJumpColor;
                    m_leftText.text = "Fast!";
                    m_rightText.text = "High Jump"; 
                    m_light.color = static_WallJumpColor;
                    break;
                case Mode.HIGHJUMP:
                    m_PersonController.m_RunSpeed = m_RunSpeedNormal;
                    m_PersonController.m_WalkSpeed = m_WalkSpeedNormal;
                    m_PersonController.m_JumpSpeed = static_JumpSpeedHigh;
                    m_PersonController.doubleJumpAllowed = false;
                    m_PersonController.wallNormal = Vector3.zero;
                    // Only HIGHJUMP keeps steering in the air: FirstPersonController reads
                    // movement input during a jump only when airControll is true.
                    m_PersonController.airControll = true;
                    m_LeftMode = Mode.WALLJUMP;
                    m_RightMode = Mode.FAST;
                    m_leftImage.color = static_WallJumpColor;
                    m_rightImage.color = static_FastColor;
                    m_leftText.text = "Wall Jump";
                    m_rightText.text = "Fast!"; 
                    m_light.color = static_HighJumpColor;
                    break;
            }
        }
    }
    private FirstPersonController       m_PersonController;
    private CharacterController         m_CharacterController;
    /// <summary>
    /// The single object tagged Enemy. Its isDead freezes mode switching, jump sounds and wall
    /// checks here.
    /// </summary>
    private EnemyScript                 m_Enemy;
    private Light                       m_light;

    [SerializeField] private GameObject     m_HealthBar;
    /// <summary>
    /// Shows Health as a fraction of init_Health.
    /// </summary>
    private Slider  m_HealthSlider;
    
    [SerializeField] Image                  m_leftImage;
    [SerializeField] Image                  m_rightImage;
    [SerializeField] Text                   m_leftText;
    [SerializeField] Text                   m_rightText;


    [SerializeField] AudioClip jumpClip;

    void Start()
    {
        // m_HealthBar must carry a Slider.
        m_HealthSlider = m_HealthBar.GetComponent<Slider>();            //get the health bar slider
        m_light = GetComponent<Light>();
        m_PersonController = GetComponent<FirstPersonController>();
        m_CharacterController = GetComponent<CharacterController>();
        Health = init_Health;
        IsDead = false;
        // Must follow the GetComponent calls above, because the setter writes to
        // m_PersonController and m_light.
        m_Mode = init_Mode;


        // Fails with a null reference if no object is tagged Enemy.
        m_Enemy = GameObject.FindGameObjectWithTag("Enemy").GetComponent<EnemyScript>();
    }



    void FixedUpdate()
    {
        // wall jump
        if (m_Mode == Mode.WALLJUMP && !m_Enemy.isDead)
        {
            //raycast forward if a wall is in 1m distance
            RaycastHit hit;
            Ray ray = new Ray(transform.position, transform.forward);

            // Ray reach is 5 m, but the jump is only enabled when the nearest point of the hit
            // collider's axis-aligned bounds is within static_WallJumpDistance; farther or with no
            // hit it is disabled again, unless a wall jump is under way.
            if (Physics.Raycast(ray, out hit, 5f))
            {
                Vector3 fromClosestPoint = transform.position - hit.collider.bounds.ClosestPoint(transform.position);
                if (fromClosestPoint.magnitude <= static_WallJumpDistance)
                {
                    //make wall jump available
                    m_PersonController.doubleJumpAllowed = true;
                    // The controller reflects the jump direction off this normal and pushes the
                    // player away from the wall along it.
                    m_PersonController.wallNormal = hit.normal;
                }
                else if (!m_PersonController.doubleJumpUsed)
                {
                    m_PersonController.doubleJumpAllowed = false;
                    m_PersonController.wallNormal = Vector3.zero;
                }
            }
            else if (!m_PersonController.doubleJumpUsed)
            {
                m_PersonController.doubleJumpAllowed = false;
                m_PersonController.wallNormal = Vector3.zero;
            }
               
        }
    }

    void Update()
    {
        if (!m_Enemy.isDead)
        {
            if (Input.GetButtonDown("Next") == true)
            {
                // Next is checked first, so pressing both in one frame takes the left neighbour.
                m_Mode = m_LeftMode;
            }
            else if (Input.GetButtonDown("Previous") == true)
            {
                m_Mode = m_RightMode;
            }

            if (Input.GetButtonDown("Jump"))
            {
                // Plays on every press, whether or not a jump actually happens.
                AudioSource.PlayClipAtPoint(jumpClip, transform.position);
            }
        }
    }

    /// <summary>
    /// Returns true only when damage was applied; a matching bullet mode or an already dead player
    /// gives false. Example: init_Health 100, Health 30 and damage 40 set the slider to -0.1, then
    /// Health to 0 and IsDead to true, and OnDeath is called.
    /// </summary>
    public bool takeDamage(BulletScript.Mode bulletMode, float damage)
    {

        // return if mode is correct
        if (matchModes(m_Mode, bulletMode))
            return false;


        if (!IsDead)
        {
            Health -= damage;
            m_HealthSlider.value = (Health/init_Health);
            Debug.Log("damaged with " + damage);
            if (Health <= 0)
            {
                Health = 0;
                IsDead = true;
                OnDeath.Invoke();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// FAST matches FAST, BOUNCY matches WALLJUMP, PENETRATING matches HIGHJUMP.
    /// </summary>
    private static bool matchModes(Mode player, BulletScript.Mode bullet)
    {
        if (bullet == BulletScript.Mode.BOUNCY && player == Mode.WALLJUMP)
            return true;

        switch (bullet)
        {
            case BulletScript.Mode.FAST:
                if (player == Mode.FAST)
                    return true;
                break;
            case BulletScript.Mode.BOUNCY:
                if (player == Mode.WALLJUMP)
                    return true;
                break;
            case BulletScript.Mode.PENETRATING:
                if (player == Mode.HIGHJUMP)
                    return true;
                break;
        }
        // Any other pairing counts as a mismatch, so the bullet does damage.
        return false;
    }


}
