using UnityEngine;

public class AnimatePulseLightAndEmission : MonoBehaviour {

	[SerializeField] [Range(0F,2F)]
	private float m_startLight;
	[SerializeField] [Range(0F,2F)]
	private float m_endLight;
	[SerializeField]
	private Vector3 m_emissionColorScale; //controls how bright each color channel becomes.
	public float m_animationSpeed;

	private float m_normalValueLight;
	private Color m_normalValueEmission;
	[SerializeField]
	private GameObject LightSource;
	private Light m_light;
	private Material m_mat;

	// Use this for initialization
	void Start () {
		// LightSource must be assigned and carry a Light, or Start throws.
		m_light = LightSource.GetComponent<Light>();
		m_normalValueLight = m_light.intensity;
		//stores the normal remissive value of the material
		m_mat = GetComponent<Renderer>().material;
		// Read before the keyword is enabled; the pulse adds PID times the per-channel scale onto
		// this base colour.
		m_normalValueEmission = m_mat.GetColor("_EmissionColor");
		//enables _EMISSION key so it can be changed
		m_mat.EnableKeyword("_EMISSION");
	}
	
	// Update is called once per frame
	void Update () {
		
		//will generate values between 0 and (end - start) dependent on time

		float PID = Mathf.PingPong(Time.time * m_animationSpeed, m_endLight - m_startLight);

		// Unlike the emission, this sets PID directly with no base added, so the light pulses from
		// zero up to end minus start.
		m_light.intensity = PID;

		//sets the Color to the emissionColor plus PID dependent on color scale
		m_mat.SetColor("_EmissionColor", new Color(
			m_normalValueEmission.r + PID * m_emissionColorScale.x,
			m_normalValueEmission.g + PID * m_emissionColorScale.y,
			m_normalValueEmission.b + PID * m_emissionColorScale.z));
	}
}
