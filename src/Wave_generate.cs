/*
 * Fills this object with randomly configured Wave components. The static count is shared by every
 * instance and numbers the waves. Start adds waves until count passes 5, and Update adds one more
 * whenever one or none remain.
 */
using UnityEngine;

public class Wave_generate : MonoBehaviour
{

    private static int count = 0;

    private void GenerateArray()
    {
        // Integer Random.Range excludes its maximum, so this gives 0 to 2, and 10 to 50 below
        // gives 10 to 49.
        int bulletType = UnityEngine.Random.Range(0, 3);

        Wave wave = gameObject.AddComponent<Wave>();

        switch (bulletType)
        {
            case 0:
                wave.m_BulletMode = BulletScript.Mode.BOUNCY;
                wave.m_SprayAngle = UnityEngine.Random.Range(10, 30);
                break;
            case 1:
                wave.m_BulletMode = BulletScript.Mode.FAST;
                wave.m_SprayAngle = UnityEngine.Random.Range(5, 15);
                break;
            case 2:
                wave.m_BulletMode = BulletScript.Mode.PENETRATING;
                wave.m_SprayAngle = UnityEngine.Random.Range(10, 20);
                break;
            default:
                break;
        }

        wave.m_AmountOfBullets = UnityEngine.Random.Range(10, 50);
        wave.m_BulletsPerSecond = UnityEngine.Random.Range(5, 20);
        wave.m_WaveNumber = count++;
        wave.m_ShootMode = EnemyScript.ShootMode.STRAIGHT;

    }

    void Start()
    {
        // From count 0 this adds six waves, numbered 0 to 5; if count is already above 5, it adds
        // none.
        while (count <= 5)
        {
            GenerateArray();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // With one wave left, one is added; with none, one each frame, so at least two remain.
        if (gameObject.GetComponents<Wave>().Length <= 1)
        {
            count = 0;
            GenerateArray();
        }
    }
}
