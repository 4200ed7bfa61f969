// Stand-in for the engine's rendering, animation and audio types: they keep what is set; nothing is drawn or heard.
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum IndexFormat { UInt16, UInt32 }
}

namespace UnityEngine
{
    public enum MeshTopology { Triangles, Quads, Lines, LineStrip, Points }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];
        public IndexFormat indexFormat = IndexFormat.UInt16;

        // Getters and setters copy, as the engine's mesh arrays do.
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
        public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }

        public void SetVertices(NativeArray<Vector3> v) => verts = v.ToArray();
        public void SetNormals(NativeArray<Vector3> n) => norms = n.ToArray();
        /// <summary>
        /// The channel is ignored and every call overwrites the one UV set, unlike Unity, which
        /// writes the given channel.
        /// </summary>
        public void SetUVs(int channel, NativeArray<Vector2> u) => uvs = u.ToArray();
        public void SetIndices(NativeArray<int> indices, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0)
        {
            tris = indices.ToArray();
            if (baseVertex != 0) for (int i = 0; i < tris.Length; i++) tris[i] += baseVertex;
        }
        public void Clear()
        {
            verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; tris = new int[0];
        }
        /// <summary>
        /// Does nothing here, unlike Unity, which recomputes the bounds from the vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = new Material[0];
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public Material material
        {
            // Gives the same object as sharedMaterial, unlike Unity, whose Renderer.material gives
            // a copy of the material for this renderer.
            get => materials.Length > 0 ? materials[0] : null;
            set { if (materials.Length > 0) materials[0] = value; else materials = new[] { value }; }
        }
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { name = ""; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static float ambientIntensity = 1f;
        public static bool fog;
        public static Color ambientSkyColor = new Color(0.5f, 0.6f, 0.7f);
    }

    public class Sprite : Object
    {
        public Sprite(string name = "") { this.name = name; }
        public static Sprite Create(string name) => new Sprite(name);
    }

    public class Animator : Behaviour
    {
        public List<string> triggers = new List<string>();
        public void SetTrigger(string trigger) => triggers.Add(trigger);
    }

    public class AudioClip : Object
    {
        public float length;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    // A clip "plays" until its length has passed in game time.
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        bool playing;
        float startTime;
        public bool isPlaying => playing && clip != null && Time.time - startTime < clip.length;
        public void Play() { playing = true; startTime = Time.time; }
        public void Pause() { playing = false; }
    }
}
