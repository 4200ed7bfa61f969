/*
 * Chunk geometry and meshing. Blocks are indexed x fastest, then y, then z. Faces go in World's
 * order: 0 Back, 1 Front, 2 Top, 3 Bottom, 4 Left, 5 Right. The mesh of a chunk has a fixed layout:
 * block i owns vertices 24i to 24i+23 (four a face, face j from 24i+4j) and indices 36i to 36i+35
 * (six a face, face j from 36i+6j); a hidden face has its six indices 0.
 */
using Unity.Collections;
using UnityEngine;

public static class ChunkInfo
{
    public static int size;
    public static int ChunkSize
    {
        get { return size * size * size; }
    }

    public static Vector3[] directions =
    {
        new Vector3(0, 0, -1), new Vector3(0, 0, 1), new Vector3(0, 1, 0),
        new Vector3(0, -1, 0), new Vector3(-1, 0, 0), new Vector3(1, 0, 0)
    };

    /// <summary>
    /// The four VoxelPhysics.cubeBounds corners on each face, clockwise as seen from outside.
    /// </summary>
    public static int[,] quads =
    {
        { 0, 3, 2, 1 }, { 5, 6, 7, 4 }, { 3, 7, 6, 2 },
        { 4, 0, 1, 5 }, { 4, 7, 3, 0 }, { 1, 2, 6, 5 }
    };

    // The unit cube's corners in cubeBounds numbering, the triangles of a quad and its uv corners.
    static readonly Vector3[] corners =
    {
        new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0),
        new Vector3(0, 0, 1), new Vector3(1, 0, 1), new Vector3(1, 1, 1), new Vector3(0, 1, 1)
    };
    static readonly int[] quadTris = { 0, 1, 2, 0, 2, 3 };
    static readonly Vector2[] tileCorners = { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };

    public static int indexByLocalPos(Vector3 pos)
    {
        return Mathf.FloorToInt(pos.x) + Mathf.FloorToInt(pos.y) * size + Mathf.FloorToInt(pos.z) * size * size;
    }

    public static Vector3 localPosByIndex(int index)
    {
        return new Vector3(index % size, index / size % size, index / (size * size));
    }

    public static Vector3 chunkPosByGlobalPos(Vector3 pos)
    {
        return new Vector3(Mathf.Floor(pos.x / size) * size, Mathf.Floor(pos.y / size) * size, Mathf.Floor(pos.z / size) * size);
    }

    public static void MeshBlockData(int index, NativeArray<int> blockIDs, ref NativeArray<Vector3> norms, ref NativeArray<Vector3> verts, ref NativeArray<Vector2> uvs, ref NativeArray<int> tris, Vector3 chunkPos)
    {
        Vector3 pos = localPosByIndex(index);
        Block block = World.current.blocks[blockIDs[index]];
        for (int j = 0; j < 6; j++)
        {
            int v = index * 24 + j * 4;
            bool show = blockIDs[index] != 0 && FaceShows(pos + directions[j], blockIDs, chunkPos);
            for (int k = 0; k < 6; k++)
            {
                tris[index * 36 + j * 6 + k] = show ? v + quadTris[k] : 0;
            }
            if (!show)
            {
                continue;
            }
            // Tile t of the 16 x 16 atlas: column t % 16, row t / 16 counted from the top.
            int tile = block.faces[j];
            for (int k = 0; k < 4; k++)
            {
                verts[v + k] = pos + corners[quads[j, k]];
                norms[v + k] = directions[j];
                uvs[v + k] = new Vector2((tile % 16 + tileCorners[k].x) / 16f, (15 - tile / 16 + tileCorners[k].y) / 16f);
            }
        }
    }

    // Whether a face shows towards the block at local position next: it does beside air or a
    // transparent block, and beside a chunk that is not rendered.
    static bool FaceShows(Vector3 next, NativeArray<int> blockIDs, Vector3 chunkPos)
    {
        int id;
        if (next.x >= 0 && next.y >= 0 && next.z >= 0 && next.x < size && next.y < size && next.z < size)
        {
            id = blockIDs[indexByLocalPos(next)];
        }
        else if (World.current.GetChunk(chunkPos + next, out Chunk chunk) && chunk.rendered)
        {
            id = chunk.blockIDs[indexByLocalPos(chunkPos + next - chunkPosByGlobalPos(chunkPos + next))];
        }
        else
        {
            return true;
        }
        return id == 0 || World.current.blocks[id].transparent;
    }

    public static void MeshData(NativeArray<int> blocks, ref NativeArray<Vector3> norms, ref NativeArray<Vector3> verts, ref NativeArray<Vector2> uvs, ref NativeArray<int> tris, Vector3 chunkPos)
    {
        for (int i = 0; i < blocks.Length; i++)
        {
            MeshBlockData(i, blocks, ref norms, ref verts, ref uvs, ref tris, chunkPos);
        }
    }

    public static bool MeshRenderable(NativeArray<int> blocks)
    {
        for (int i = 0; i < blocks.Length; i++)
        {
            if (blocks[i] != 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Arrays of the full layout holding the mesh's data where it has any, so a chunk that had
    /// nothing to draw can still be written into.
    /// </summary>
    public static void GetMeshData(Mesh mesh, out NativeArray<Vector3> norms, out NativeArray<Vector3> verts, out NativeArray<Vector2> uvs, out NativeArray<int> tris)
    {
        norms = FullLayout(mesh.normals, 24);
        verts = FullLayout(mesh.vertices, 24);
        uvs = FullLayout(mesh.uv, 24);
        tris = FullLayout(mesh.triangles, 36);
    }

    static NativeArray<T> FullLayout<T>(T[] data, int perBlock) where T : struct
    {
        NativeArray<T> array = new NativeArray<T>(perBlock * ChunkSize, Allocator.Temp);
        for (int i = 0; i < data.Length && i < array.Length; i++)
        {
            array[i] = data[i];
        }
        return array;
    }
}
