/*
 * Tests the sample behaviours, each built on a fresh object in the scene SceneTest clears before
 * every test. Each test sets the stub Input, Time and Screen state, then sends Unity messages by
 * reflection through Send. It checks the resulting transforms, rigidbody velocities, material
 * values, console output and scene object list.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SampleTests : SceneTest
{
    [Fact]
    public void DisplayLogoDrawsTheLabelsAndPTogglesParallax()
    {
        // Links a floor and a ball so the effect of the P key on parallax can be read from their
        // materials.
        Renderer[] linked = LinkFloorAndBall(MakeNode(Vector3.zero, new Vector3(4, 4, 4)));
        SampleDisplayLogo logo = new GameObject("DisplayLogo", typeof(SampleDisplayLogo)).GetComponent<SampleDisplayLogo>();
        logo.m_LogoTexture = new Texture2D(128, 128);

        // The logo's labels are read from standard output, which is captured here and restored
        // before asserting.
        TextWriter standardOutput = Console.Out;
        StringWriter screen = new StringWriter();
        Console.SetOut(screen);
        Send(logo, "OnGUI");
        // Releasing P before Update toggles parallax, so the second OnGUI reports OFF.
        Input.releasedKeys.Add("p");
        Send(logo, "Update");
        Send(logo, "OnGUI");
        Console.SetOut(standardOutput);

        string[] labels = { "Version: 1.0", "Reflection Parallax: ON", "Version: 1.0", "Reflection Parallax: OFF" };
        Assert.Equal(labels, screen.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        // A zero BoxMin on both renderers shows the toggle turned off both static and dynamic
        // parallax.
        Assert.All(linked, renderer => Assert.Equal(new Vector4(), renderer.materials[0].GetVector("_CubemapBoxMin")));
    }

    [Fact]
    public void EnableOnEnterKeepsObjectsOnUntilTheLastColliderLeaves()
    {
        GameObject door = new GameObject("Door");
        door.SetActive(false);
        SampleEnableOnEnter trigger = new GameObject("EnableOnEnter", typeof(SampleEnableOnEnter)).GetComponent<SampleEnableOnEnter>();
        trigger.m_EnableOnEnter = new GameObject[] { door };

        // Two colliders enter and one leaves, and the door stays on. It turns off only when the
        // second leaves, so the count of colliders inside decides.
        Send(trigger, "OnTriggerEnter", new Collider());
        Send(trigger, "OnTriggerEnter", new Collider());
        Send(trigger, "OnTriggerExit", new Collider());
        Assert.True(door.activeSelf);
        Send(trigger, "OnTriggerExit", new Collider());
        Assert.False(door.activeSelf);
    }

    [Fact]
    public void FlyCameraLooksWhileTheButtonIsHeldAndPushesAlongItsAxes()
    {
        SampleFlyCamera fly = new GameObject("FlyCamera", typeof(Rigidbody), typeof(SampleFlyCamera)).GetComponent<SampleFlyCamera>();
        // Starts at 90 degrees of yaw; mouse X of 5 brings yaw to 100, and mouse Y of 1 pitches 2
        // degrees, read as 358 after wrapping.
        fly.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        Input.heldMouseButtons.Add(0);
        Input.axes["Mouse X"] = 5;
        Input.axes["Mouse Y"] = 1;
        Input.heldKeys.Add(KeyCode.W);

        Send(fly, "Update");
        AssertNear(new Vector3(358, 100, 0), fly.transform.eulerAngles);
        // Holding W gives a local forward velocity of 100.
        AssertNear(fly.transform.rotation * new Vector3(0, 0, 100), fly.rigidbody.velocity);
        Assert.True(Screen.lockCursor);
        Assert.False(Screen.showCursor);

        // Releasing the mouse button unlocks and shows the cursor again.
        Input.heldMouseButtons.Clear();
        Send(fly, "Update");
        Assert.False(Screen.lockCursor);
        Assert.True(Screen.showCursor);
    }

    [Fact]
    public void MobileFlyCameraTurnsAndPushesWithTheTilt()
    {
        SampleMobileFlyCamera tablet = new GameObject("MobileFlyCamera", typeof(Rigidbody), typeof(SampleMobileFlyCamera)).GetComponent<SampleMobileFlyCamera>();
        tablet.transform.rotation = Quaternion.AngleAxis(30, Vector3.up);
        Send(tablet, "Start");
        // With this tilt, each Update adds 200 degrees of yaw: 30 becomes 230, then 430 wraps to
        // 70. The local velocity is (0,0,-50).
        Input.acceleration = new Vector3(100, 0, 0.5f);

        Send(tablet, "Update");
        AssertNear(new Vector3(0, 230, 0), tablet.transform.eulerAngles);
        AssertNear(tablet.transform.rotation * new Vector3(0, 0, -50), tablet.rigidbody.velocity);
        Send(tablet, "Update");
        AssertNear(new Vector3(0, 70, 0), tablet.transform.eulerAngles);
    }

    [Fact]
    public void RandomImpulsePushesAgainOnlyAfterTheTimeDrawn()
    {
        SampleRandomImpulse impulse = new GameObject("RandomImpulse", typeof(Rigidbody), typeof(SampleRandomImpulse)).GetComponent<SampleRandomImpulse>();
        // Equal bounds make the wait exactly 2 seconds.
        impulse.m_MinTime = 2;
        impulse.m_MaxTime = 2;

        Time.time = 1;
        Send(impulse, "FixedUpdate");
        Vector3 pushed = impulse.rigidbody.velocity;
        Assert.NotEqual(0, pushed.sqrMagnitude);
        // At t = 3, exactly 2 seconds after the first push, no new push happens; at 3.1 one does.
        Time.time = 3;
        Send(impulse, "FixedUpdate");
        Assert.Equal(pushed, impulse.rigidbody.velocity);
        Time.time = 3.1f;
        Send(impulse, "FixedUpdate");
        Assert.NotEqual(pushed, impulse.rigidbody.velocity);
    }

    [Fact]
    public void RotateSpinsOnlyWhileVisible()
    {
        SampleRotate rotate = new GameObject("Rotate", typeof(SampleRotate)).GetComponent<SampleRotate>();
        rotate.m_Speed = new Vector3(0, 90, 0);

        // 90 degrees per second times the 0.1 s frame set by SceneTest gives 9 degrees.
        Send(rotate, "Update");
        AssertNear(new Vector3(0, 9, 0), rotate.transform.eulerAngles);
        Send(rotate, "OnBecameInvisible");
        Assert.False(rotate.enabled);
        Send(rotate, "OnBecameVisible");
        Assert.True(rotate.enabled);
    }

    [Fact]
    public void ShaderParamSineDrivesEveryNamedFloatOfEveryChild()
    {
        Renderer body = MakeRenderer(Vector3.zero);
        Renderer child = MakeRenderer(Vector3.one);
        child.transform.parent = body.transform;
        SampleShaderParamSine sine = body.gameObject.AddComponent<SampleShaderParamSine>();
        sine.m_ParamNames = new string[] { "_Glow", "_Pulse" };

        // The values fit sin(2π·time): 1 at t = 0.25, and -1 at t = 0.75, reported as 1 while
        // AlwaysPositive holds.
        Time.time = 0.25f;
        Send(sine, "Update");
        foreach (Renderer renderer in new Renderer[] { body, child })
        {
            Assert.Equal(1, renderer.materials[0].GetFloat("_Glow"), 5);
            Assert.Equal(1, renderer.materials[0].GetFloat("_Pulse"), 5);
        }
        Time.time = 0.75f;
        Send(sine, "Update");
        Assert.Equal(1, child.materials[0].GetFloat("_Glow"), 5);
        sine.m_AlwaysPositive = false;
        Send(sine, "Update");
        Assert.Equal(-1, child.materials[0].GetFloat("_Glow"), 5);
    }

    [Fact]
    public void SpawnShooterFiresAPrefabAheadOnSpace()
    {
        GameObject prefab = new GameObject("Bullet", typeof(Rigidbody));
        SampleSpawnShooter shooter = new GameObject("SpawnShooter", typeof(SampleSpawnShooter)).GetComponent<SampleSpawnShooter>();
        shooter.m_SpawnPrefabs = new GameObject[] { prefab };
        shooter.transform.position = new Vector3(1, 0, 0);
        shooter.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);

        // Without space nothing spawns; the list holds only the prefab and the shooter.
        Send(shooter, "Update");
        Assert.Equal(2, GameObject.sceneObjects.Count);
        Input.releasedKeys.Add("space");
        Send(shooter, "Update");

        GameObject clone = GameObject.sceneObjects[2];
        Assert.Equal("Bullet(Clone)", clone.name);
        // The shooter at (1,0,0) faces +X after the yaw, so the clone appears 2 units ahead and
        // moves at 15 along that facing.
        AssertNear(new Vector3(3, 0, 0), clone.transform.position);
        AssertNear(new Vector3(15, 0, 0), clone.rigidbody.velocity);
    }
}
