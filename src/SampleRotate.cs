/*
 * Spins the object by m_Speed degrees per second on each axis, and only while some camera sees its
 * renderer.
 */
using UnityEngine;

public class SampleRotate : MonoBehaviour 
{
    public Vector3 m_Speed = new Vector3(0, 0, 0);

    void OnBecameVisible()
    {
        this.enabled = true;
    }

    void OnBecameInvisible()
    {
        this.enabled = false;
    }

    void Update()
    {
        transform.Rotate(Time.deltaTime * m_Speed);
    }
}
