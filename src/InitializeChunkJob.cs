/*
 * Builds one chunk's block IDs and mesh buffers off the main thread. It either loads saved block
 * names or samples noise terrain. Terrain blocks that fall outside the chunk are written here,
 * handed to an existing chunk's bag, or cause a pooled chunk to be registered and queued. The
 * struct owns its persistent arrays until Complete copies the block IDs into the chunk and frees
 * them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;


public struct InitializeChunkJob : IJob
{
    public Vector3 P;
    
    /// <summary>
    /// Single-element array so Execute can hand back whether the chunk has anything to draw; a
    /// plain bool field set inside a scheduled job would not reach the caller's copy of the struct.
    /// </summary>
    public NativeArray<bool> renderable;

    public NativeArray<int> blocks;

    public NativeArray<Vector3> norms;
    public NativeArray<Vector3> verts;
    public NativeArray<Vector2> uvs;
    public NativeArray<int> tris;

    public InitializeChunkJob(Vector3 position)
    {
        P = position;

        renderable = new NativeArray<bool>(1, Allocator.Persistent);
        renderable[0] = false;
        blocks = new NativeArray<int>(ChunkInfo.ChunkSize, Allocator.Persistent);

        // Mesh buffers are sized as a fixed multiple of the block count, 24 vertex slots and 36
        // index slots per block, and are never resized.
        norms = new NativeArray<Vector3>(24 * ChunkInfo.ChunkSize, Allocator.Persistent);
        verts = new NativeArray<Vector3>(24 * ChunkInfo.ChunkSize, Allocator.Persistent);
        tris = new NativeArray<int>(36 * ChunkInfo.ChunkSize, Allocator.Persistent);
        uvs = new NativeArray<Vector2>(24 * ChunkInfo.ChunkSize, Allocator.Persistent);
    }

    public void Execute()
    {
        if(World.current.saveLoad && World.current.chunkPositionsSaved.Contains(P))
        {
            ChunkData chunkData = new ChunkData();
            // fromjsonoverwrite is faster than fromjson
            JsonUtility.FromJsonOverwrite(World.current.FE.Read(World.savesPath + "Chunks/", Vector3Int.FloorToInt(P).ToString()), chunkData);
            
            // Runs ChunkSize times, so the saved blockNames must hold at least one name per block
            // and every name must be known to blockIDByName.
            for (int i = 0; i < ChunkInfo.ChunkSize; i++)
            {
                blocks[i] = World.current.blockIDByName[chunkData.blockNames[i]];
            }

            // Each saved entry rebuilds its data interface and places it at the global position of
            // its stored block index.
            for (int i = 0; i < chunkData.TIDs.Count; i++)
            {
                chunkData.TIDs[i].CreateInterface();

                chunkData.TIDs[i].dataInterface.Create(P + ChunkInfo.localPosByIndex(chunkData.TIDs[i].index));
            }
        }
        else
        {
            var noiseGen = new FastNoiseLite(World.current.seed);
            List<IDPosition> blocksToChangeOutsideOfChunk = new List<IDPosition>();
            int i = 0;
            // x changes fastest, then y, then z, so with a size of 16 the block at (1, 2, 0) lands
            // at index 2 * 16 + 1 = 33.
            for (int z = 0; z < ChunkInfo.size; z++)
            {
                for (int y = 0; y < ChunkInfo.size; y++)
                {
                    for (int x = 0; x < ChunkInfo.size; x++)
                    {
                        // BlockGen may append blocks whose positions lie outside this chunk to the
                        // shared list, which is handled after the whole chunk is filled.
                        blocks[i++] = BlockGen.BlockID(new Vector3(x, y, z) + P, noiseGen, ref blocksToChangeOutsideOfChunk);
                    }
                }
            }

            Vector3 tempPosition;
            Chunk tempChunk;
            IDPosition tempIDPosition;
            List<Vector3> chunksToReRender = new List<Vector3>();
            for (int j = 0; j < blocksToChangeOutsideOfChunk.Count; j++)
            {
                tempIDPosition = blocksToChangeOutsideOfChunk[j];
                tempPosition = ChunkInfo.chunkPosByGlobalPos(tempIDPosition.position);
                // Entries that land back in this chunk overwrite the generated block directly.
                if (tempPosition == P)
                {
                    blocks[ChunkInfo.indexByLocalPos(tempIDPosition.position - P)] = tempIDPosition.ID;
                    continue;
                }
                else if (World.current.chunkByPos.TryGetValue(tempPosition, out tempChunk)) // if chunk already exist
                {
                    tempChunk.blocksWhileRendering.Add(tempIDPosition); // add the block to the list for the chunks block list. has to be added this way to be thread safe
                    if (tempChunk.blockSettupDone) // if the chunk has already run through its block array once
                    {
                        // A chunk whose blocks are already settled will not read its bag again, so
                        // it is collected for a re-render instead.
                        chunksToReRender.Add(tempPosition);
                    }
                    continue;
                }
                else if (!World.current.chunkByPos.ContainsKey(tempPosition))
                {
                    // If the pool is empty, or another job registers the position first so TryAdd
                    // fails, this block is not recorded anywhere; the taken chunk goes back to the pool.
                    if (World.current.chunkPool.TryTake(out tempChunk))
                    {
                        if (World.current.chunkByPos.TryAdd(tempPosition, tempChunk))
                        {
                            tempChunk.blocksWhileRendering.Add(tempIDPosition); // add the block to the list for the chunks block list. has to be added this way to be thread safe
                            // The block waits in the new chunk's bag until that chunk's own job
                            // reaches the drain step below.
                            World.current.chunksNeeded.Enqueue(tempPosition); // build the chunk too
                        }
                        else
                        {
                            World.current.chunkPool.Add(tempChunk);
                        }
                    }
                }
            }
            // The flag is set before draining, so a job that adds to this bag afterwards also
            // queues this chunk for a re-render instead of relying on the drain.
            World.current.chunkByPos[P].blockSettupDone = true;
            // Count is read once, so only entries present now are drained. Each one is written
            // only into a cell still holding ID 0, so a spilled block aimed at a cell already
            // filled by terrain is dropped.
            for (int j = World.current.chunkByPos[P].blocksWhileRendering.Count; j > 0; j--)
            {
                if (World.current.chunkByPos[P].blocksWhileRendering.TryTake(out tempIDPosition))
                {
                    if (blocks[ChunkInfo.indexByLocalPos(tempIDPosition.position - P)] == 0)
                    {
                        blocks[ChunkInfo.indexByLocalPos(tempIDPosition.position - P)] = tempIDPosition.ID;
                    }
                }
            }

            foreach (Vector3 chunkPos in chunksToReRender)
            {
                // Positions already waiting are skipped so one pass does not queue a chunk twice.
                if (!World.current.chunksToReRender.Contains(chunkPos))
                    World.current.chunksToReRender.Enqueue(chunkPos);
            }
        }

        // Both paths end here: mesh buffers and the renderable flag come from the final blocks
        // array.
        ChunkInfo.MeshData(blocks, ref norms, ref verts, ref uvs, ref tris, P);
        renderable[0] = ChunkInfo.MeshRenderable(blocks);
    }
    public void GenerateMesh(Chunk chunk)
    {
        // Chunks with nothing to draw skip Render but still go through Complete, so their blocks
        // are kept and the arrays freed.
        if (renderable[0])
        {
            chunk.Render(norms, verts, uvs, tris);
        }
        Complete(chunk);
    }
    public void Complete(Chunk chunk)
    {                
        // The IDs are copied into a new array owned by the chunk because Dispose frees the job's
        // copy; the job must not be used after this call. The chunk's old array is freed first.
        if (chunk.blockIDs.IsCreated) chunk.blockIDs.Dispose();
        chunk.blockIDs = new NativeArray<int>(blocks, Allocator.Persistent);
        chunk.rendered = true;      
        Dispose();
    }
    public void Dispose()
    {
        renderable.Dispose();
        blocks.Dispose();

        norms.Dispose();
        verts.Dispose();
        uvs.Dispose();
        tris.Dispose();        
    }
}
public struct ChunkJobInfo
{
    public JobHandle handle;
    /// <summary>
    /// NativeArray copies share native memory, so this stored job reads the results written by the
    /// scheduled copy once handle has completed.
    /// </summary>
    public InitializeChunkJob job;
    public ChunkJobInfo(JobHandle handle, InitializeChunkJob job)
    {
        this.handle = handle;
        this.job = job;
    }
}
