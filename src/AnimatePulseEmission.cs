/*
 * Pulses the emission of this renderer's own material as a grey level each frame, between
 * m_startEmission and m_endEmission.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class AnimatePulseEmission : MonoBehaviour {

    [SerializeField]
    float m_startEmission;
    [SerializeField]
    float m_endEmission;
    public float m_animationSpeed;
    Color m_normalValue;
    Material m_mat;


    void Start () {
        m_mat = GetComponent<Renderer>().material;
        m_normalValue = m_mat.GetColor("_EmissionColor");
    }
    
    // Update is called once per frame
    void Update () {
        // Example: start 0.2, end 1 and speed 1 give 0.7 at 0.5 s and 0.5 at 1.3 s.
        float emissionStrength = m_startEmission + Mathf.PingPong(Time.time*m_animationSpeed, m_endEmission-m_startEmission);

        m_mat.SetColor("_EmissionColor", new Color(emissionStrength, emissionStrength, emissionStrength));
    }

}
