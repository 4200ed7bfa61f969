/*
 * Decides each world position's block ID and keeps chunk meshes in step with block edits. BlockGen
 * samples the named noise layers, turns the "Height" noise into a surface height through the
 * world's height steps, picks a biome from the regions and lets that biome return the ID. Chunk
 * stores IDs in a persistent NativeArray and edits its mesh in place: every block owns 36
 * consecutive triangle indices (6 faces of 6). Placing or breaking a block rebuilds that slot and
 * the slots of its six neighbours, also across chunk borders. ChunkData and TypeIndexData turn
 * chunk contents into serializable form: block names plus per-block typed data.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using UnityEngine;

public static class BlockGen
{
    /// <summary>
    /// BiomeToUse walks this array from the end, so a lower index takes precedence.
    /// </summary>
    public static Voxel_World_Gen.IRegion[] regions;
    public static IBiome[] biomes;
    public static Dictionary<string, IBiome> biomeByName = new Dictionary<string, IBiome>();
    public static ConcurrentDictionary<string, IStructure> structureByName = new ConcurrentDictionary<string, IStructure>(); 
    public static ConcurrentDictionary<string, World.NoiseInfo> noiseInfoByName = new ConcurrentDictionary<string, World.NoiseInfo>();
    /// <summary>
    /// Keyed by (x, z); holds the 2D noise values of a column so positions near the surface compute
    /// them once per column.
    /// </summary>
    public static ConcurrentDictionary<Vector2, Dictionary<string, float>> noiseByNameByYPos = new ConcurrentDictionary<Vector2, Dictionary<string, float>>();

    /// <summary>
    /// GetNoise uses this generator, unscaled, for the "Height" layer instead of the one passed in.
    /// </summary>
    public static FastNoiseLite heightNoiseGen;
    public static World W;

    /// <summary>
    /// Above the surface height minus World.minDepthForAboveBiomes, 2D layers come from the
    /// per-column cache and only 3D layers are sampled at P. With a surface of 40 and a depth of
    /// 10, y 31 and up uses the cache. Deeper positions sample every layer directly.
    /// </summary>
    public static Dictionary<string, float> CreateNoiseByName(Vector3 P, FastNoiseLite noiseGen)
    {
        Dictionary<string, float> noiseByName;
        if ((int)P.y > HeigthByNoise(GetNoise(new Vector3(P.x, 0, P.z), noiseGen, "Height")) - World.minDepthForAboveBiomes)
        {
            Vector2 P2XZ = new Vector2(P.x, P.z);
            if (noiseByNameByYPos.TryGetValue(P2XZ, out noiseByName) == false)
            {
                noiseByName = new Dictionary<string, float>();
                for (int layer = 0; layer < W.noises.Length; layer++)
                {
                    if (W.noises[layer].TwoD == true)
                    {
                        noiseByName.Add(W.noises[layer].name, GetNoise(new Vector3(P2XZ.x, 0, P2XZ.y), noiseGen, W.noises[layer].name));
                    }
                }
                // Both the stored entry and the returned dictionary are fresh copies, so the 3D
                // values added below never enter the cache. If another thread added the column
                // first, TryAdd fails and the local values are used.
                noiseByNameByYPos.TryAdd(P2XZ, noiseByName.ToDictionary(entry => entry.Key, entry => entry.Value));
            }
            noiseByName = noiseByName.ToDictionary(entry => entry.Key, entry => entry.Value);
            for (int layer = 0; layer < W.noises.Length; layer++)
            {
                if (W.noises[layer].TwoD == false)
                {
                    noiseByName.Add(W.noises[layer].name, GetNoise(new Vector3(P.x, P.y, P.z), noiseGen, W.noises[layer].name));
                }
            }
        }
        else
        {
            noiseByName = new Dictionary<string, float>();
            for (int layer = 0; layer < W.noises.Length; layer++)
            {
                noiseByName.Add(W.noises[layer].name, GetNoise(P, noiseGen, W.noises[layer].name));
            }
        }
        return noiseByName;
    }

    /// <summary>
    /// Requires a "Height" entry in noiseInfoByName. structures is passed on so the chosen biome
    /// can append structure placements.
    /// </summary>
    public static int BlockID(Vector3 P, FastNoiseLite noiseGen, ref List<IDPosition> structures)
    {
        Dictionary<string, float> noiseByName = CreateNoiseByName(P, noiseGen);
        int height = HeigthByNoise(noiseByName["Height"]);
        return BiomeToUse(P, noiseGen, noiseByName, height).GetBlockID(P, noiseGen, noiseByName, height, ref structures);
    }

    /// <summary>
    /// Each non-null result overwrites the previous one while iterating downward, so the
    /// lowest-index region that returns a biome wins. The result is null when no region matches.
    /// </summary>
    public static IBiome BiomeToUse(Vector3 pos, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
    {
        IBiome biomeToUse = default;

        for (int i = regions.Length - 1; i >= 0; i--)
        {
            IBiome biome = regions[i].GetBiome(pos, noiseByName, height);
            if (biome != null)
            {
                biomeToUse = biome;
            }
        }
        return biomeToUse;
    }

    /// <summary>
    /// The loop keeps the last step whose maxNoise exceeds the noise. With steps (1,80), (0.3,40),
    /// (-0.2,20) and noise 0.1, step 1 is chosen. Height is lerped between step 2 and step 1:
    /// InverseLerp(-0.2,0.3,0.1)=0.6, giving 32. When the last step is chosen, height runs from 0
    /// at noise -0.85 up to its maxHeight: noise -0.5 gives 0.538*20, truncated to 10. Noise at or
    /// above every maxNoise also lands on the last step, and the clamped InverseLerp gives its full
    /// maxHeight.
    /// </summary>
    public static int HeigthByNoise(float noise)
    {
        int heightStep = W.heightSteps.Length - 1;
        for (int i = 0; i < W.heightSteps.Length; i++)
        {
            if (W.heightSteps[i].maxNoise > noise)
            {
                heightStep = i;
            }
        }
        if (heightStep < W.heightSteps.Length - 1)
        {
            World.HeightStep secondHS = W.heightSteps[heightStep + 1];
            World.HeightStep firstHS = W.heightSteps[heightStep];
            return (int)Mathf.Lerp(secondHS.maxHeight, firstHS.maxHeight, Mathf.InverseLerp(secondHS.maxNoise, firstHS.maxNoise, noise));
        }
        return (int)Mathf.Lerp(0, W.heightSteps[heightStep].maxHeight, Mathf.InverseLerp(-0.85f, W.heightSteps[heightStep].maxNoise, noise));
    }

    /// <summary>
    /// An unknown name throws KeyNotFoundException. 2D layers sample x and z only, so the y of P
    /// has no effect on them.
    /// </summary>
    public static float GetNoise(Vector3 P, FastNoiseLite noiseGen, string name)
    {
        float scale = noiseInfoByName[name].scale;
        if (noiseInfoByName[name].TwoD == true)
        {
            if (name == "Height")
            {
                return heightNoiseGen.GetNoise(P.x, P.z);
            }
            return noiseGen.GetNoise(P.x * scale, P.z * scale);
        }
        return noiseGen.GetNoise(P.x * scale, P.y * scale, P.z * scale);
    }
}

public class Chunk
{
    /// <summary>
    /// Persistent allocation of ChunkInfo.ChunkSize IDs. ID 0 is treated as empty: BreakBlock
    /// writes it and ReRender only fills slots holding it.
    /// </summary>
    public NativeArray<int> blockIDs;
    /// <summary>
    /// Block placements queued for this chunk; ReRender merges them into blockIDs.
    /// </summary>
    public ConcurrentBag<IDPosition> blocksWhileRendering;
    public List<TypeIndexData> TIDs = new List<TypeIndexData>();
    public Transform transform;
    public bool blockSettupDone;
    public bool rendered;

    /// <summary>
    /// Reallocates zeroed IDs after disposing the old array, and empties the mesh.
    /// blocksWhileRendering must already exist.
    /// </summary>
    public void Reset()
    {
        rendered = false;
        blockIDs.Dispose();
        blockIDs = new NativeArray<int>(ChunkInfo.ChunkSize, Allocator.Persistent, NativeArrayOptions.ClearMemory);
        TIDs.Clear();
        blocksWhileRendering.Clear();
        transform.GetComponent<MeshFilter>().mesh.Clear();
    }

    /// <summary>
    /// Replaces all mesh buffers with the given arrays. Submesh 0 uses triangle topology with base
    /// vertex 0.
    /// </summary>
    public void Render(NativeArray<Vector3> norms, NativeArray<Vector3> verts, NativeArray<Vector2> uvs, NativeArray<int> tris)
    {
        Mesh m = transform.GetComponent<MeshFilter>().mesh;
        m.SetVertices(verts);
        m.SetIndices(tris, MeshTopology.Triangles, 0, true, 0);
        m.SetUVs(0, uvs);
        m.SetNormals(norms);
        m.RecalculateBounds();
    }

    /// <summary>
    /// Takes as many queued placements as the chunk registered at this position holds. Each one is
    /// written only where the current ID is 0, so existing blocks win. Only the blocks actually
    /// written are re-meshed into the current mesh data.
    /// </summary>
    public void ReRender()
    {
        Vector3 position = transform.position;
        var countA = World.current.chunkByPos[position].blocksWhileRendering.Count;
        List<int> ints = new List<int>();

        for (var i = countA; i > 0; i--)
        {
            if(blocksWhileRendering.TryTake(out IDPosition idp))
            {
                if(blockIDs[ChunkInfo.indexByLocalPos(idp.position - position)] == 0)
                {
                    blockIDs[ChunkInfo.indexByLocalPos(idp.position - position)] = idp.ID;
                    ints.Add(ChunkInfo.indexByLocalPos(idp.position - position));
                }
            }
        }
        ChunkInfo.GetMeshData(transform.GetComponent<MeshFilter>().mesh, out NativeArray<Vector3> norms, out NativeArray<Vector3> verts, out NativeArray<Vector2> uvs, out NativeArray<int> tris);
        foreach (int index in ints)
        {
            ChunkInfo.MeshBlockData(index, blockIDs, ref norms, ref verts, ref uvs, ref tris, position);
        }

        Render(norms, verts, uvs, tris);
    }

    /// <summary>
    /// Writes the new ID and rebuilds its 36-index slot. Each neighbour in this chunk, or in
    /// another chunk that is already rendered, is then cleared and rebuilt so its faces follow the
    /// new block. Neighbours in unrendered chunks are left untouched.
    /// </summary>
    public void PlaceBlock(int index, int set)
    {
        Mesh m = transform.GetComponent<MeshFilter>().mesh;
        blockIDs[index] = set;
        ChunkInfo.GetMeshData(m, out NativeArray<Vector3> norms, out NativeArray<Vector3> verts, out NativeArray<Vector2> uvs, out NativeArray<int> tris);
        ChunkInfo.MeshBlockData(index, blockIDs, ref norms, ref verts, ref uvs, ref tris, transform.position);

        int indexFaceToRemove = index;

        foreach (Vector3 direction in ChunkInfo.directions)
        {
            Vector3 globalVoxel = ChunkInfo.localPosByIndex(index) + direction + transform.position;
            if (World.current.GetChunk(globalVoxel, out Chunk chunk))
            {
                indexFaceToRemove = ChunkInfo.indexByLocalPos(globalVoxel - chunk.transform.position);
                if (chunk != this)
                {
                    if (chunk.rendered == true)
                    {
                        ChunkInfo.GetMeshData(chunk.transform.GetComponent<MeshFilter>().mesh, out NativeArray<Vector3> norms1, out NativeArray<Vector3> verts1, out NativeArray<Vector2> uvs1, out NativeArray<int> tris1);
                        for (int j = 0; j < 6; j++)
                        {
                            for (int k = 0; k < 6; k++)
                            {
                                // Block i's face j starts at i*36 + j*6. For block 10, face 2
                                // occupies indices 372 to 377. Setting them all to 0 leaves
                                // zero-area triangles that draw nothing.
                                tris1[k + j * 6 + indexFaceToRemove * 36] = 0;
                            }
                        }
                        ChunkInfo.MeshBlockData(indexFaceToRemove, chunk.blockIDs, ref norms1, ref verts1, ref uvs1, ref tris1, chunk.transform.position);
                        chunk.Render(norms1, verts1, uvs1, tris1);
                    }
                }
                else
                {
                    for (int j = 0; j < 6; j++)
                    {
                        for (int k = 0; k < 6; k++)
                        {
                            tris[k + j * 6 + indexFaceToRemove * 36] = 0;
                        }
                    }
                    ChunkInfo.MeshBlockData(indexFaceToRemove, blockIDs, ref norms, ref verts, ref uvs, ref tris, transform.position);

                }
            }
        }
        Render(norms, verts, uvs, tris);
    }

    /// <summary>
    /// Copies the mesh arrays into temporary buffers, zeroes the broken block's 36 indices so its
    /// faces vanish, and rebuilds each neighbour's slot so newly exposed faces appear. Unlike
    /// PlaceBlock, neighbours in other chunks are rebuilt even when not rendered. Any per-block
    /// data at this index is told it was destroyed, then removed.
    /// </summary>
    public void BreakBlock(int index)
    {
        Mesh m = transform.GetComponent<MeshFilter>().mesh;
        blockIDs[index] = 0;
        NativeArray<Vector3> norms = new NativeArray<Vector3>(m.normals, Allocator.Temp);
        NativeArray<Vector3> verts = new NativeArray<Vector3>(m.vertices, Allocator.Temp);
        NativeArray<Vector2> uvs = new NativeArray<Vector2>(m.uv, Allocator.Temp);
        NativeArray<int> tris = new NativeArray<int>(m.triangles, Allocator.Temp);

        for (int j = 0; j < 6; j++)
        {
            for (int k = 0; k < 6; k++)
            {
                tris[k + j * 6 + index * 36] = 0;
            }
        }

        int indexFaceToRemove = index;

        foreach (Vector3 direction in ChunkInfo.directions)
        {
            Vector3 globalVoxel = ChunkInfo.localPosByIndex(index) + direction + transform.position;
            if (World.current.GetChunk(globalVoxel, out Chunk chunk))
            {
                indexFaceToRemove = ChunkInfo.indexByLocalPos(globalVoxel - chunk.transform.position);
                if (chunk != this)
                {
                    Mesh m1 = chunk.transform.GetComponent<MeshFilter>().mesh;
                    NativeArray<Vector3> norms1 = new NativeArray<Vector3>(m1.normals, Allocator.Temp);
                    NativeArray<Vector3> verts1 = new NativeArray<Vector3>(m1.vertices, Allocator.Temp);
                    NativeArray<Vector2> uvs1 = new NativeArray<Vector2>(m1.uv, Allocator.Temp);
                    NativeArray<int> tris1 = new NativeArray<int>(m1.triangles, Allocator.Temp);
                    ChunkInfo.MeshBlockData(indexFaceToRemove, chunk.blockIDs, ref norms1, ref verts1, ref uvs1, ref tris1, chunk.transform.position);
                    chunk.Render(norms1, verts1, uvs1, tris1);
                }
                else
                {
                    ChunkInfo.MeshBlockData(indexFaceToRemove, blockIDs, ref norms, ref verts, ref uvs, ref tris, transform.position);
                }
            }
        }
        Render(norms, verts, uvs, tris);

        TypeIndexData temptid = TIDByIndex(index);
        if(temptid != null)
        {
            temptid.dataInterface.Destroyed(transform.position + ChunkInfo.localPosByIndex(index), ref temptid);
            TIDs.Remove(temptid);
        }
    }

    /// <summary>
    /// Linear search; returns the first entry with this index, or null.
    /// </summary>
    public TypeIndexData TIDByIndex(int index)
    {
        foreach (TypeIndexData tid in TIDs)
        {
            if (tid.index == index)
            {
                return tid;
            }
        }
        return null;
    }
}

/// <summary>
/// Serializable chunk snapshot: block names taken from World.current.blocks by ID, in blockIDs
/// order, plus the per-block data entries.
/// </summary>
[System.Serializable]
public class ChunkData
{
    public string[] blockNames;
    public List<TypeIndexData> TIDs;

    public ChunkData() { }

    public ChunkData(Chunk chunk, Vector3 chunkPos)
    {
        blockNames = new string[ChunkInfo.ChunkSize];
        TIDs = new List<TypeIndexData>();

        for (int i = 0; i < blockNames.Length; i++)
        {
            blockNames[i] = World.current.blocks[chunk.blockIDs[i]].name;
        }

        for (int i = 0; i < chunk.TIDs.Count; i++)
        {
            TypeIndexData itemp = chunk.TIDs[i];
            // Destroyed receives the block's global position and the entry by ref before the entry
            // is kept. The same objects stay in chunk.TIDs.
            itemp.dataInterface.Destroyed(chunkPos + ChunkInfo.localPosByIndex(itemp.index), ref itemp);
            TIDs.Add(itemp);
        }
    }
}

/// <summary>
/// Wraps the array in a class because JsonUtility cannot serialize a top-level array.
/// </summary>
[System.Serializable]
public class ChunkPositons
{
    public Vector3Int[] positions;
}

/// <summary>
/// JsonUtility does not serialize interface-typed fields, so after loading, dataInterface is
/// rebuilt by CreateInterface from type and data.
/// </summary>
[System.Serializable]
public class TypeIndexData
{
    public string type;
    public int index;
    public string data;
    public ITypeIndexData dataInterface;

    public TypeIndexData(string type, int index, string data, ITypeIndexData dataInterface)
    {
        this.type = type;
        this.index = index;
        this.data = data;
        this.dataInterface = dataInterface;
    }

    public void CreateInterface()
    {
        // Resolves the class by name inside Voxel_World_Gen and needs a parameterless constructor.
        // An unknown name makes Type.GetType return null, which CreateInstance rejects. The stored
        // JSON then overwrites the new instance's fields.
        dataInterface = Activator.CreateInstance(Type.GetType("Voxel_World_Gen." + type)) as ITypeIndexData;
        JsonUtility.FromJsonOverwrite(data, dataInterface);
    }
}
