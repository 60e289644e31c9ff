/*
 * Moves this object smoothly toward the object tagged Player each fixed step; EnemyScript uses one
 * as its aim target.
 */
using UnityEngine;

public class TrackPlayer : MonoBehaviour
{
    public float m_smoothValue;
    private Transform m_Player;
    private Vector3 m_Velocity = new Vector3();
    private Vector3 m_LastPosition;
    private Vector3 m_CurrentPosition;

    // Use this for initialization
    void Start()
    {
        GameObject player_go = GameObject.FindGameObjectWithTag("Player");
        m_Player = player_go.GetComponent<Transform>();
        m_LastPosition = m_Player.position;

    }
    
    void FixedUpdate()
    {

        // Example: an m_smoothValue of 5 with a 0.02 s step closes 10% of the gap per step.
        gameObject.transform.position = Vector3.Lerp(transform.position, m_Player.position, m_smoothValue * Time.fixedDeltaTime);
        m_LastPosition = m_Player.position;
    }
}
