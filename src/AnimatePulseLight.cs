using UnityEngine;

/// <summary>
/// Start fetches the Light without a null check, so the attribute keeps one present.
/// </summary>
[RequireComponent(typeof(Light))]
public class AnimatePulseLight : MonoBehaviour {

	[SerializeField] [Range(0F,2F)]
	private float m_start;
	[SerializeField] [Range(0F,2F)]
	private float m_end;

	public float m_animationSpeed;
	
	private float m_normalValue;
	private Light m_light;
	// Use this for initialization
	void Start () {
		//stores the normal intensity of the light
		m_light = GetComponent<Light>();
		// Captured once at start, so the pulse always rises from the intensity set in the editor;
		// with speed 1, start 0.5, end 1.5 and base 1, intensity swings between 1 and 2.
		m_normalValue = m_light.intensity;
	}
	
	// Update is called once per frame
	void Update () {

		//will generate values between 0 and (end - start) dependent on time

        float pulse = m_normalValue + Mathf.PingPong(Time.time * m_animationSpeed, m_end - m_start);
	
		//sets the light intensity to the normal value plus the pulse
		m_light.intensity = pulse;
	}
}
