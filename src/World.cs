/*
 * Runs a chunked voxel world as a Unity component. Start loads saved positions and player data,
 * registers blocks, structures, biomes, regions and noise, picks a spawn height and fills a chunk
 * pool. Each frame, ChunkJobUpdate schedules ChunkUpdaterJob when the camera enters a new chunk.
 * That job moves pool chunks into chunkByPos and queues their positions in chunksNeeded, and
 * queues out-of-range positions in chunksToPool. ChunkJobQuer turns chunksNeeded into
 * InitializeChunkJob entries, ChunkRenderer meshes the finished ones, and ChunkPooler saves and
 * recycles chunks; the collections are concurrent because the updater job reads them from a worker
 * thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Rendering;

public class World : MonoBehaviour
{
    public int chunkSize;
    public int renderDistanceXZ;
    public int renderDistanceUp;
    public int renderDistanceDown;
    public int chunksRenderPerFrame;
    public int chunksToPoolPerFrame;
    public int seed;
    [Header("0 Back, 1 Front, 2 Top, 3 Bottom, 4 Left, 5 Right ")]
    public List<Block> blocks;

    /// <summary>
    /// Keyed by Block.name; the first block with a given name is kept because TryAdd skips
    /// duplicates.
    /// </summary>
    public ConcurrentDictionary<String, Block> blockByName = new ConcurrentDictionary<String, Block>();
    /// <summary>
    /// Maps a block name to that block's index in blocks.
    /// </summary>
    public ConcurrentDictionary<String, int> blockIDByName = new ConcurrentDictionary<String, int>();

    /// <summary>
    /// Idle chunks ready for reuse: filled with 1001 chunks in Start, taken by ChunkUpdaterJob and
    /// refilled by ChunkPooler.
    /// </summary>
    public ConcurrentBag<Chunk> chunkPool = new ConcurrentBag<Chunk>();

    /// <summary>
    /// Chunk origins that already have a pool chunk in chunkByPos but no generation job yet;
    /// ChunkJobQuer consumes them.
    /// </summary>
    public ConcurrentQueue<Vector3> chunksNeeded = new ConcurrentQueue<Vector3>();
    /// <summary>
    /// Origins that have left the render box; ChunkUpdaterJob skips positions already queued here.
    /// </summary>
    public ConcurrentQueue<Vector3> chunksToPool = new ConcurrentQueue<Vector3>();
    /// <summary>
    /// In-flight generation jobs, oldest first; ChunkRenderer re-enqueues unfinished ones at the
    /// back.
    /// </summary>
    public ConcurrentQueue<ChunkJobInfo> chunkJobInfo = new ConcurrentQueue<ChunkJobInfo>();
    /// <summary>
    /// Origins whose rendered chunk needs a new mesh; entries not yet rendered wait in the queue,
    /// and entries no longer in chunkByPos are dropped.
    /// </summary>
    public ConcurrentQueue<Vector3> chunksToReRender = new ConcurrentQueue<Vector3>();

    /// <summary>
    /// Keys are chunk origins: world positions floored to multiples of the chunk size.
    /// </summary>
    public ConcurrentDictionary<Vector3, Chunk> chunkByPos = new ConcurrentDictionary<Vector3, Chunk>();
    /// <summary>
    /// Origins of chunks written to disk; while such a chunk is not loaded, GetBlockID returns 0
    /// for it instead of generating terrain.
    /// </summary>
    [HideInInspector]
    public List<Vector3> chunkPositionsSaved = new List<Vector3>();

    /// <summary>
    /// Set when the camera changes chunk or when the updater job runs out of pool chunks; cleared
    /// only when a new updater job is scheduled.
    /// </summary>
    public bool chunkJobNeeded;
    public ChunkUpdaterJob chunkUpdaterJob;
    public JobHandle chunkUpdaterHandler;

    public NoiseInfo[] noises;

    public static int minDepthForAboveBiomes = 4;
    public HeightStep[] heightSteps;
    /// <summary>
    /// One generator per logical processor plus one, all created with the same seed.
    /// </summary>
    public List<FastNoiseLite> noiseGenerators = new();
    public ConcurrentDictionary<int, FastNoiseLite> noiseByThread = new ConcurrentDictionary<int, FastNoiseLite>();
    public FileEditor FE;
    public BiomeFileEditor BFE;
    /// <summary>
    /// Set in Awake so other components and ChunkUpdaterJob can reach the world before Start runs.
    /// </summary>
    public static World current;
    public static string currentDataPath;
    public static string savesPath;
    [Header("Starts at current Assets/")]
    public string worldDataPath;
    public Material mat;
    /// <summary>
    /// Set in OnDestroy; ChunkUpdaterJob checks it inside its loop and stops early.
    /// </summary>
    public static bool closing;

    [HideInInspector]
    public bool playerInNewChunk;
    [HideInInspector]
    public Vector3 camPreviousChunk;
    [HideInInspector]
    public Vector3 camChunk;

    [Header("Info")]
    public bool saveLoad;
    public double blocksPerSecond;

    List<long> blocksPerSecondList = new List<long>();
    /// <summary>
    /// Seconds left in the current one-second sampling window of UpdateInfo.
    /// </summary>
    float currentBlocksPerSecondSecond = 1;
    private long blocksThisSecond;

    /// <summary>
    /// Counts chunks created by CreateChunk, not the current size of chunkPool.
    /// </summary>
    public int pooledChunks;

    void Awake()
    {
        current = this;
    }
    void Start()
    {
        // Render distances are entered in blocks and become chunk counts here, e.g. 64 with
        // chunkSize 16 gives 4; integer division drops any remainder.
        ChunkInfo.size = chunkSize;
        renderDistanceDown /= chunkSize;
        renderDistanceUp /= chunkSize;
        renderDistanceXZ /= chunkSize;
        savesPath = Application.persistentDataPath + "/Saves/";
        currentDataPath = Application.dataPath + "/" + worldDataPath;

        List<string> names = new List<string>();

        //File Management nonsense
        {
            bool newWorld = false;

            // With saveLoad, a missing position file or player file marks the world as new, so a
            // spawn height is searched further down.
            if (saveLoad)
            {
                foreach (var name in BFE.GetFiles(savesPath))
                    names.Add(name.Name);

                if (names.Contains("Saved Chunk Positions.txt"))
                {
                    ChunkPositons positionHolder = new ChunkPositons();

                    // JsonUtility fills a holder object; its Vector3Int positions are widened to
                    // Vector3 to match the chunk key type.
                    JsonUtility.FromJsonOverwrite(FE.Read(savesPath, "Saved Chunk Positions.txt"), positionHolder);

                    foreach (Vector3Int pos in positionHolder.positions)
                        chunkPositionsSaved.Add(pos);

                }
                else
                {
                    newWorld = true;
                }

                names.Clear();

                PlayerData playerData = new PlayerData();
                names = (from file in FE.GetFiles(savesPath) select file.Name).ToList();

                if (names.Contains("PlayerData.txt"))
                {
                    // Saved render distances replace the values just divided and are used as they
                    // are, since OnDestroy stores them in chunk units.
                    JsonUtility.FromJsonOverwrite(FE.Read(savesPath, "PlayerData.txt"), playerData);
                    VoxelPlayerController.current.transform.position = playerData.pos;
                    renderDistanceXZ = playerData.renderDis.x;
                    renderDistanceUp = playerData.renderDis.y;
                    renderDistanceDown = playerData.renderDis.z;
                    seed = playerData.seed;
                }
                else
                {
                    newWorld = true;
                }

                names.Clear();
            }
            VoxelPlayerController.current.seed = seed;

            for (int i = 0; i < blocks.Count; i++)
            {
                blockByName.TryAdd(blocks[i].name, blocks[i]);
                blockIDByName.TryAdd(blocks[i].name, i);
            }

            BlockGen.W = this;

            StructureFileEditor structureFileEditor = new();
            foreach (IStructure iStruct in structureFileEditor.Read())
                BlockGen.structureByName.TryAdd(iStruct.GetType().Name, iStruct);

            foreach (IBiome iBiome in BlockGen.biomes = BFE.Read())
                BlockGen.biomeByName.Add(iBiome.GetType().Name, iBiome);

            Voxel_World_Gen.RegionFileEditor regionFileEditor = new();
            BlockGen.regions = regionFileEditor.Read();

            // Regions start after biomes are loaded because each region's Start receives
            // BlockGen.biomes.
            foreach (var region in BlockGen.regions)
                region.Start(BlockGen.biomes);

            foreach (var item in noises)
                BlockGen.noiseInfoByName.TryAdd(item.name, item);

            for (int i = 0; i <= SystemInfo.processorCount; i++)
            {
                noiseGenerators.Add(new(seed));
            }

            FastNoiseLite noiseGenerator = new(seed);
            noiseGenerator.SetNoiseType(FastNoiseLite.NoiseType.OpenSimplex2);
            // Requires a NoiseInfo named Height in noises; the dictionary indexer throws
            // otherwise.
            noiseGenerator.SetFrequency(BlockGen.noiseInfoByName["Height"].scale);
            noiseGenerator.SetFractalType(FastNoiseLite.FractalType.FBm);
            noiseGenerator.SetFractalOctaves(2);
            noiseGenerator.SetFractalLacunarity(20);
            noiseGenerator.SetFractalGain(0.02f);
            noiseGenerator.SetFractalWeightedStrength(1);
            BlockGen.heightNoiseGen = noiseGenerator;

            // Scans down from y = 120 to 1 at x = z = 0 for the first block ID above 0 and places
            // the player 1.67 above it; if none is found, the player stands at 1.67.
            if (newWorld || !saveLoad)
            {
                int ySpawn = 0;

                for (int i = 120; i > 0; i--)
                {
                    if (GetBlockID(new Vector3(0, i, 0), new(seed)) > 0)
                    {
                        ySpawn = i;
                        break;
                    }
                }

                VoxelPlayerController.current.transform.position = new Vector3(0, ySpawn + 1.67f, 0);
            }

        }

        // Origin of the camera's chunk: each coordinate is floored to a multiple of the chunk
        // size, e.g. size 16 and x = -3.2 gives floor(-0.2) * 16 = -16.
        Vector3 camPos = Camera.main.transform.position;
        camChunk = new Vector3(
        (float)Math.Floor(camPos.x / ChunkInfo.size) * ChunkInfo.size,
        (float)Math.Floor(camPos.y / ChunkInfo.size) * ChunkInfo.size,
        (float)Math.Floor(camPos.z / ChunkInfo.size) * ChunkInfo.size);

        // Scheduled at once, so chunks around the starting camera are requested without waiting
        // for a chunk change; if it finds no pool chunk, it sets chunkJobNeeded and another pass
        // follows.
        chunkUpdaterJob = new ChunkUpdaterJob();
        chunkUpdaterHandler = chunkUpdaterJob.Schedule();

        //Setup Chunk Pool
        for (int i = 0; i < 1001; i++)
        {
            chunkPool.Add(CreateChunk());
        }
    }

    void Update()
    {
        // Order within a frame: schedule the updater, finish and mesh jobs, start new jobs,
        // recycle chunks, then update the statistic.
        ChunkJobUpdate();
        ChunkRenderer();
        ChunkJobQuer();
        ChunkPooler();
        UpdateInfo();
    }

    public void ChunkJobUpdate()
    {
        playerInNewChunk = false;
        Vector3 camPos = Camera.main.transform.position;

        camChunk = new Vector3(
        (float)Math.Floor(camPos.x / ChunkInfo.size) * ChunkInfo.size,
        (float)Math.Floor(camPos.y / ChunkInfo.size) * ChunkInfo.size,
        (float)Math.Floor(camPos.z / ChunkInfo.size) * ChunkInfo.size);

        if (camChunk != camPreviousChunk)
        {
            playerInNewChunk = true;
            chunkJobNeeded = true;
            camPreviousChunk = camChunk;
        }

        //Job must be completed before starting another
        if (chunkJobNeeded && chunkUpdaterHandler.IsCompleted)
        {
            // Completing the finished handle before rescheduling keeps a single updater job
            // running; while the previous one is busy, the flag stays set and the check repeats
            // next frame.
            chunkJobNeeded = false;
            chunkUpdaterHandler.Complete();
            chunkUpdaterHandler = chunkUpdaterJob.Schedule();
        }
    }

    /// <summary>
    /// Each iteration handles at most one re-render and one finished job, so a frame does up to
    /// chunksRenderPerFrame of each.
    /// </summary>
    public void ChunkRenderer()
    {
        {

            for (int i = 0; i < chunksRenderPerFrame; i++)
            {
                if (chunksToReRender.TryDequeue(out Vector3 pos))
                    if (chunkByPos.ContainsKey(pos) && chunkByPos[pos].rendered)
                    {
                        chunkByPos[pos].ReRender();
                        continue;
                    }
                    else if (chunkByPos.ContainsKey(pos))
                    {
                        chunksToReRender.Enqueue(pos);
                    }

                if (chunkJobInfo.TryDequeue(out ChunkJobInfo jobInfo))
                    if (jobInfo.handle.IsCompleted)
                    {
                        jobInfo.handle.Complete();

                        // A job whose first renderable flag is false does not count against the
                        // budget; decrementing i gives the loop an extra pass.
                        if (!jobInfo.job.renderable[0]) i--;

                        // The job's P is the chunk origin, which ChunkUpdaterJob put into
                        // chunkByPos before queuing it.
                        jobInfo.job.GenerateMesh(chunkByPos[jobInfo.job.P]);

                        // Adds one chunk's worth of blocks to the sample read by UpdateInfo.
                        blocksThisSecond += ChunkInfo.ChunkSize;
                    }
                    else
                    {
                        chunkJobInfo.Enqueue(jobInfo);
                    }
            }
        }
    }

    public void ChunkJobQuer()
    {
        // Stops queuing while more than three jobs per processor are in flight, e.g. 24 on 8
        // processors.
        if (chunkJobInfo.Count > SystemInfo.processorCount * 3)
            return;

        int queCount = Mathf.Clamp(chunksNeeded.Count, 0, chunksRenderPerFrame);

        for (int i = 0; i < queCount; i++)
        {
            if (chunksNeeded.TryDequeue(out Vector3 pos))
            {

                chunkByPos[pos].transform.position = pos;
                {
                    InitializeChunkJob job = new(pos);

                    chunkJobInfo.Enqueue(new ChunkJobInfo(job.Schedule(), job));
                }
            }
        }
    }
    public void ChunkPooler()
    {
        // Pools at most chunksToPoolPerFrame positions per frame; with 100 or more pooled chunks
        // the lower bound is 0 or negative, so 7 queued with a limit of 5 gives 5, and 3 queued
        // gives 3.
        int poolCount = Mathf.Clamp(chunksToPool.Count, 100 - chunkPool.Count, chunksToPoolPerFrame);

        for (int i = 0; i < poolCount; i++)
        {
            if (chunksToPool.TryDequeue(out Vector3 pos) && chunkByPos.ContainsKey(pos))
            {
                Chunk chunk = chunkByPos[pos];

                // Only rendered chunks are saved and pooled; an unrendered one stays in
                // chunkByPos, and a later ChunkUpdaterJob pass queues it again if it is still out
                // of range.
                if (chunk.rendered)
                {
                    // Removed from the map before Reset, so GetBlockID and GetChunk no longer find
                    // it.
                    chunkByPos.TryRemove(pos, out _);
                    if (saveLoad)
                    {
                        ChunkData chunkData = new(chunk, pos);
                        // Each chunk file is named after its floored integer origin inside the
                        // Chunks folder.
                        FE.Write(JsonUtility.ToJson(chunkData), savesPath + "Chunks/", Vector3Int.FloorToInt(pos).ToString());
                    }
                    if (saveLoad && !chunkPositionsSaved.Contains(pos)) chunkPositionsSaved.Add(pos);
                    chunk.Reset();
                    chunkPool.Add(chunk);
                }
            }
            else if (chunkPool.Count < 100)
            {
                // When nothing was pooled in this iteration and the pool holds fewer than 100
                // chunks, a fresh chunk is created instead.
                chunkPool.Add(CreateChunk());
            }
        }
    }

    /// <summary>
    /// Builds a pooled chunk: a child GameObject with a MeshRenderer using the world material and a
    /// MeshFilter holding an empty mesh; the Chunk keeps the transform and an empty
    /// blocksWhileRendering bag.
    /// </summary>
    public Chunk CreateChunk()
    {
        GameObject chunkObj = new("Chunk (Clone)");
        chunkObj.transform.parent = transform;
        Chunk NewChunk = new();
        NewChunk.transform = chunkObj.transform;
        NewChunk.blocksWhileRendering = new ConcurrentBag<IDPosition>();

        Mesh mesh = new();
        // 32-bit indices allow meshes with more than 65,535 vertices.
        mesh.indexFormat = IndexFormat.UInt32;

        MeshRenderer renderer = chunkObj.AddComponent<MeshRenderer>();
        renderer.materials = new Material[] { current.mat };
        renderer.shadowCastingMode = ShadowCastingMode.TwoSided;
        chunkObj.AddComponent<MeshFilter>().mesh = mesh;

        pooledChunks++;
        return NewChunk;
    }

    /// <summary>
    /// Finds the loaded chunk containing global position P; chunk is null when the result is false.
    /// </summary>
    public bool GetChunk(Vector3 P, out Chunk chunk)
    {
        Vector3 chunkPos = ChunkInfo.chunkPosByGlobalPos(P);

        if (chunkByPos.ContainsKey(chunkPos))
        {
            chunk = chunkByPos[chunkPos];
            return true;
        }
        else
        {
            chunk = null;
            return false;
        }
    }

    /// <summary>
    /// Returns the block ID from a rendered chunk covering the position, 0 for a saved chunk that
    /// is not loaded, and otherwise the generated terrain ID; a chunk in chunkByPos that is not yet
    /// rendered falls through to the later checks.
    /// </summary>
    public int GetBlockID(Vector3 globalPos, FastNoiseLite noiseGen)
    {
        Vector3 chunkPos = new(
        (float)Math.Floor(globalPos.x / ChunkInfo.size) * ChunkInfo.size,
        (float)Math.Floor(globalPos.y / ChunkInfo.size) * ChunkInfo.size,
        (float)Math.Floor(globalPos.z / ChunkInfo.size) * ChunkInfo.size);

        // Local offset inside the chunk, e.g. global x = -3 with size 16 gives origin -16 and
        // local x 13.
        Vector3 localPos = globalPos - chunkPos;
        List<IDPosition> idPositions = new List<IDPosition>();

        if (chunkByPos.TryGetValue(chunkPos, out var chunk) && chunkByPos[chunkPos].rendered)
            return chunk.blockIDs[ChunkInfo.indexByLocalPos(localPos)];
        
        if (chunkPositionsSaved.Contains(chunkPos))
            return 0;
        
        return BlockGen.BlockID(globalPos, noiseGen, ref idPositions);
    }

    /// <summary>
    /// Samples only while chunks are still wanted; each time the one-second window expires, the
    /// block count is stored and blocksPerSecond becomes the average of up to 21 samples divided by
    /// 10000.
    /// </summary>
    public void UpdateInfo()
    {
        if (chunksNeeded.Count > 0)
        {
            currentBlocksPerSecondSecond -= Time.deltaTime;
            if (currentBlocksPerSecondSecond <= 0)
            {
                // A window that overshoots by 0.1 seconds or more means the sample covers
                // noticeably more than one second.
                if (currentBlocksPerSecondSecond <= -0.1) Debug.LogWarning("Frametime low. blocksPerSecond will be skewed");

                currentBlocksPerSecondSecond = 1;
                blocksPerSecondList.Add(blocksThisSecond);
                blocksThisSecond = 0;
                blocksPerSecond = blocksPerSecondList.Average() / 10000f;

                if (blocksPerSecondList.Count > 20)
                    blocksPerSecondList.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Sets closing, drains queued generation jobs, then, with saveLoad, writes every rendered
    /// chunk and the list of saved positions.
    /// </summary>
    void OnDestroy()
    {
        closing = true;

        //Job must be completed before exiting
        {
            int i = 0;

            while (chunkJobInfo.Count > 0)
            {
                // After 1001 dequeues the method returns without saving anything.
                if (i > 1000) return;
                i++;
                if (chunkJobInfo.TryDequeue(out ChunkJobInfo jobInfo))
                {
                    // Each handle is completed before its job is disposed.
                    jobInfo.handle.Complete();
                    jobInfo.job.Dispose();
                }
            }
        }

        if (saveLoad == false) return;

        //Save all chunks
        //Save Saved Chunk Positions
        foreach (var key in chunkByPos.Keys.ToArray())
        {
            // Keys are copied first because the map can change during the loop; unrendered chunks
            // are not saved.
            if (chunkByPos.TryGetValue(key, out Chunk chunk) && chunk.rendered)
            {
                ChunkData chunkData = new(chunk, key);
                FE.Write(JsonUtility.ToJson(chunkData), savesPath + "Chunks/", Vector3Int.FloorToInt(key).ToString());
                if (!chunkPositionsSaved.Contains(key)) chunkPositionsSaved.Add(key);
            }
        }

        ChunkPositons pos = new();
        pos.positions = new Vector3Int[chunkPositionsSaved.Count];
        for (int i = 0; i < chunkPositionsSaved.Count; i++)
            pos.positions[i] = Vector3Int.FloorToInt(chunkPositionsSaved[i]);

        FE.Write(JsonUtility.ToJson(pos, true), savesPath, "Saved Chunk Positions.txt");
        VoxelPlayerController.current.renderDistance = new(renderDistanceXZ, renderDistanceUp, renderDistanceDown);
        VoxelPlayerController.current.seed = seed;
    }

    /// <summary>
    /// Runs on a worker thread and works on World.current, since the struct carries no data of its
    /// own; it compares the render box around the camera chunk with chunkByPos.
    /// </summary>
    public struct ChunkUpdaterJob : IJob
    {
        public void Execute()
        {
            World ch = current;
            //Gather unwanted chunks
            List<Vector3> unwantedChunks = new();
            // Every loaded position starts as unwanted and is removed from this list when it falls
            // inside the render box.
            foreach (Vector3 pos in ch.chunkByPos.Keys)
                unwantedChunks.Add(pos);

            //Create needed chunks
            List<Vector3> needChunks = new();
            Vector3 CamChunk = ch.camChunk / ChunkInfo.size;
            // The box spans renderDistanceXZ chunks on either side in x and z, and from
            // renderDistanceDown below to renderDistanceUp above in y; e.g. 2, 1 and 1 give 5 × 3
            // × 5 = 75 positions.
            for (int z = (int)CamChunk.z - ch.renderDistanceXZ; z <= (int)CamChunk.z + ch.renderDistanceXZ; z++)
                for (int y = (int)CamChunk.y - ch.renderDistanceDown; y <= (int)CamChunk.y + ch.renderDistanceUp; y++)
                    for (int x = (int)CamChunk.x - ch.renderDistanceXZ; x <= (int)CamChunk.x + ch.renderDistanceXZ; x++)
                    {
                        if (closing) return;
                        Vector3 chunkPos = new Vector3(x * ChunkInfo.size, y * ChunkInfo.size, z * ChunkInfo.size);

                        //Finds chunks in render distance not yet created
                        if (ch.chunkByPos.ContainsKey(chunkPos) || ch.chunksNeeded.Contains(chunkPos)) unwantedChunks.Remove(chunkPos);
                        else needChunks.Add(chunkPos);
                    }

            //Try to give 1 chunk from pool else flag a new job
            foreach (var chunkPos in needChunks)
            {
                // Each new position takes a pool chunk; if TryAdd fails, another entry already
                // holds that origin, so the chunk goes back to the pool.
                if (ch.chunkPool.TryTake(out Chunk newChunk))
                {
                    if (ch.chunkByPos.TryAdd(chunkPos, newChunk))
                        ch.chunksNeeded.Enqueue(chunkPos);
                    else
                        ch.chunkPool.Add(newChunk);
                }
                else
                {
                    // With no pool chunk left, another pass is requested; ChunkPooler and later
                    // passes supply the remaining positions.
                    ch.chunkJobNeeded = true;
                }
            }

            //Moves old unwanted chunks to the pool
            foreach (var chunkPos in unwantedChunks)
                if (!ch.chunksToPool.Contains(chunkPos))
                    ch.chunksToPool.Enqueue(chunkPos);

        }
    }
    /// <summary>
    /// Named noise settings that Start indexes in BlockGen.noiseInfoByName; the scale of the Height
    /// entry sets the height noise frequency.
    /// </summary>
    [Serializable]
    public struct NoiseInfo
    {
        public string name;
        public float scale;
        public bool TwoD;
    }

    [Serializable]
    public struct HeightStep
    {
        public float maxNoise;
        public int maxHeight;
    }
}
