/*
 * Tests the reflection nodes and ReflectionManager through the SceneTest base, which resets the
 * scene, both link maps, input and time before each test. Tests build nodes with MakeNode, which
 * gives a 64-texel mipmapped cubemap target and a link box of the given size centred on the node.
 * Renderers come from MakeRenderer, each with unit bounds and one Standard material. Tests then
 * call node methods or send Unity messages by reflection. They check cubemap pixels, material
 * properties, the static link map and the manager's projection helpers.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ReflectionTests : SceneTest
{
    /// <summary>
    /// A zero Vector3 widened to Vector4 (w = 0). The tests expect this box corner once parallax is
    /// off for the link.
    /// </summary>
    static readonly Vector4 kNoBox = Vector3.zero;

    /// <summary>
    /// Faces are square, so a 64-texel target must give 4096 pixels per face. Every pixel must
    /// equal a fresh Camera's background colour, which the tests take as proof that the face was
    /// rendered.
    /// </summary>
    static void AssertCaptured(Cubemap target)
    {
        Color render = new Camera().backgroundColor;
        foreach (CubemapFace face in Enum.GetValues<CubemapFace>())
        {
            Assert.Equal(target.width * target.width, target.GetPixels(face).Length);
            Assert.All(target.GetPixels(face), pixel => Assert.Equal(render, pixel));
        }
    }

    [Fact]
    public void RenderCapturesEveryFace()
    {
        ReflectionNode node = MakeNode(Vector3.zero, Vector3.one);
        Mesh mesh = new Mesh();
        node.GetComponent<MeshFilter>().sharedMesh = mesh;

        // Render must succeed, keep the node's MeshFilter mesh, and leave the node's object as the
        // only one in the scene list.
        Assert.True(node.Render());
        AssertCaptured(node.m_Target);
        Assert.Same(mesh, node.GetComponent<MeshFilter>().sharedMesh);
        Assert.Single(GameObject.sceneObjects);

        // Rendering must also succeed with mip generation turned off.
        node.m_Settings.m_MipAlgorithm = ReflectionSettings.eMipType.NONE;
        Assert.True(node.Render());

        // Standard error is swapped for a StringWriter so the failure messages from the next two
        // renders can be counted.
        TextWriter standardError = Console.Error;
        StringWriter error = new StringWriter();
        Console.SetError(error);
        // Asking for a custom target without setting one fails; so do a custom target with null
        // settings. Each failure logs the message once.
        node.m_UseCustomTarget = true;
        Assert.False(node.Render());
        node.m_CustomTarget = node.m_Target;
        node.m_Settings = null;
        Assert.False(node.Render());
        Console.SetError(standardError);
        // Split yields one more piece than there are matches, hence the minus one; two matches
        // expected.
        Assert.Equal(2, error.ToString().Split("Settings and a target must be specified").Length - 1);
    }

    [Fact]
    public void RenderCapturesFaceByFace()
    {
        // The SYTATIA generation path must fill the faces just as the default path does.
        ReflectionSettings settings = new ReflectionSettings { m_GenerationAlgorithm = ReflectionSettings.eGenerationType.SYTATIA };
        ReflectionNode node = MakeNode(Vector3.zero, Vector3.one, settings);

        Assert.True(node.Render());
        AssertCaptured(node.m_Target);
    }

    [Fact]
    public void StartLinksTheRenderersInsideTheBox()
    {
        // Node at (1,2,3) with a size-4 box has extents 2, so its box runs from (-1,0,1) to
        // (3,4,5), as asserted below.
        ReflectionNode node = MakeNode(new Vector3(1, 2, 3), new Vector3(4, 4, 4));
        // Gives the node's own object a renderer inside its box; the last assertion shows that
        // renderer is not linked to its own node.
        node.gameObject.AddComponent<Renderer>().bounds = new Bounds(node.transform.position, Vector3.one);
        Renderer inside = MakeRenderer(new Vector3(2, 2, 3));
        // Preset to 1 so the zero read after Start shows that linking resets the alternate mix.
        inside.materials[0].SetFloat("_CubemapAlternateMix", 1);
        Renderer outside = MakeRenderer(new Vector3(10, 2, 3));

        Send(node, "Start");

        Material linked = inside.materials[0];
        Assert.Same(node.m_Target, linked.GetTexture("_Cubemap"));
        Assert.Equal((Vector4)new Vector3(1, 2, 3), linked.GetVector("_CubemapPosition"));
        Assert.Equal((Vector4)new Vector3(-1, 0, 1), linked.GetVector("_CubemapBoxMin"));
        Assert.Equal((Vector4)new Vector3(3, 4, 5), linked.GetVector("_CubemapBoxMax"));
        // The node is unrotated, so both orientation and its inverse are the identity quaternion
        // (0,0,0,1).
        Assert.Equal(new Vector4(0, 0, 0, 1), linked.GetVector("_CubemapOrientation"));
        Assert.Equal(new Vector4(0, 0, 0, 1), linked.GetVector("_CubemapInverseOrientation"));
        Assert.Equal(6, linked.GetFloat("_CubemapMipCount"));
        Assert.Equal(0, linked.GetFloat("_CubemapAlternateMix"));
        Assert.Null(outside.materials[0].GetTexture("_Cubemap"));
        Assert.False(ReflectionManager.mStaticLinkMap.ContainsKey(node.renderer));
    }

    [Fact]
    public void TheCloserNodeOwnsASharedRendererAndATieKeepsTheFirst()
    {
        // All three boxes contain the renderer at the origin; the nodes sit at distances 3, 1 and
        // 1.
        Renderer shared = MakeRenderer(Vector3.zero);
        ReflectionNode far = MakeNode(new Vector3(3, 0, 0), new Vector3(10, 10, 10));
        ReflectionNode near = MakeNode(new Vector3(1, 0, 0), new Vector3(10, 10, 10));
        ReflectionNode tie = MakeNode(new Vector3(-1, 0, 0), new Vector3(10, 10, 10));

        // Order matters: near takes the renderer from far, far relinking cannot win it back, and
        // tie at the same distance as near does not replace it.
        far.LinkToStaticGeometry();
        near.LinkToStaticGeometry();
        far.LinkToStaticGeometry();
        tie.LinkToStaticGeometry();

        Assert.Same(near, ReflectionManager.mStaticLinkMap[shared]);
        Assert.Equal((Vector4)near.transform.position, shared.materials[0].GetVector("_CubemapPosition"));
    }

    [Fact]
    public void LinkingKeepsExistingCubemapsAndWritesNoBoxWithoutCuboidParallax()
    {
        // Settings that keep cubemaps already on materials and use no cuboid parallax.
        ReflectionSettings settings = new ReflectionSettings { m_OverrideExistingCubemaps = false, m_ParallaxType = ReflectionSettings.eParallaxType.NONE };
        ReflectionNode node = MakeNode(Vector3.zero, new Vector3(4, 4, 4), settings);
        Renderer owned = MakeRenderer(Vector3.zero);
        Cubemap existing = new Cubemap(8, TextureFormat.RGB24, false);
        owned.materials[0].SetTexture("_Cubemap", existing);
        Renderer fresh = MakeRenderer(new Vector3(1, 0, 0));
        // Preset to a non-zero corner so the test can see linking overwrite it with kNoBox.
        fresh.materials[0].SetVector("_CubemapBoxMax", Vector3.one);
        // A zero-size box at the fresh renderer's own position; the map still pointing to node
        // afterwards shows an empty box claims nothing, though its centre is closer.
        ReflectionNode empty = MakeNode(new Vector3(1, 0, 0), Vector3.zero);

        node.LinkToStaticGeometry();
        empty.LinkToStaticGeometry();

        Assert.Same(existing, owned.materials[0].GetTexture("_Cubemap"));
        Assert.Same(node.m_Target, fresh.materials[0].GetTexture("_Cubemap"));
        Assert.Equal(kNoBox, fresh.materials[0].GetVector("_CubemapBoxMax"));
        Assert.Same(node, ReflectionManager.mStaticLinkMap[fresh]);
    }

    [Fact]
    public void LinkToDynamicObjectWritesEveryChildAndTheAlternateSlot()
    {
        ReflectionNode node = MakeNode(Vector3.zero, new Vector3(4, 4, 4));
        // The body lies outside the node's box, so dynamic linking does not require containment;
        // the parented child must be written too.
        Renderer body = MakeRenderer(new Vector3(10, 0, 0));
        Renderer child = MakeRenderer(new Vector3(10, 1, 0));
        child.transform.parent = body.transform;

        // The alternate link writes the alternate texture, mix and box to the child.
        node.LinkToDynamicObjectAlternate(body.gameObject, 0.25f, true);
        Assert.Same(node.m_Target, child.materials[0].GetTexture("_CubemapAlternate"));
        Assert.Equal(0.25f, child.materials[0].GetFloat("_CubemapAlternateMix"));
        Assert.Equal((Vector4)node.GetMaxBounds(), child.materials[0].GetVector("_CubemapAlternateBoxMax"));

        // The main link then writes every renderer in the hierarchy and resets the alternate mix
        // to 0.
        node.LinkToDynamicObject(body.gameObject, true);
        foreach (Renderer renderer in new Renderer[] { body, child })
        {
            Assert.Same(node.m_Target, renderer.materials[0].GetTexture("_Cubemap"));
            Assert.Equal((Vector4)node.GetMinBounds(), renderer.materials[0].GetVector("_CubemapBoxMin"));
            Assert.Equal(0, renderer.materials[0].GetFloat("_CubemapAlternateMix"));
        }
    }

    [Fact]
    public void ContainsPointTurnsTheBoxWithTheNode()
    {
        // Box extents are (1,1,3): z offset 2.5 is inside, x offset 2 is outside.
        ReflectionNode node = MakeNode(new Vector3(10, 0, 0), new Vector3(2, 2, 6));
        Assert.True(node.ContainsPoint(new Vector3(10, 0, 2.5f)));
        Assert.False(node.ContainsPoint(new Vector3(12, 0, 0)));

        // After a 90-degree yaw the long axis lies along world x. Offset 2.5 along x is now
        // inside, and 2.5 along z is outside.
        node.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        Assert.True(node.ContainsPoint(new Vector3(12.5f, 0, 0)));
        Assert.False(node.ContainsPoint(new Vector3(10, 0, 2.5f)));
    }

    [Fact]
    public void UpdateRendersADynamicNodeEachFrameAndSwitchesAStaticNodeOff()
    {
        // A dynamic node; the floor at the origin lies inside its box.
        ReflectionNode dynamicNode = MakeNode(Vector3.zero, new Vector3(4, 4, 4));
        dynamicNode.m_Dynamic = true;
        Renderer floor = MakeRenderer(Vector3.zero);
        Cubemap baked = dynamicNode.m_Target;

        // Update replaces the baked mipmapped target with a new 64-wide single-mip cubemap and
        // links it to the floor.
        Send(dynamicNode, "Update");
        Cubemap target = dynamicNode.m_Target;
        Assert.NotSame(baked, target);
        Assert.Equal(64, target.width);
        Assert.Equal(1, target.mipmapCount);
        Assert.Same(target, floor.materials[0].GetTexture("_Cubemap"));
        // Disturbs one face by passing null pixels. AssertCaptured passing afterwards shows the
        // second Update re-rendered into the same target rather than making another.
        target.SetPixels(null, CubemapFace.PositiveX, 0);
        Send(dynamicNode, "Update");
        Assert.Same(target, dynamicNode.m_Target);
        AssertCaptured(target);

        ReflectionNode staticNode = MakeNode(new Vector3(20, 0, 0), new Vector3(4, 4, 4));
        Renderer wall = MakeRenderer(new Vector3(20, 0, 0));
        // While not playing, Start and Update keep a static node enabled and link nothing to the
        // wall.
        Application.isPlaying = false;
        Send(staticNode, "Start");
        Send(staticNode, "Update");
        Assert.True(staticNode.enabled);
        Assert.Null(wall.materials[0].GetTexture("_Cubemap"));
        // Once playing, a single Update switches the static node off.
        Application.isPlaying = true;
        Send(staticNode, "Update");
        Assert.False(staticNode.enabled);
    }

    [Fact]
    public void ParallaxOverridesRelinkWhatIsLinked()
    {
        ReflectionNode node = MakeNode(Vector3.zero, new Vector3(4, 4, 4));
        Renderer[] linked = LinkFloorAndBall(node);
        Material floor = linked[0].materials[0], ball = linked[1].materials[0];
        Vector4 box = node.GetMaxBounds();

        // Static override off clears only the floor's box; the dynamically linked ball keeps its
        // box until the dynamic override is off too.
        ReflectionManager.OverrideStaticReflectionParallaxEnabled(false);
        Assert.Equal(kNoBox, floor.GetVector("_CubemapBoxMax"));
        Assert.Equal(box, ball.GetVector("_CubemapBoxMax"));
        ReflectionManager.OverrideDynamicReflectionParallaxEnabled(false);
        Assert.Equal(kNoBox, ball.GetVector("_CubemapBoxMax"));

        // Turning both back on rewrites the box on every renderer already linked.
        ReflectionManager.OverrideStaticReflectionParallaxEnabled(true);
        ReflectionManager.OverrideDynamicReflectionParallaxEnabled(true);
        Assert.Equal(box, floor.GetVector("_CubemapBoxMax"));
        Assert.Equal(box, ball.GetVector("_CubemapBoxMax"));
    }

    [Fact]
    public void EachFaceViewMatrixLooksAlongItsFace()
    {
        // Expected view direction for each face, in the order +X, -X, +Y, -Y, +Z, -Z.
        Vector3[] axes = { Vector3.right, -Vector3.right, Vector3.up, -Vector3.up, Vector3.forward, -Vector3.forward };
        for (int face = 0; face < 6; ++face)
        {
            // kCubemapOrthoBases holds three vectors per face; the range slices out face number
            // face.
            Vector3[] bases = ReflectionManager.kCubemapOrthoBases[(face * 3)..(face * 3 + 3)];
            // The TRS with zero translation and identity rotation is the identity matrix, so the
            // view is the basis matrix alone.
            Matrix4x4 view = ReflectionManager.SetOrthoNormalBasisInverse(-bases[0], bases[1], bases[2])
                * Matrix4x4.TRS(-Vector3.zero, Quaternion.identity, Vector3.one);
            // The face's axis must map to -Z in view space.
            Assert.Equal(new Vector4(0, 0, -1, 0), view * axes[face]);
            Vector3 up = bases[1], back = bases[2];
            // The first basis must equal the cross product of the other two, written out
            // component-wise.
            Assert.Equal(bases[0], new Vector3(up.y * back.z - up.z * back.y, up.z * back.x - up.x * back.z, up.x * back.y - up.y * back.x));
            // Pairwise dot products must form the identity, so the three bases are orthonormal.
            for (int i = 0; i < 3; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    float dot = bases[i].x * bases[j].x + bases[i].y * bases[j].y + bases[i].z * bases[j].z;
                    Assert.Equal(i == j ? 1 : 0, dot);
                }
            }
        }
    }

    [Fact]
    public void SytatiaSmoothingWidensTheFieldOfViewByHalfATexel()
    {
        Assert.Equal(90, ReflectionManager.GetCameraFov(ReflectionSettings.eSmoothingType.UNITY_SMOOTH_EDGES, 512));
        // 90.112 matches 2·atan(1 + 1/512) in degrees: half a texel added on each side of a 512
        // face.
        Assert.Equal(90.112, ReflectionManager.GetCameraFov(ReflectionSettings.eSmoothingType.SYTATIA, 512), 3);
    }
}
