// A stand-in for the Unity engine: plain rendering. Cameras fill their targets with their
// background colour; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox
    }

    public enum CubemapFace
    {
        PositiveX,
        NegativeX,
        PositiveY,
        NegativeY,
        PositiveZ,
        NegativeZ
    }

    public enum RenderingPath
    {
        DeferredLighting
    }

    public enum TextureFormat
    {
        RGB24
    }

    public enum ScaleMode
    {
        ScaleToFit
    }

    public class Renderer : Component
    {
        Material[] m_Materials;

        public Bounds bounds;
        public Material[] sharedMaterials = new Material[0];

        /// <summary>
        /// The first read gives this renderer its own copies of the shared materials; later reads
        /// return those same copies.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (m_Materials == null)
                {
                    m_Materials = Array.ConvertAll(sharedMaterials, shared => new Material(shared));
                }
                return m_Materials;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
        }

        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { return m_Textures.GetValueOrDefault(name); }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.GetValueOrDefault(name); }
        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
        public Vector4 GetVector(string name) { return m_Vectors.GetValueOrDefault(name); }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Always null in this stub; Unity returns the named shader when it exists.
            return null;
        }
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Always null in this stub; Unity loads the asset at that path.
            return null;
        }
    }

    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex)
        {
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        /// <summary>
        /// Copies the rectangle of RenderTexture.active to (destX, destY).
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture active = RenderTexture.active;
            for (int y = 0; y < (int)source.height; ++y)
            {
                Array.Copy(active.m_Pixels, ((int)source.y + y) * active.width + (int)source.x, m_Pixels, (destY + y) * width + destX, (int)source.width);
            }
        }

        public void Apply()
        {
        }

        public Color[] GetPixels()
        {
            return m_Pixels;
        }
    }

    public class Cubemap : Texture
    {
        readonly Dictionary<(CubemapFace, int), Color[]> m_Faces = new Dictionary<(CubemapFace, int), Color[]>();

        public Cubemap(int width, TextureFormat format, bool mipmap)
        {
            this.width = width;
            height = width;
            this.format = format;
            mipmapCount = mipmap ? (int)Math.Log2(width) + 1 : 1;
        }

        public TextureFormat format { get; }
        public int mipmapCount { get; }

        public void SetPixels(Color[] colors, CubemapFace face, int miplevel)
        {
            m_Faces[(face, miplevel)] = colors;
        }

        /// <summary>
        /// Mip 0 of the face, or null where nothing has been written yet.
        /// </summary>
        public Color[] GetPixels(CubemapFace face)
        {
            return m_Faces.GetValueOrDefault((face, 0));
        }

        /// <summary>
        /// Empty in this stub, so no lower mips are ever made; Unity's Apply uploads the pixels
        /// and, with updateMipmaps, rebuilds them.
        /// </summary>
        public void Apply(bool updateMipmaps)
        {
        }

        public void SmoothEdges()
        {
        }
    }

    public class RenderTexture : Texture
    {
        internal readonly Color[] m_Pixels;

        RenderTexture(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        public static RenderTexture active;

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView;
        public float aspect;
        public float nearClipPlane;
        public float farClipPlane;
        public CameraClearFlags clearFlags;
        public Color backgroundColor = new Color(0, 0, 0, 1);
        public int cullingMask;
        public RenderingPath renderingPath;
        public RenderTexture targetTexture;
        public Matrix4x4 worldToCameraMatrix;

        public void ResetWorldToCameraMatrix()
        {
            // Sets an all-zero matrix; in Unity this call makes the camera follow its Transform
            // again.
            worldToCameraMatrix = new Matrix4x4();
        }

        public void Render()
        {
            // Only the background colour is written; clear flags, culling mask and scene are
            // ignored, where Unity draws the scene.
            Array.Fill(targetTexture.m_Pixels, backgroundColor);
        }

        public bool RenderToCubemap(Cubemap cubemap, int faceMask)
        {
            for (int face = 0; face < 6; ++face)
            {
                if ((faceMask & (1 << face)) != 0)
                {
                    Color[] pixels = new Color[cubemap.width * cubemap.width];
                    Array.Fill(pixels, backgroundColor);
                    // Each chosen face gets only the background colour at mip 0, and the call
                    // always reports success, where Unity renders the scene into each chosen face.
                    cubemap.SetPixels(pixels, (CubemapFace)face, 0);
                }
            }
            return true;
        }
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }
}
