/*
 * Holds one wave's firing settings for EnemyScript. CompareTo orders waves by m_WaveNumber, so
 * sorting puts the lowest number first.
 */
using UnityEngine;
using System;

[AddComponentMenu("Scripts/Containers/Wave")]
public class Wave : MonoBehaviour, IComparable<Wave>  {
    public int m_WaveNumber;
    public EnemyScript.ShootMode m_ShootMode;
    public BulletScript.Mode m_BulletMode;
    public float m_AmountOfBullets = 10;
    public float m_BulletsPerSecond = 2f;
    public float m_SprayAngle = 5f;

    public int CompareTo(Wave wave) {
        return m_WaveNumber.CompareTo(wave.m_WaveNumber);
    }
}
