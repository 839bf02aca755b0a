using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the reflection nodes share: the capture camera and its face bases, and the links that
/// the nodes make, so that parallax can be switched for everything already linked.
/// </summary>
public class ReflectionManager
{
    const string kVersion = "1.0";

    /// <summary>
    /// Three bases a face in CubemapFace order. A face's view matrix has the rows -b0, b1 and b2:
    /// the camera's right, up and back, so the camera looks along the face's axis.
    /// </summary>
    public static readonly Vector3[] kCubemapOrthoBases = new Vector3[]
    {
        new Vector3(0, 0, -1), new Vector3(0, -1, 0), new Vector3(-1, 0, 0),
        new Vector3(0, 0, 1), new Vector3(0, -1, 0), new Vector3(1, 0, 0),
        new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(0, -1, 0),
        new Vector3(1, 0, 0), new Vector3(0, 0, -1), new Vector3(0, 1, 0),
        new Vector3(1, 0, 0), new Vector3(0, -1, 0), new Vector3(0, 0, -1),
        new Vector3(-1, 0, 0), new Vector3(0, -1, 0), new Vector3(0, 0, 1),
    };

    public static Dictionary<Renderer, ReflectionNode> mStaticLinkMap = new Dictionary<Renderer, ReflectionNode>();
    public static Dictionary<GameObject, ReflectionNode> mDynamicLinkMap = new Dictionary<GameObject, ReflectionNode>();

    public static string GetVersionString()
    {
        return kVersion;
    }

    /// <summary>
    /// A fresh camera for one capture; the caller destroys it.
    /// </summary>
    public static GameObject GetCubemapCamera()
    {
        GameObject camera = new GameObject("CubemapCamera", typeof(Camera));
        camera.hideFlags = HideFlags.HideAndDontSave;
        camera.camera.enabled = false;
        return camera;
    }

    /// <summary>
    /// SYTATIA smoothing widens each face by half a texel all round, so that the edge texels of
    /// neighbouring faces sample the same directions.
    /// </summary>
    public static float GetCameraFov(ReflectionSettings.eSmoothingType smoothing, int size)
    {
        if (smoothing == ReflectionSettings.eSmoothingType.SYTATIA)
        {
            return (float)(2.0 * Math.Atan(size / (size - 1.0)) * 180.0 / Math.PI);
        }
        return 90.0f;
    }

    public static Matrix4x4 SetOrthoNormalBasisInverse(Vector3 x, Vector3 y, Vector3 z)
    {
        Matrix4x4 matrix = new Matrix4x4();
        matrix.SetRow(0, x);
        matrix.SetRow(1, y);
        matrix.SetRow(2, z);
        matrix.SetRow(3, new Vector4(0, 0, 0, 1));
        return matrix;
    }

    public static void OverrideStaticReflectionParallaxEnabled(bool enabled)
    {
        foreach (ReflectionNode node in new HashSet<ReflectionNode>(mStaticLinkMap.Values))
        {
            node.LinkToStaticGeometry(enabled);
        }
    }

    public static void OverrideDynamicReflectionParallaxEnabled(bool enabled)
    {
        foreach (KeyValuePair<GameObject, ReflectionNode> link in new List<KeyValuePair<GameObject, ReflectionNode>>(mDynamicLinkMap))
        {
            link.Value.LinkToDynamicObject(link.Key, enabled);
        }
    }
}
