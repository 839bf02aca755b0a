/*
 * Holds the options a ReflectionNode reads when capturing and linking: capture algorithm, mip and
 * edge-smoothing steps, layer mask, rendering path, background, parallax and linking behaviour,
 * plus naming, size and format values for cubemap assets. As a ScriptableObject asset it can be
 * shared, so every node that references the same instance sees the same values. Most fields are
 * hidden from the default inspector.
 */
using UnityEngine;

[System.Serializable]
[HideInInspector]
public class ReflectionSettings : ScriptableObject
{
    [HideInInspector]
    public Material m_Background;
    [HideInInspector]
    public eGenerationType m_GenerationAlgorithm;
    /// <summary>
    /// A mask value of 1 selects only layer 0 for capture.
    /// </summary>
    public LayerMask m_LayerMask = 1;
    [HideInInspector]
    public string m_NamePrefix = "Cubemap";
    [HideInInspector]
    public int m_Size = 512;
    [HideInInspector]
    public TextureFormat m_Format = TextureFormat.RGB24;
    public string m_Prefix = "Assets/ReflectionManager/Cubemaps/";
    public string m_Postfix = "_MANAGED";
    public RenderingPath m_RenderingPath = RenderingPath.DeferredLighting;
    [HideInInspector]
    public eSmoothingType m_SmoothingAlgorithm = eSmoothingType.UNITY_SMOOTH_EDGES;
    [HideInInspector]
    public eMipType m_MipAlgorithm = eMipType.BOX_FILTER;
    [HideInInspector]
    public eLinkingType m_LinkingType = eLinkingType.RUNTIME_LINK_BOUNDS;
    [HideInInspector]
    public eParallaxType m_ParallaxType = eParallaxType.CUBOID;

    /// <summary>
    /// When false, LinkToStaticGeometry leaves alone any material that already has a _Cubemap.
    /// </summary>
    public bool m_OverrideExistingCubemaps = true;

    public enum eGenerationType
    {
        UNITY_DEFAULT,
        UNITY_OVERSAMPLE,
        SYTATIA
    };

    public enum eSmoothingType
    {
        NONE,
        UNITY_SMOOTH_EDGES,
        SYTATIA
    }

    public enum eMipType
    {
        NONE,
        BOX_FILTER
    }

    public enum eLinkingType
    {
        NONE,
        RUNTIME_LINK_BOUNDS
    }

    public enum eParallaxType
    {
        NONE, // No parallax correction
        CUBOID, // Box projection parallax correction
    }
}
