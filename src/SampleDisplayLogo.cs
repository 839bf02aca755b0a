/*
 * Draws a logo with the reflection system's version and a parallax ON/OFF label. Releasing P
 * toggles parallax for both static and dynamic reflections through ReflectionManager. The flag
 * starts true and reflects only what this script last sent.
 */
using System;
using UnityEngine;

public class SampleDisplayLogo : MonoBehaviour
{
    public Texture m_LogoTexture;
    bool m_ReflectionParallaxEnabled = true;

    void OnGUI()
    {
        // Both labels depend on the logo as well, so with no texture assigned nothing is drawn.
        if(m_LogoTexture)
        {
            GUI.DrawTexture(new Rect(10, 10, m_LogoTexture.width, m_LogoTexture.height), m_LogoTexture, ScaleMode.ScaleToFit, true);

            GUI.Label(new Rect(13, m_LogoTexture.height - 47, 100, 30), "Version: " + ReflectionManager.GetVersionString());

            string parallax_state_text = "Reflection Parallax: ";
            if(m_ReflectionParallaxEnabled)
            {
                parallax_state_text += "ON";
            }
            else
            {
                parallax_state_text += "OFF";
            }

            GUI.Label(new Rect(13, Screen.height - 40, 150, 40), parallax_state_text);
        }
    }

    void Update()
    {
        if(Input.GetKeyUp("p"))
        {
            m_ReflectionParallaxEnabled = !m_ReflectionParallaxEnabled;

            ReflectionManager.OverrideStaticReflectionParallaxEnabled(m_ReflectionParallaxEnabled);
            ReflectionManager.OverrideDynamicReflectionParallaxEnabled(m_ReflectionParallaxEnabled);
        }
    }
}
