using UnityEngine;
using UnityEngine.Events;


[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Light))]
[RequireComponent(typeof(AudioSource))]

[AddComponentMenu("Scripts/Mechanics/Bullet")]
public class BulletScript : MonoBehaviour {
    
    // types of bullets fired out of mine or enemies
    public enum Mode { FAST, BOUNCY, PENETRATING }//public enums can be seen in editor

    //color variables for bullets
    [SerializeField]
    private Color static_FastColor;
    [SerializeField]
    private Color static_BouncyColor;
    [SerializeField]
    private Color static_PenetratingColor;
    [SerializeField, Tooltip("This value is multiplied on the main color befor used as emissive color.")]
    private float static_EmissiveMultiplier;

    //physic materials for bullets
    [SerializeField]
    private PhysicMaterial static_PhysicMaterialNormal;
    [SerializeField]
    private PhysicMaterial static_PhysicMaterialBouncy;

    //bullet mechanics variables which make sense to set in editor
    [SerializeField]
    private int static_MaxBounces;//Max bounces if made using Bouncy mode
    [SerializeField]
    private float static_MaxLivetimeSinceCollision;//destroys the object after this lifetime is up
    [SerializeField]
    private float static_SpeedNormal;//Default speed for normal and bouncy traveling
    [SerializeField]
    private float static_SpeedFast;//Default speed for fast traveling
    [SerializeField]
    private float static_BulletDamage;//Damage of the bullet

    [SerializeField]
    private Mode init_Mode;//Mode of bullet
    private Mode _Mode;
    /// <summary>
    /// The setter uses m_Light, m_Material and m_Collider, so init must run before any assignment.
    /// </summary>
    public Mode m_Mode {
        get { return _Mode; }
        set
        {
            _Mode = value;

            switch (value)
            {
                case Mode.BOUNCY:

                    m_Light.color = m_Color = m_Material.color = static_BouncyColor;
                    // Emission is the color scaled per channel: multiplier 2 on (0.5, 0.2, 0.1)
                    // gives (1, 0.4, 0.2).
                    m_Material.SetColor("_EmissionColor", new Color(static_BouncyColor.r * static_EmissiveMultiplier, static_BouncyColor.g * static_EmissiveMultiplier, static_BouncyColor.b * static_EmissiveMultiplier));

                    m_Collider.material = static_PhysicMaterialBouncy;

                    m_Speed = static_SpeedNormal;
                    // A bouncy bullet survives until its static_MaxBounces-th non-player
                    // collision.
                    m_MaxBounces = static_MaxBounces;
                    // Penetrating bullets alone use layer 10; fast and bouncy share layer 9.
                    gameObject.layer = 9;

                    break;


                case Mode.FAST:

                    m_Light.color = m_Color = m_Material.color = static_FastColor;
                    m_Material.SetColor("_EmissionColor", new Color(static_FastColor.r * static_EmissiveMultiplier, static_FastColor.g * static_EmissiveMultiplier, static_FastColor.b * static_EmissiveMultiplier));

                    m_Collider.material = static_PhysicMaterialNormal;

                    m_Speed = static_SpeedFast;
                    // A value of 1 means the first non-player collision destroys the bullet.
                    m_MaxBounces = 1;
                    gameObject.layer = 9;

                    break;


                case Mode.PENETRATING:

                    m_Light.color = m_Color = m_Material.color = static_PenetratingColor;
                    m_Material.SetColor("_EmissionColor", new Color(static_PenetratingColor.r * static_EmissiveMultiplier, static_PenetratingColor.g * static_EmissiveMultiplier, static_PenetratingColor.b * static_EmissiveMultiplier));

                    m_Collider.material = static_PhysicMaterialNormal;

                    m_Speed = static_SpeedNormal;
                    m_MaxBounces = 1;
                    gameObject.layer = 10;

                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Call right after spawning: Start reads m_Speed, which only the mode setter assigns. It
    /// returns this so calls can be chained.
    /// </summary>
    public BulletScript init() {
        //caching
        m_Source = GetComponent<AudioSource>();
        m_Collider = GetComponent<SphereCollider>();
        // Renderer.material gives a per-instance copy, so color changes stay on this bullet.
        m_Material = GetComponent<Renderer>().material;
        // The Standard shader shows _EmissionColor only while this keyword is enabled.
        m_Material.EnableKeyword("_EMISSION");
        m_Light = GetComponent<Light>();
        

        m_Mode = init_Mode;
        m_Livetime = 0F;

        return this;
    }

    // Variables
    private int m_CollisionCount;
    private int m_MaxBounces;
    private float m_Livetime;
    private float m_Speed;
    private Color m_Color;//remember this to determine which material the other bullet was
    
    //caching
    private Rigidbody m_RigidBody;
    private SphereCollider m_Collider;
    private Material m_Material;
    private Light m_Light;

    //sounds on events
    private AudioSource m_Source;
    [SerializeField]
    private AudioClip m_Hit, m_Absorb, m_Bounce;

    void Start () {
        // Set linear velocity to preference.
        m_RigidBody = GetComponent<Rigidbody>();
        // VelocityChange ignores mass, so the bullet leaves at m_Speed along its forward axis.
        m_RigidBody.AddForce(transform.forward * m_Speed, ForceMode.VelocityChange);
    }
    void FixedUpdate() {
        // Handle time
        m_Livetime += Time.fixedDeltaTime;

        // Counts from init or the last collision: with 0.02 s steps and a limit of 3, the bullet
        // goes 150 steps after either.
        if (m_Livetime >= static_MaxLivetimeSinceCollision)
            DestroyBullet();
    }

    void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.tag == "Player")
        {
            PlayerScript player = collision.gameObject.GetComponent<PlayerScript>();
            player.takeDamage(m_Mode, static_BulletDamage);
            // Any player hit destroys the bullet, whatever its mode.
            DestroyBullet();
        }
        else
        {
            m_CollisionCount += 1;
            m_Livetime = 0F;

            // Equality test: with m_MaxBounces 3, the third non-player hit destroys the bullet.
            if (m_CollisionCount == m_MaxBounces)
            {
                DestroyBullet();
            }
        }
    }
    
    void DestroyBullet() {
        // Destroy takes effect at the end of the frame, so further callbacks may still run this
        // frame.
        Destroy(gameObject);
    }
}
