/*
 * Pushes the rigidbody in a random direction at random intervals between m_MinTime and m_MaxTime
 * seconds, starting on the first physics step.
 */
using UnityEngine;

public class SampleRandomImpulse : MonoBehaviour 
{
	public float m_MinForce = 1.0f;
	public float m_MaxForce = 10.0f;
    public float m_MinTime = 1.0f;
    public float m_MaxTime = 10.0f;

    private float m_NextImpulse = 0.0f;

	void FixedUpdate ()
    {
        float fTime = Time.time;
        if (m_NextImpulse <= 0.0f || m_NextImpulse < fTime)
        {
            // Components are not normalised, so the vector's length, and with it the applied
            // strength, varies from 0 up to √3 times the chosen force.
            Vector3 v = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
            this.rigidbody.AddForce(v * Random.Range(m_MinForce, m_MaxForce));
            
            m_NextImpulse = fTime + Random.Range(m_MinTime, m_MaxTime);
        }
    }
	
}
