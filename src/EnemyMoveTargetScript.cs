/*
 * Moves an enemy body by physics forces. At Start it finds the Player-tagged object. While its
 * horizontal distance to the player is under the preferred distance, each physics step pushes it
 * along negative x. Collisions kick it upward. A trigger tagged Docking switches it for good to
 * applying only a constant downward force.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class EnemyMoveTargetScript : MonoBehaviour {
    
    private Transform m_Player;

    public float m_ConstantDownForce = 9.81f;
    public float m_PerferredDistance = 50F;
    public float m_PushbackForce = 10F;
    public float m_CollisionUpForce = 5F;
    private Vector3 m_escapeDirection = -Vector3.right;

    private Rigidbody m_Rigidbody;
    private Collider m_Collider;
    private bool m_isDocking = false;

    void  Start ()
    {
        m_Player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Collider = GetComponent<Collider>();
}
    

    void FixedUpdate() {
        if (!m_isDocking) {

            Vector3 distanceDif = m_Player.position - transform.position;
            // The magnitude uses only x and z of the offset; height differences are ignored.
            Vector3 distanceDifHorizontal = new Vector2(distanceDif.x, distanceDif.z);
            float horizontalDistance = distanceDifHorizontal.magnitude;

            if (horizontalDistance < (m_PerferredDistance)) {
                // VelocityChange ignores mass and repeats every step in range, so with 10 the
                // speed along negative x grows by 10 each step.
                m_Rigidbody.AddForce(m_escapeDirection * m_PushbackForce, ForceMode.VelocityChange);
            }
        }
        else {
            m_Rigidbody.AddForce(Vector3.down * m_ConstantDownForce);
        }

    }

    void OnCollisionEnter(Collision col) {
        if (!m_isDocking) {

            // With the defaults the impulse is 9.81 + 5 = 14.81, given on first contact and again
            // on every step the contact stays.
            m_Rigidbody.AddForce(Vector3.up * (m_ConstantDownForce + m_CollisionUpForce), ForceMode.Impulse);
        }
    }

    void OnCollisionStay(Collision col) {
        if (!m_isDocking) {
            m_Rigidbody.AddForce(Vector3.up * (m_ConstantDownForce + m_CollisionUpForce), ForceMode.Impulse);
        }
    }

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.tag == "Docking") {
            // Nothing clears this flag, so docking is one-way.
            m_isDocking = true;

        }
    }

}
