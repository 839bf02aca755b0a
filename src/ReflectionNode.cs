/*
 * Captures the scene around this object into a cubemap and passes that cubemap to renderer
 * materials as shader properties, along with the node's position, orientation and box bounds, so
 * shaders can sample reflections. A static node links once in Start to every renderer whose bounds
 * overlap its link box, and an overlapped renderer goes to whichever node sits closer. A dynamic
 * node re-renders every frame in Update; on its first render it swaps in a runtime cubemap and
 * relinks. Render drives a capture: it places the capture camera, renders six faces by the chosen
 * algorithm, then builds mips and smooths edges. A ReflectionSettings asset must be assigned
 * before Start or any linking call.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReflectionNode : MonoBehaviour 
{
    /// <summary>
    /// Used when m_UseCustomTarget is false; a dynamic node overwrites it with its runtime cubemap
    /// on the first render.
    /// </summary>
    public Cubemap m_Target;
    /// <summary>
    /// Makes GetCubemapTexture return m_CustomTarget instead of m_Target, and makes Render insist
    /// on a non-null target.
    /// </summary>
    public bool m_UseCustomTarget;
    public Cubemap m_CustomTarget;
    /// <summary>
    /// When true, the node re-renders every frame while playing and is linked at Start whatever the
    /// linking type. GetMipCount reports 0 for it.
    /// </summary>
    public bool m_Dynamic;
    public Camera m_CustomCamera;
    /// <summary>
    /// Link box in the node's local frame, with its centre offset from the node position; a
    /// zero-size box makes LinkToStaticGeometry link nothing. Its min and max, after scale,
    /// rotation and translation, are the parallax box sent to shaders.
    /// </summary>
    public Bounds m_LinkBounds = new Bounds(new Vector3(), new Vector3());
    public ReflectionSettings m_Settings;

    /// <summary>
    /// Created by the first dynamic Render at the source cubemap's width and format, without mips.
    /// Once it is non-null, that setup never runs again.
    /// </summary>
    private Cubemap m_DynamicTarget;

    /// <summary>
    /// Returns the custom target whenever m_UseCustomTarget is set, even if it is null; otherwise
    /// returns m_Target.
    /// </summary>
    public Cubemap GetCubemapTexture()
    {
        return m_UseCustomTarget ? m_CustomTarget : m_Target;
    }

    /// <summary>
    /// Only the NONE mip type counts as having no mips; GetMipCount depends on this.
    /// </summary>
    public bool HasMipMap()
    {
        return m_Settings.m_MipAlgorithm != ReflectionSettings.eMipType.NONE;
    }

	public void Start() 
    {
        // With ExecuteInEditMode, Start also runs in the editor, but linking happens only in play
        // mode.
        if(Application.isPlaying)
        {
            // Dynamic nodes always link here, before their runtime cubemap exists, so their
            // materials are skipped for now; Render relinks once that cubemap is created.
            if(m_Settings.m_LinkingType == ReflectionSettings.eLinkingType.RUNTIME_LINK_BOUNDS
                || m_Dynamic)
            {
                LinkToStaticGeometry();
            }
        }
    }

    /// <summary>
    /// A static node disables itself on its first played frame, so its Update stops running; a
    /// dynamic node calls Render every frame and ignores the result.
    /// </summary>
    public void Update()
    {
        if(Application.isPlaying)
        {
            if(m_Dynamic)
            {
                Render();    
            }
            else
            {
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// Writes this node's cubemap, mip count, position, orientation and box into the
    /// _CubemapAlternate* properties of every material on the object, and stores mix in
    /// _CubemapAlternateMix. The primary _Cubemap properties are left untouched, and nothing is
    /// recorded in ReflectionManager's dynamic link map.
    /// </summary>
    public void LinkToDynamicObjectAlternate(GameObject dynamic_object, float mix, bool enable_reflection_parallax)
    {
        // Disable parallax correction for cylinder or sphere reflections
        enable_reflection_parallax = enable_reflection_parallax && m_Settings.m_ParallaxType == ReflectionSettings.eParallaxType.CUBOID;

        // Covers renderers on the object itself and on its active children.
        Renderer[] renderers = dynamic_object.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in renderers)
        {            
            // Renderer.materials returns per-renderer material instances, so these settings reach
            // only this object, not other users of a shared material.
            Material[] materials = render.materials;
            for(int i = 0; i < materials.Length; ++i)
            {
                materials[i].SetTexture("_CubemapAlternate", GetCubemapTexture());
                materials[i].SetFloat("_CubemapAlternateMipCount", GetMipCount());

                materials[i].SetFloat("_CubemapAlternateMix", mix);

                materials[i].SetVector("_CubemapAlternatePosition", this.transform.position);

                materials[i].SetVector("_CubemapAlternateOrientation", GetOrientation());
                materials[i].SetVector("_CubemapAlternateInverseOrientation", GetInverseOrientation());

                if (enable_reflection_parallax)
                {
                    // World-space corners of the link box, from GetMinBounds and GetMaxBounds.
                    materials[i].SetVector("_CubemapAlternateBoxMin", GetMinBounds());
                    materials[i].SetVector("_CubemapAlternateBoxMax", GetMaxBounds());
                }
                else
                {
                    // no parallax correction - set these to null
                    materials[i].SetVector("_CubemapAlternateBoxMin", Vector3.zero);
                    materials[i].SetVector("_CubemapAlternateBoxMax", Vector3.zero);
                }
            }
            
        }
    }
        
    /// <summary>
    /// Makes this node the primary reflection source for every material on the object and its
    /// active children. It records the object in ReflectionManager's dynamic link map, replacing
    /// any earlier node for that object, and resets _CubemapAlternateMix to 0.
    /// </summary>
    public void LinkToDynamicObject(GameObject dynamic_object, bool enable_reflection_parallax)
    {
        // Disable parallax correction for cylinder or sphere reflections
        enable_reflection_parallax = enable_reflection_parallax && m_Settings.m_ParallaxType == ReflectionSettings.eParallaxType.CUBOID;
        // Recorded before any material is touched, so the entry is made even when the object has
        // no renderers.
        ReflectionManager.mDynamicLinkMap[dynamic_object] = this;

        Renderer[] renderers = dynamic_object.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in renderers)
        {
            Material[] materials = render.materials;
            for (int i = 0; i < materials.Length; ++i)
            {
                materials[i].SetTexture("_Cubemap", GetCubemapTexture());

                materials[i].SetVector("_CubemapPosition", this.transform.position);
                materials[i].SetFloat("_CubemapMipCount", GetMipCount());

                materials[i].SetFloat("_CubemapAlternateMix", 0.0f);

                materials[i].SetVector("_CubemapOrientation", GetOrientation());
                materials[i].SetVector("_CubemapInverseOrientation", GetInverseOrientation());

                if(enable_reflection_parallax)
                {
                    materials[i].SetVector("_CubemapBoxMin", GetMinBounds());
                    materials[i].SetVector("_CubemapBoxMax", GetMaxBounds());
                }
                else
                {
                    // no parallax correction - set these to null
                    materials[i].SetVector("_CubemapBoxMin", Vector3.zero);
                    materials[i].SetVector("_CubemapBoxMax", Vector3.zero);
                }
            }
        }
    }

    /// <summary>
    /// Gives the link box size after rotation and scale, made positive on each axis so it can size
    /// an axis-aligned Bounds. Example: size (2,1,1) turned 90° about y becomes about (1,1,-2); the
    /// absolute values are (1,1,2), and scale (1,1,3) then gives (1,1,6). Scale is applied on world
    /// axes after rotating.
    /// </summary>
    Vector3 TransformedLinkSize()
    {
        Vector3 size = transform.rotation * (m_LinkBounds.max - m_LinkBounds.min);
        size.x = Mathf.Abs(size.x);
        size.y = Mathf.Abs(size.y);
        size.z = Mathf.Abs(size.z);

        size.Scale(transform.localScale);
        return size;
    }

    /// <summary>
    /// Tests an axis-aligned box whose centre is the link centre plus the node position (the centre
    /// is neither rotated nor scaled), sized by TransformedLinkSize.
    /// </summary>
    public bool ContainsPoint(Vector3 position)
    {        
        Bounds bound = new Bounds(m_LinkBounds.center + transform.position, TransformedLinkSize());
        return bound.Contains(position);
    }

    /// <summary>
    /// Sends this node's cubemap to every renderer whose world bounds overlap the link box, except
    /// the node's own renderer. A renderer already linked to another node is taken over only if
    /// this node is strictly closer: with nodes 3 and 5 units away, the nearer one ends up with it
    /// whichever links first. A material is skipped when the cubemap is null, or when it already
    /// holds a _Cubemap and overriding is off.
    /// </summary>
    public void LinkToStaticGeometry(bool enable_reflection_parallax = true)
    {
        enable_reflection_parallax = enable_reflection_parallax && m_Settings.m_ParallaxType == ReflectionSettings.eParallaxType.CUBOID;

        // The squared magnitude is zero only when every size component is zero, as with the
        // default bounds.
        if (m_LinkBounds.size.sqrMagnitude > 0)
        {
            // Scans every active renderer in the scene, so the cost grows with the scene's
            // renderer count.
            Renderer[] renderers = (Renderer[])FindObjectsOfType(typeof(Renderer));
            Bounds local = new Bounds(m_LinkBounds.center + transform.position, TransformedLinkSize());
            foreach (Renderer render in renderers)
            {
                // renderer here is the node's own Renderer component, which is excluded from
                // linking.
                if (local.Intersects(render.bounds) && render != renderer)
                {
                    ReflectionNode node = null;
                    if (ReflectionManager.mStaticLinkMap.TryGetValue(render, out node)
                        && node != this)
                    {
                        float dis0 = (render.transform.position - this.transform.position).sqrMagnitude;
                        float dis1 = (render.transform.position - node.transform.position).sqrMagnitude;
                        if (dis0 >= dis1)
                        {
                            continue;
                        }
                    }

                    // The map entry is claimed before the per-material checks, so the renderer
                    // counts as this node's even when none of its materials get written.
                    ReflectionManager.mStaticLinkMap[render] = this;

                    Material[] materials = render.materials;
                    for (int i = 0; i < materials.Length; ++i)
                    {
                        Cubemap cubemap = GetCubemapTexture();
                        if (cubemap == null)
                        {
                            continue;
                        }
                        // With overriding off, any existing _Cubemap is kept, including one
                        // written by an earlier link.
                        if (!m_Settings.m_OverrideExistingCubemaps
                            && (materials[i].GetTexture("_Cubemap") != null))
                        {
                            continue;
                        }

                        materials[i].SetTexture("_Cubemap", cubemap);
                        materials[i].SetVector("_CubemapPosition", this.transform.position);

                        if (enable_reflection_parallax)
                        {
                            materials[i].SetVector("_CubemapBoxMin", GetMinBounds());
                            materials[i].SetVector("_CubemapBoxMax", GetMaxBounds());
                        }
                        else
                        {
                            // no parallax correction - set these to null
                            materials[i].SetVector("_CubemapBoxMin", Vector3.zero);
                            materials[i].SetVector("_CubemapBoxMax", Vector3.zero);
                        }
                        materials[i].SetVector("_CubemapOrientation", GetOrientation());
                        materials[i].SetVector("_CubemapInverseOrientation", GetInverseOrientation());

                        materials[i].SetFloat("_CubemapMipCount", GetMipCount());
                        materials[i].SetFloat("_CubemapAlternateMix", 0.0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Packs the node's world rotation quaternion as (x, y, z, w) for a shader vector;
    /// GetInverseOrientation does the same for its inverse.
    /// </summary>
    public Vector4 GetOrientation()
    {
        return new Vector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
    }
    public Vector4 GetInverseOrientation()
    {
        Quaternion inverse = Quaternion.Inverse(transform.rotation);
        return new Vector4(inverse.x, inverse.y, inverse.z, inverse.w);
    }
    /// <summary>
    /// Maps the local box minimum to world space by scaling, then rotating, then adding the node
    /// position. Example: min (-1,0,0), scale (2,1,1), no rotation and position (10,0,0) give
    /// (8,0,0). Under rotation the result is one transformed corner, not necessarily the smallest
    /// value on each axis.
    /// </summary>
    public Vector3 GetMinBounds()
    {
        Vector3 pos = m_LinkBounds.min;
        pos.Scale(transform.localScale);
        return transform.rotation  * pos + transform.position;
    }
    /// <summary>
    /// Applies the same transform as GetMinBounds to the maximum corner.
    /// </summary>
    public Vector3 GetMaxBounds() 
    {
        Vector3 pos = m_LinkBounds.max;
        pos.Scale(transform.localScale);

        return transform.rotation *  pos + transform.position;
    }
    /// <summary>
    /// Returns floor(log2(width)): a 512-wide cubemap gives 9, the index of its 1-pixel level, and
    /// a 300-wide one gives 8. Returns 0 when mips are off, when the node is dynamic (its runtime
    /// cubemap has no mips), or when there is no cubemap.
    /// </summary>
    public float GetMipCount() 
    {
        if(!HasMipMap() || m_Dynamic || GetCubemapTexture() == null)
        {
            return 0.0f;
        }

        return Mathf.Floor(Mathf.Log(GetCubemapTexture().width, 2));    
    }

    /// <summary>
    /// BOX_FILTER rebuilds mips only after SYTATIA generation, and NONE has nothing to generate:
    /// both return true. Render treats any false result as a failure.
    /// </summary>
    public static bool GenerateMips(ReflectionSettings.eMipType algorithm, Cubemap target, Camera camera, ReflectionSettings.eGenerationType generation_type)
    {
        switch (algorithm)
        {
            case ReflectionSettings.eMipType.BOX_FILTER:
                if(generation_type == ReflectionSettings.eGenerationType.SYTATIA)
                {
                    // Apply(true) rebuilds the mip chain from level 0 and uploads it. The SYTATIA
                    // path writes level 0 through SetPixels, which only reaches the GPU copy
                    // through Apply.
                    target.Apply(true);
                }
                return true;
            case ReflectionSettings.eMipType.NONE:
                return true;

            default:
                Debug.LogError("Invalid generation algorithm selected");
                break;
        }
        return false;
    }

    /// <summary>
    /// Fills all six faces of the target as seen from the camera's position. Both Unity types go
    /// through Camera.RenderToCubemap and return its result; SYTATIA renders face by face in
    /// RenderSytaTiaCubemap.
    /// </summary>
    public static bool RenderCubemap(ReflectionSettings.eGenerationType algorithm, Cubemap target, Camera camera)
    {
        switch (algorithm)
        {
            case ReflectionSettings.eGenerationType.UNITY_DEFAULT:
            case ReflectionSettings.eGenerationType.UNITY_OVERSAMPLE:
                return camera.RenderToCubemap(target, 0x3f);
            case ReflectionSettings.eGenerationType.SYTATIA:
                return RenderSytaTiaCubemap(target, camera);
            default:
                Debug.LogError("Invalid generation algorithm selected");
                break;
        }
        return false;
    }

    /// <summary>
    /// Calls Cubemap.SmoothEdges only for UNITY_SMOOTH_EDGES; NONE and SYTATIA change nothing.
    /// Every type returns true.
    /// </summary>
    public static bool SmoothEdges(ReflectionSettings.eSmoothingType algorithm, Cubemap target)
    {
        switch (algorithm)
        {
            case ReflectionSettings.eSmoothingType.UNITY_SMOOTH_EDGES:
                target.SmoothEdges();
                return true;
        }

        return true;
    }

    /// <summary>
    /// Fills mip levels 1 and up: for each level and each face, it draws an inside-out sphere with
    /// the hidden mirror-blur material sampling the cubemap itself, then reads the result back into
    /// that level.
    /// </summary>
    private static bool RenderSytaTiaMips(Cubemap destination_cubemap, Camera camera)
    {
        // Uploads level 0 first so the material sampling destination_cubemap sees the rendered
        // faces.
        destination_cubemap.Apply(false);

        Mesh sphere = Resources.Load("InsideOutSphere", typeof(Mesh)) as Mesh;
        if(sphere == null) 
        {
            Debug.LogError("Missing InsideOutSphere");
        }

        Shader mirror_blur = Shader.Find("Hidden/MirrorBlurCubemap");
        Texture2D randomVectors = Resources.Load("RandomVectors.png", typeof(Texture2D)) as Texture2D;

        Material drawSphereMat = new Material(mirror_blur);
        drawSphereMat.SetTexture("_Cubemap", destination_cubemap);
        drawSphereMat.SetTexture("_RandomVectors", randomVectors);
        drawSphereMat.SetFloat("_SpecPower", 1.0f);
        drawSphereMat.hideFlags = HideFlags.DontSave;

        // Only geometry between 0.01 and 1.1 units from the camera survives these planes; the
        // changed values stay on the camera.
        camera.nearClipPlane = 0.01f;
        camera.farClipPlane = 1.1f;

        // Runs while width >> level is positive, so a 512 cubemap gets levels 1 to 9, from 256
        // pixels down to 1.
        for (int level = 1; destination_cubemap.width >> level > 0; ++level)
        {            
            for (int side = 0; side < 6; ++side)
            {

                BeginCubeFaceRender(destination_cubemap, (CubemapFace) side, level, camera, false);
                // The sphere is queued for this camera only and drawn into the face target by the
                // following camera.Render.
                Graphics.DrawMesh(sphere, camera.transform.position, Quaternion.identity, drawSphereMat, 0, camera, 0);
                camera.Render();
                EndCubeFaceRender(destination_cubemap, (CubemapFace)side, level, camera, false);
            }

        }

        destination_cubemap.Apply(false);

        return true;
    }

    /// <summary>
    /// Renders the six level-0 faces one at a time into temporary render textures and copies each
    /// into the cubemap with SetPixels. It then uploads once with Apply(false), leaving the mip
    /// chain to GenerateMips.
    /// </summary>
    private static bool RenderSytaTiaCubemap(Cubemap destination_cubemap, Camera camera)
    {          
        // Indices 0 to 5 are cast to CubemapFace, whose six faces are numbered from 0.
        for (int side = 0; side < 6; ++side)
        {
            BeginCubeFaceRender(destination_cubemap, (CubemapFace)side, 0, camera);
            camera.Render();
            EndCubeFaceRender(destination_cubemap, (CubemapFace)side, 0, camera);
        }

        destination_cubemap.Apply(false);

        return true;
    }

    /// <summary>
    /// Points the camera at a temporary square render texture sized width &gt;&gt; mip_level (512
    /// at level 2 gives 128) with a 16-bit depth buffer, and makes that texture active. It then
    /// sets a view matrix looking down the given face from the camera position. Each call must be
    /// matched by EndCubeFaceRender, which releases the texture and restores the camera.
    /// </summary>
    private static void BeginCubeFaceRender(Cubemap target, CubemapFace face, int mip_level, Camera camera, bool anti_alias = true)
    {
        int resolution = target.width >> mip_level;
        camera.targetTexture = RenderTexture.GetTemporary(resolution, resolution, 16);

        RenderTexture.active = camera.targetTexture;

        // Each face takes three consecutive vectors from kCubemapOrthoBases, with the first one
        // negated; the translation moves the camera position to the origin before that basis
        // applies.
        Matrix4x4 cubemapToWorldBasis = ReflectionManager.SetOrthoNormalBasisInverse(-ReflectionManager.kCubemapOrthoBases[(int)face * 3], ReflectionManager.kCubemapOrthoBases[(int)face * 3 + 1], ReflectionManager.kCubemapOrthoBases[(int)face * 3 + 2]);
        Matrix4x4 cubeMapCameraTranslation = Matrix4x4.TRS(-camera.transform.position, Quaternion.identity, Vector3.one);

        camera.worldToCameraMatrix = cubemapToWorldBasis * cubeMapCameraTranslation;
    }

    /// <summary>
    /// Reads the rendered face from the active render texture into a temporary Texture2D and copies
    /// its pixels into the target's face and mip level. It then frees both textures and resets the
    /// camera's target and view matrix. The pixels reach the GPU copy of the target only when the
    /// caller later calls Apply.
    /// </summary>
    private static void EndCubeFaceRender(Cubemap target, CubemapFace face, int mip_level, Camera camera, bool anti_alias = true)
    {
        int resolution = target.width >> mip_level;

        Texture2D face_texture = new Texture2D(resolution, resolution);

        RenderTexture.active = camera.targetTexture;
        face_texture.ReadPixels(new Rect(0, 0, resolution, resolution), 0, 0, false);
        face_texture.Apply();
        
        target.SetPixels(face_texture.GetPixels(), face, mip_level);
        
        // Object.Destroy is deferred until after the current frame's update, so face textures from
        // one capture all exist until then.
        Destroy(face_texture);

        RenderTexture.ReleaseTemporary(camera.targetTexture);
        camera.targetTexture = null;

        camera.ResetWorldToCameraMatrix();
    }

    /// <summary>
    /// Captures the scene into this node's cubemap and returns false if the target or settings are
    /// missing, or if any stage fails. The stages run in a fixed order: first-time dynamic setup,
    /// camera placement, six-face render with the node's mesh hidden, mip generation, then edge
    /// smoothing. Each stage works on what the previous one wrote.
    /// </summary>
    public bool Render()
    {
        Cubemap cubemap = GetCubemapTexture();

        // The target is checked for null only when a custom target is used or settings are
        // missing.
        if (m_UseCustomTarget || m_Settings == null)
        {
            if (cubemap == null || m_Settings == null)
            {
                Debug.LogError("Settings and a target must be specified");
                return false;
            }
        }

        // On the first dynamic render, both target fields are pointed at a fresh cubemap so
        // GetCubemapTexture returns it either way. Static geometry is then relinked so renderers
        // pick up the new texture.
        if (m_Dynamic && m_DynamicTarget == null)
        {
            m_DynamicTarget = new Cubemap(cubemap.width, cubemap.format, false);

            m_Target = m_DynamicTarget;
            m_CustomTarget = m_DynamicTarget;
            cubemap = m_DynamicTarget;

            LinkToStaticGeometry();
        }


        // This camera object is destroyed before each return below, so it must not be kept between
        // calls.
        GameObject render_camera = ReflectionManager.GetCubemapCamera();
        // Is this a hack?
        // - yes, GetComponent('x') appears to return null if the object doesn't have attached skybox so we use bool operator to confirm null reference
        //   https://issuetracker.unity3d.com/issues/reflection-manager-throws-nullreferenceexception-errors-when-using-unity-5
        if(m_Settings.m_Background != null)
        {
            // A background material switches the camera to skybox clearing and installs the
            // material on a Skybox component, adding one if needed. Without a background, the
            // camera keeps its existing clear settings.
            render_camera.camera.clearFlags = CameraClearFlags.Skybox;
            if(!render_camera.GetComponent<Skybox>())
            {
                render_camera.AddComponent<Skybox>();
            }
            render_camera.GetComponent<Skybox>().material = m_Settings.m_Background;
        }

        // The camera sits at the node position, or at the centre of the node's renderer bounds
        // when there is a renderer. Its identity rotation keeps each face view aligned to world
        // axes.
        render_camera.transform.position = this.transform.position;
        if (renderer)
        {
            render_camera.transform.position = renderer.bounds.center;
        }
        
        render_camera.transform.rotation = Quaternion.identity;

        // The field of view comes from the smoothing type and m_Size, not the cubemap's actual
        // width; an aspect of 1 keeps the faces square.
        render_camera.camera.fieldOfView = ReflectionManager.GetCameraFov(m_Settings.m_SmoothingAlgorithm, m_Settings.m_Size);
        render_camera.camera.aspect = 1;

        render_camera.camera.cullingMask = m_Settings.m_LayerMask;
        render_camera.camera.renderingPath = m_Settings.m_RenderingPath;

        // Hides the node's own mesh during the render so it stays out of its own reflection, and
        // restores it before the result is checked, so it is back even on failure. This requires a
        // MeshFilter on the same object.
        MeshFilter filter = GetComponent<MeshFilter>();
        Mesh mesh = filter.sharedMesh;
        filter.sharedMesh = null;
        
        bool success = RenderCubemap(m_Settings.m_GenerationAlgorithm, cubemap, render_camera.camera);

        filter.sharedMesh = mesh;
        if (!success)
        {
            Debug.Log("Failed to RenderToCubemap");
            DestroyImmediate(render_camera);
            return false;
        }

        // Mips are built from the freshly rendered level 0, and edge smoothing runs last on the
        // finished chain.
        success = GenerateMips(m_Settings.m_MipAlgorithm, cubemap, render_camera.camera, m_Settings.m_GenerationAlgorithm);
        if (!success)
        {
            Debug.Log("Failed to GenerateMips");
            DestroyImmediate(render_camera);
            return false;
        }

        success = SmoothEdges(m_Settings.m_SmoothingAlgorithm, cubemap);
        if (!success)
        {
            Debug.Log("Failed to SmoothEdges");
            DestroyImmediate(render_camera);
            return false;
        }

        // Cleanup
        DestroyImmediate(render_camera);
        return true;
    }
}
