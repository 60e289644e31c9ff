using UnityEngine;

public class Wave_generate : MonoBehaviour
{

    /// <summary>
    /// Static, so it is shared by every generator; it numbers the waves and bounds the first batch.
    /// </summary>
    private static int count = 0;

    private void GenerateArray()
    {
        // The int Range excludes the max, so this gives 0, 1 or 2, one per case.
        int TypesOfBullet = UnityEngine.Random.Range(0, 3);

        Wave Waves = gameObject.AddComponent<Wave>();

        switch (TypesOfBullet)
        {
            case 0:
                Waves.m_BulletMode = BulletScript.Mode.BOUNCY;
                Waves.m_SprayAngle = UnityEngine.Random.Range(10, 30);
                break;
            case 1:
                Waves.m_BulletMode = BulletScript.Mode.FAST;
                Waves.m_SprayAngle = UnityEngine.Random.Range(5, 15);
                break;
            case 2:
                Waves.m_BulletMode = BulletScript.Mode.PENETRATING;
                Waves.m_SprayAngle = UnityEngine.Random.Range(10, 20);
                break;
            default:
                break;
        }

        // Exclusive max again: 10 to 49 bullets, fired at 5 to 19 per second.
        Waves.m_AmountOfBullets = UnityEngine.Random.Range(10, 50);
        Waves.m_BulletsPerSecond = UnityEngine.Random.Range(5, 20);
        Waves.m_WaveNumber = count++;
        Waves.m_ShootMode = EnemyScript.ShootMode.STRAIGHT;

    }

    void Start()
    {
        // Counting 0 through 5 makes six waves, fewer if another generator already advanced count.
        while (count <= 5)
        {
            GenerateArray();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // When one Wave or none remains, numbering restarts at 0 and one wave is added.
        if (gameObject.GetComponents<Wave>().Length <= 1)
        {
            count = 0;
            GenerateArray();
        }
    }
}
