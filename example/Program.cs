/*
 * Builds a small scene of two reflection nodes, a few box-bounded renderers and objects carrying
 * sample behaviours, bakes the static Room node with Application.isPlaying false, then turns play
 * mode on, sets held input and runs three frames. PlayFrame delivers messages to each enabled
 * behaviour by reflection through Send. s_Started lasts across frames, so each behaviour gets
 * Start just once. Frame 1 also releases "space", fires the trigger with the player's collider and
 * prints the renderers' material links; frame 2 releases "p", and the final prints show the state
 * the frames left behind.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays Unity's part: builds a small scene from the real classes, bakes the static node as the
/// editor would, then runs a few frames of the player loop with scripted input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Behaviours already sent Start; HashSet.Add gives false for one already present, which is how
    /// PlayFrame sends Start once, just before that behaviour's first message.
    /// </summary>
    static readonly HashSet<MonoBehaviour> s_Started = new HashSet<MonoBehaviour>();

    public static void Main()
    {
        ReflectionNode room = MakeNode("Room", new Vector3(0, 2, 0), new ReflectionSettings(), false);
        // The link box is centred on the world origin, not on the node at (0, 2, 0): it spans (-5,
        // -2, -5) to (5, 2, 5), so the bounds of Floor and Crate lie inside it while Distant, at x
        // 40, lies outside.
        room.m_LinkBounds = new Bounds(Vector3.zero, new Vector3(10, 4, 10));
        Renderer floor = MakeRenderer("Floor", new Vector3(0, 0, 0), new Vector3(10, 0.1f, 10));
        Renderer crate = MakeRenderer("Crate", new Vector3(2, 0.5f, 2), Vector3.one);
        Renderer distant = MakeRenderer("Distant", new Vector3(40, 0, 0), Vector3.one);
        ReflectionSettings mirrorSettings = new ReflectionSettings { m_GenerationAlgorithm = ReflectionSettings.eGenerationType.SYTATIA };
        ReflectionNode mirror = MakeNode("Mirror", new Vector3(-2, 1, 0), mirrorSettings, true);

        GameObject ball = new GameObject("Ball", typeof(Rigidbody), typeof(SampleRandomImpulse));
        ball.transform.position = new Vector3(1, 1, -1);
        Renderer ballMesh = MakeRenderer("BallMesh", ball.transform.position, Vector3.one);
        // Parenting adds BallMesh to the ball's children, so GetComponentsInChildren on the ball
        // also finds its renderer.
        ballMesh.transform.parent = ball.transform;
        GameObject bullet = new GameObject("Bullet", typeof(Rigidbody));
        // A copy made from Bullet by Instantiate is named "Bullet(Clone)", the name looked up
        // after the loop.
        bullet.transform.position = new Vector3(0, -100, 0);
        GameObject player = new GameObject("Player", typeof(Rigidbody), typeof(Collider), typeof(SampleFlyCamera), typeof(SampleSpawnShooter), typeof(SampleDisplayLogo));
        player.GetComponent<SampleSpawnShooter>().m_SpawnPrefabs = new GameObject[] { bullet };
        player.GetComponent<SampleDisplayLogo>().m_LogoTexture = new Texture2D(128, 128);
        GameObject tablet = new GameObject("Tablet", typeof(Rigidbody), typeof(SampleMobileFlyCamera));
        crate.gameObject.AddComponent<SampleRotate>().m_Speed = new Vector3(0, 90, 0);
        floor.gameObject.AddComponent<SampleShaderParamSine>().m_ParamNames = new string[] { "_Glow" };
        GameObject door = new GameObject("Door");
        door.SetActive(false);
        GameObject trigger = new GameObject("Trigger", typeof(Collider), typeof(SampleEnableOnEnter));
        trigger.GetComponent<SampleEnableOnEnter>().m_EnableOnEnter = new GameObject[] { door };

        // Room is rendered once with Application.isPlaying false, as an editor bake would be,
        // before play mode is switched on for the frames.
        Application.isPlaying = false;
        Console.WriteLine("Bake Room: " + room.Render());
        Application.isPlaying = true;
        // The held key, mouse button, axes and acceleration are never cleared, so all three frames
        // see the same input.
        Input.heldKeys.Add(KeyCode.W);
        Input.heldMouseButtons.Add(0);
        Input.axes["Mouse X"] = 3;
        Input.axes["Mouse Y"] = 1;
        Input.acceleration = new Vector3(0.5f, 0, -0.8f);
        Time.deltaTime = 1.0f / 60.0f;
        // The frame loop never sends OnBecameVisible, so the crate's rotator gets it once here,
        // before any frame.
        Send(crate.GetComponent<SampleRotate>(), "OnBecameVisible");
        for (int frame = 0; frame < 3; ++frame)
        {
            // Frames start at 0, 1/60 and 2/60 seconds, about 0, 0.0167 and 0.0333.
            Time.time = frame * Time.deltaTime;
            // Cleared at the start of each frame, so "space" counts as released only in frame 1
            // and "p" only in frame 2.
            Input.releasedKeys.Clear();
            if (frame == 1)
            {
                Input.releasedKeys.Add("space");
                Send(trigger.GetComponent<SampleEnableOnEnter>(), "OnTriggerEnter", player.GetComponent<Collider>());
                PrintLinks(floor, crate, distant, ballMesh);
            }
            if (frame == 2)
            {
                Input.releasedKeys.Add("p");
            }
            // The check and link happen before PlayFrame, in each frame in which the room's
            // ContainsPoint accepts the ball's position.
            if (room.ContainsPoint(ball.transform.position))
            {
                room.LinkToDynamicObject(ball, true);
            }
            Console.WriteLine("-- frame " + frame);
            PlayFrame();
        }

        Console.WriteLine("After 'p':");
        PrintLinks(floor, crate, distant, ballMesh);
        // Format prints only x, y and z, so the face's alpha is appended on its own.
        Color face = room.m_Target.GetPixels(CubemapFace.PositiveX)[0];
        Console.WriteLine("Room +X face: " + Format(new Vector4(face.r, face.g, face.b, face.a)) + ", alpha " + face.a);
        // The -Z check asks whether that face of the Mirror target has been written at mip 0;
        // GetPixels gives null for an unwritten face.
        Console.WriteLine("Mirror target: " + mirror.m_Target.width + " wide, " + mirror.m_Target.mipmapCount + " mip level, -Z face captured: " + (mirror.m_Target.GetPixels(CubemapFace.NegativeZ) != null));
        Console.WriteLine("Player: rotation " + Format(player.transform.eulerAngles) + ", velocity " + Format(player.rigidbody.velocity));
        // Searches the whole scene list by name, which includes objects made during the frames.
        GameObject clone = GameObject.sceneObjects.Find(go => go.name == "Bullet(Clone)");
        Console.WriteLine("Spawned: " + clone.name + " at " + Format(clone.transform.position) + ", velocity " + Format(clone.rigidbody.velocity));
        Console.WriteLine("Tablet: rotation " + Format(tablet.transform.eulerAngles) + ", velocity " + Format(tablet.rigidbody.velocity));
        Console.WriteLine("Ball push: " + Format(ball.rigidbody.velocity));
        Console.WriteLine("Crate rotation: " + Format(crate.transform.eulerAngles));
        Console.WriteLine("Floor _Glow: " + floor.materials[0].GetFloat("_Glow"));
        Console.WriteLine("Door active: " + door.activeSelf);
    }

    static ReflectionNode MakeNode(string name, Vector3 position, ReflectionSettings settings, bool dynamic)
    {
        // The settings, dynamic flag and a 64-texel RGB24 cubemap with mipmaps are all set before
        // any render.
        GameObject node = new GameObject(name, typeof(MeshFilter), typeof(ReflectionNode));
        node.transform.position = position;
        ReflectionNode reflection = node.GetComponent<ReflectionNode>();
        reflection.m_Settings = settings;
        reflection.m_Dynamic = dynamic;
        reflection.m_Target = new Cubemap(64, TextureFormat.RGB24, true);
        reflection.m_Target.name = name + "Cubemap";
        return reflection;
    }

    static Renderer MakeRenderer(string name, Vector3 position, Vector3 size)
    {
        Renderer renderer = new GameObject(name, typeof(Renderer)).GetComponent<Renderer>();
        renderer.transform.position = position;
        // The bounds are a box of the given size around position: Crate's spans (1.5, 0, 1.5) to
        // (2.5, 1, 2.5).
        renderer.bounds = new Bounds(position, size);
        renderer.sharedMaterials = new Material[] { new Material(Shader.Find("Standard")) };
        return renderer;
    }

    /// <summary>
    /// One frame of the player loop: Start before a behaviour's first update, then FixedUpdate,
    /// Update and OnGUI on each enabled behaviour of an active object.
    /// </summary>
    static void PlayFrame()
    {
        // The outer loop is the message, so every enabled behaviour gets FixedUpdate before any
        // gets Update, and Update before any OnGUI; the scene is searched again for each message,
        // so objects activated or created by an earlier pass take part in the later ones.
        foreach (string message in new string[] { "FixedUpdate", "Update", "OnGUI" })
        {
            // Only components of active objects are found, so behaviours on an inactive object get
            // no messages.
            foreach (MonoBehaviour behaviour in (MonoBehaviour[])UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
            {
                // A disabled behaviour gets nothing, Start included.
                if (behaviour.enabled)
                {
                    if (s_Started.Add(behaviour))
                    {
                        Send(behaviour, "Start");
                    }
                    Send(behaviour, message);
                }
            }
        }
    }

    static void Send(MonoBehaviour behaviour, string message, params object[] args)
    {
        // A type with no method of that name is skipped silently; args must match the method's
        // parameters for Invoke, and non-public methods such as a private Start are found too.
        behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
    }

    static void PrintLinks(params Renderer[] renderers)
    {
        foreach (Renderer renderer in renderers)
        {
            // materials returns the renderer's own copies, so these are the values set per
            // renderer; a texture never set prints none and a vector never set prints as (0, 0,
            // 0).
            Material material = renderer.materials[0];
            Texture cubemap = material.GetTexture("_Cubemap");
            Console.WriteLine(renderer.gameObject.name + ": _Cubemap " + (cubemap ? cubemap.name : "none") + ", box " + Format(material.GetVector("_CubemapBoxMin")) + " to " + Format(material.GetVector("_CubemapBoxMax")) + ", position " + Format(material.GetVector("_CubemapPosition")));
        }
    }

    static string Format(Vector4 v)
    {
        // Up to two decimals, trailing zeros dropped and w left out: (1.5, 0, 2.333, 1) prints
        // "(1.5, 0, 2.33)".
        return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
    }
}
