/*
 * Each frame, writes one sine-wave value to every named float property on all materials of this
 * object's and its children's renderers, folding negative halves upward when m_AlwaysPositive is
 * set.
 */
using UnityEngine;

public class SampleShaderParamSine : MonoBehaviour
{
	public string[] m_ParamNames;
	public float m_Frequency = 1f;
	public float m_Amplitude = 1f;
	public bool m_AlwaysPositive = true;

	private void Update() {
		// Frequency is in cycles per second: at 1, val peaks at Time.time 0.25.
		float val = 
			(
				Mathf.Sin(Time.time * m_Frequency * 2.0f * Mathf.PI) * 
				m_Amplitude
			);
		
		if(m_AlwaysPositive) {
			val = Mathf.Abs(val);
		}
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers) {
			Material[] materials = r.materials;
			for(int i = 0; i < materials.Length; i++) {
				for(int j = 0; j < m_ParamNames.Length; j++) {
					materials[i].SetFloat(m_ParamNames[j], val);
				}
			}
		}
	}
}
