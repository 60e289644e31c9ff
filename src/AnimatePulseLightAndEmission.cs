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
		// Read before the keyword is enabled; the pulse, times the per-channel scale, is added onto
		// this base colour.
		m_normalValueEmission = m_mat.GetColor("_EmissionColor");
		//enables _EMISSION key so it can be changed
		m_mat.EnableKeyword("_EMISSION");
	}
	
	// Update is called once per frame
	void Update () {
		
		//will generate values between 0 and (end - start) dependent on time

		float pulse = Mathf.PingPong(Time.time * m_animationSpeed, m_endLight - m_startLight);

		// Unlike the emission, this sets the pulse directly with no base added, so the light pulses
		// from zero up to end minus start.
		m_light.intensity = pulse;

		//sets the Color to the emissionColor plus the pulse dependent on color scale
		m_mat.SetColor("_EmissionColor", new Color(
			m_normalValueEmission.r + pulse * m_emissionColorScale.x,
			m_normalValueEmission.g + pulse * m_emissionColorScale.y,
			m_normalValueEmission.b + pulse * m_emissionColorScale.z));
	}
}
