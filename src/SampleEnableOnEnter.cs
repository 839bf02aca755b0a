/*
 * Activates the listed objects when any collider enters this trigger and deactivates them once
 * every collider that entered has left. Overlaps are counted, so the objects stay on while at
 * least one collider remains inside.
 */
using UnityEngine;

public class SampleEnableOnEnter : MonoBehaviour 
{
    public GameObject[] m_EnableOnEnter;
    int m_EnterCount = 0;

    void OnTriggerEnter(Collider other)
    {
        foreach(GameObject obj in m_EnableOnEnter)
        {
            obj.SetActive(true);
        }
        ++m_EnterCount;
    }

    void OnTriggerExit(Collider other)
    {
        --m_EnterCount;
        if(m_EnterCount <= 0)
        {
            foreach(GameObject obj in m_EnableOnEnter)
            {
                obj.SetActive(false);
            }
        }
    }
}
