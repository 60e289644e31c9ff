/*
 * Runs an enemy that fires waves of bullets at the player while drifting toward a spawned move
 * target. Start collects and sorts the container's Wave components and spawns an aim target that
 * trails the player. Each fixed step takes the front wave, waits m_TimeBetweenWaves, aims the
 * cannons and fires round-robin across the spawners until the wave is spent, then drops it. die
 * stops all of this.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
[AddComponentMenu("Scripts/Mechanics/Enemy")]
public class EnemyScript : MonoBehaviour
{
    /// <summary>
    /// Set only by die. Once it is true, FixedUpdate does nothing and PlayerScript stops mode
    /// switching.
    /// </summary>
    public bool isDead { get; private set; }

    public enum ShootMode { STRAIGHT, OSCILLATING, SHOTGUN, NONE };
    public ShootMode m_ShootMode;

    public float m_smoothTargetFollow;

    /// <summary>
    /// Shared by all enemies: a new spray target is picked once a cannon is within this many
    /// degrees of its current one.
    /// </summary>
    public static float WiggleTargetThreshold = .5f;
    public static float WiggleMaxTurn = 5f;
    /// <summary>
    /// Lerp factor per second. With a 0.02 s step, the enemy closes 2% of the gap to m_MoveTarget
    /// each step.
    /// </summary>
    const float m_MoveTargetFollow = 1f;
    
    [SerializeField] private GameObject m_WaveContainer;
    [SerializeField] private Transform[] m_BulletSpawners;
    /// <summary>
    /// Indexed in step with m_SprayWiggle, m_AdditiveRotationCannon and m_BaseRotationCannon, which
    /// Start sizes from this array.
    /// </summary>
    [SerializeField] private Transform[] m_Cannons;
    [SerializeField] private GameObject m_Bullet_Prefab;
    [SerializeField] private GameObject m_Target_Prefab;
    [SerializeField] private GameObject m_MoveTarget_Prefab;

    [SerializeField] private float m_TimeBetweenWaves;

    [Tooltip("in degrees from midpoint")]
    [SerializeField] private float m_SprayAngle;
    /// <summary>
    /// Per cannon: the random spray direction, the current offset turning toward it, and the aim.
    /// The cannon's rotation is aim times offset.
    /// </summary>
    private Quaternion[]                m_SprayWiggle;
    private Quaternion[]                m_AdditiveRotationCannon;
    private Quaternion[]                m_BaseRotationCannon;

    private List<Wave>                  m_Waves = new List<Wave>();

    private Transform                   m_Player;
    private Rigidbody                   m_Rigidbody;
    private Animator m_Animator;
    private Wave                        m_CurrentWave;
    private int                         m_CannonIdx;

    
    private Transform                   m_Target;
    private Transform                   m_MoveTarget;
      



    //sound attributes
    [SerializeField]
    AudioClip m_shootSound;
    public float m_ShootVolume;



    private float m_deltaFireTime;
    private float m_nextFireTime;
    private int m_CannonsUsed;

    void Start()
    {

        m_Rigidbody = GetComponent<Rigidbody>();
        // Kinematic and without gravity while alive, so only the Lerp in updateMovement moves it;
        // die reverses this.
        m_Rigidbody.isKinematic = true;
        m_Rigidbody.useGravity = false;
        m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

        m_Animator = GetComponent<Animator>();
        m_Animator.SetBool("dead", false);

        m_Waves.AddRange(m_WaveContainer.GetComponents<Wave>());
        m_Waves.Sort();




        //initialize some things
        m_SprayWiggle = new Quaternion[m_Cannons.Length];
        m_AdditiveRotationCannon = new Quaternion[m_Cannons.Length];
        for (int i = 0; i < m_AdditiveRotationCannon.Length; i++)
            m_AdditiveRotationCannon[i] = Quaternion.identity;

        
        m_BaseRotationCannon = new Quaternion[m_Cannons.Length];
        for (int i = 0; i < m_AdditiveRotationCannon.Length; i++)
            m_BaseRotationCannon[i] = Quaternion.identity;

        // Needs an object tagged Player. The aim target spawned next follows it with
        // m_smoothTargetFollow as its smoothing.
        m_Player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        GameObject go = Instantiate(m_Target_Prefab, m_Player.position, m_Player.rotation);
        m_Target = go.GetComponent<Transform>();
        m_Target.GetComponent<TrackPlayer>().m_smoothValue = m_smoothTargetFollow;

        go = Instantiate(m_MoveTarget_Prefab, transform.position, transform.rotation);
        m_MoveTarget = go.GetComponent<Transform>();
    }

    void FixedUpdate()
    {
        if (isDead)
            return;

        if (m_Waves.Count == 0)
        {
            m_Waves.AddRange(m_WaveContainer.GetComponents<Wave>());
            m_Waves.Sort();
            // With no wave passed, updateMovement only advances the spray; the cannons keep their
            // rotation and the body stays put this step.
            updateMovement();
            return;
        }

        //initialize wave if it is not already.
        if (m_CurrentWave == null)
        {
            m_CurrentWave = m_Waves[0];


            m_SprayAngle = m_CurrentWave.m_SprayAngle;
            m_ShootMode = m_CurrentWave.m_ShootMode;
            // Example: 4 bullets per second gives a shot every 0.25 s, and the first shot waits
            // m_TimeBetweenWaves.
            m_deltaFireTime = 1f / m_CurrentWave.m_BulletsPerSecond;
            m_nextFireTime = Time.fixedTime + m_TimeBetweenWaves;
        }



        updateMovement(m_CurrentWave);

        // shoot
        if (Time.fixedTime > m_nextFireTime)
        {
            m_CannonsUsed = 0;
            m_CannonIdx = Random.Range(0, m_BulletSpawners.Length);

            // Catches up on shots missed since the last step, but fires at most one bullet per
            // spawner in a single step, and none once the wave has ended.
            while (m_CurrentWave != null && m_nextFireTime < Time.fixedTime && m_CannonsUsed < m_BulletSpawners.Length)
            {
                m_CurrentWave = executeSingleShot(m_CurrentWave, m_BulletSpawners[m_CannonIdx]);
                m_nextFireTime += m_deltaFireTime;
                m_CannonIdx = (m_CannonIdx + 1) % m_BulletSpawners.Length;
                m_CannonsUsed++;
            }
        }

        // remove wave if no more bullets are left
        if (m_CurrentWave == null)
            m_Waves.RemoveAt(0);


    }

    /// <summary>
    /// Counts one bullet off the wave. In NONE mode no bullet or sound is made, but the count still
    /// runs down. The spent Wave component is destroyed, which removes it from the container that
    /// FixedUpdate refills from.
    /// </summary>
    private Wave executeSingleShot(Wave wave, Transform cannon)
    {
        if (m_ShootMode != ShootMode.NONE)
        {

            // SOUNT SPIELEN

            AudioSource.PlayClipAtPoint(m_shootSound, transform.position, m_ShootVolume);


            //execute shooting
            GameObject go = Instantiate(m_Bullet_Prefab, cannon.position, cannon.rotation);
            BulletScript bs = go.GetComponent<BulletScript>();
            // The bullet carries the wave's bullet mode, which PlayerScript.takeDamage compares
            // with the player's mode.
            bs.init().m_Mode = wave.m_BulletMode;
        }
        wave.m_AmountOfBullets--;
        if (wave.m_AmountOfBullets <= 0)
        {
            Destroy(wave);
            return null;
        }
        return wave;
    }

    private Wave updateMovement(Wave wave = null)
    {
        updateSpray();

        if (wave != null)
        {

            //update base aim for regular shooting
            switch (wave.m_ShootMode)
            {
                case ShootMode.STRAIGHT: //aim at player
                    for (int i = 0; i < m_BaseRotationCannon.Length; i++)
                        m_BaseRotationCannon[i].SetLookRotation(m_Target.position - m_Cannons[i].position);
                    break;
                case ShootMode.OSCILLATING:
                    break;
                case ShootMode.SHOTGUN:
                    break;
                default:
                    break;
            }

            //update cannon rotation from base and spray
            for (int i = 0; i < m_Cannons.Length; i++)
                m_Cannons[i].rotation = m_BaseRotationCannon[i] * m_AdditiveRotationCannon[i];

            //update Movement
            transform.position = Vector3.Lerp(transform.position, m_MoveTarget.position, m_MoveTargetFollow * Time.fixedDeltaTime);
            transform.rotation = Quaternion.Slerp(transform.rotation, m_MoveTarget.rotation, m_MoveTargetFollow * Time.fixedDeltaTime);
        
            return wave;
        }
        return null;
    }

    private void updateSpray()
    {

        for (int i = 0; i < m_AdditiveRotationCannon.Length; i++)
        {
            float dAngle = Vector3.Angle(m_AdditiveRotationCannon[i] * Vector3.forward, m_SprayWiggle[i] * Vector3.forward);
            if (dAngle <= WiggleTargetThreshold)
                m_SprayWiggle[i] = Quaternion.LookRotation(Vector3.Slerp(Vector3.forward, Random.onUnitSphere, (m_SprayAngle / 180)), Vector3.up);
            m_AdditiveRotationCannon[i] = Quaternion.RotateTowards(m_AdditiveRotationCannon[i], m_SprayWiggle[i], WiggleMaxTurn * Time.fixedDeltaTime);
        }

    }

    public void die()
    {
        isDead = true;
        m_Animator.SetBool("dead", true);
        m_Rigidbody.isKinematic = false;
        m_Rigidbody.useGravity = true;
        m_Rigidbody.constraints = RigidbodyConstraints.None;
    }

}
