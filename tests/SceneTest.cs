using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty, playing scene, with no input held and no links recorded.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        GameObject.sceneObjects.Clear();
        ReflectionManager.mStaticLinkMap.Clear();
        ReflectionManager.mDynamicLinkMap.Clear();
        Input.heldKeys.Clear();
        Input.releasedKeys.Clear();
        Input.heldMouseButtons.Clear();
        Input.axes.Clear();
        Input.acceleration = Vector3.zero;
        Application.isPlaying = true;
        Time.time = 0;
        Time.deltaTime = 0.1f;
    }

    /// <summary>
    /// Calls a behaviour's message as the host does, private or not.
    /// </summary>
    protected static void Send(MonoBehaviour behaviour, string message, params object[] args)
    {
        behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(behaviour, args);
    }

    protected static ReflectionNode MakeNode(Vector3 position, Vector3 linkSize, ReflectionSettings settings = null)
    {
        GameObject gameObject = new GameObject("Node", typeof(MeshFilter), typeof(ReflectionNode));
        gameObject.transform.position = position;
        ReflectionNode node = gameObject.GetComponent<ReflectionNode>();
        node.m_Settings = settings ?? new ReflectionSettings();
        node.m_Target = new Cubemap(64, TextureFormat.RGB24, true);
        node.m_LinkBounds = new Bounds(Vector3.zero, linkSize);
        return node;
    }

    protected static Renderer MakeRenderer(Vector3 position)
    {
        Renderer renderer = new GameObject("Renderer", typeof(Renderer)).GetComponent<Renderer>();
        renderer.transform.position = position;
        renderer.bounds = new Bounds(position, Vector3.one);
        renderer.sharedMaterials = new Material[] { new Material(Shader.Find("Standard")) };
        return renderer;
    }

    /// <summary>
    /// Links a floor inside the node's box as static geometry and a ball far off as a dynamic
    /// object, and returns the two.
    /// </summary>
    protected static Renderer[] LinkFloorAndBall(ReflectionNode node)
    {
        Renderer floor = MakeRenderer(Vector3.zero);
        Renderer ball = MakeRenderer(new Vector3(10, 0, 0));
        node.LinkToStaticGeometry();
        node.LinkToDynamicObject(ball.gameObject, true);
        return new Renderer[] { floor, ball };
    }

    protected static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
        Assert.Equal(expected.z, actual.z, 3);
    }
}
