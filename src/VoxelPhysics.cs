/*
 * Moves a box through the voxel world by sampling block data along short rays instead of using
 * colliders. CalculateBounds stores the box's eight corner offsets. CheckDirection casts from the
 * four corners of the leading face and shortens the requested speed so the box stops short of a
 * solid block. Raycast marches in fixed steps, and CheckPos looks up each sample in the chunk that
 * holds it.
 */
using UnityEngine;

[System.Serializable]
public class VoxelPhysics
{
    /// <summary>
    /// These are offsets from obj.position and ignore rotation, so the box stays axis-aligned;
    /// CalculateBounds must run before CheckDirection reads them.
    /// </summary>
    public Vector3[] cubeBounds = new Vector3[8];
    public Transform obj;

    public struct RaycastInfo
    {
        public Vector3 position;
        public int blockIndex;
        public string blockName;
        public Chunk chunk;

        public Vector3 positionPrevious;
        public int blockIndexPrevious;
        public string blockNamePrevious;
        public Chunk chunkPrevious;

    }
    public float upCheckDis;
    public float downCheckDis;
    public float sideCheckDis;

    public void CalculateBounds()
    {
        float x = obj.localScale.x;
        float y = obj.localScale.y;
        float z = obj.localScale.z;

        // Each corner is half the scale along every axis; a scale of (1, 2, 1) puts corner 0 at
        // (-0.5, -1, -0.5).
        cubeBounds[0] = new Vector3(-x, -y, -z) / 2;
        cubeBounds[1] = new Vector3( x, -y, -z) / 2;
        cubeBounds[2] = new Vector3( x,  y, -z) / 2;
        cubeBounds[3] = new Vector3(-x,  y, -z) / 2;
        cubeBounds[4] = new Vector3(-x, -y,  z) / 2;
        cubeBounds[5] = new Vector3( x, -y,  z) / 2;
        cubeBounds[6] = new Vector3( x,  y,  z) / 2;
        cubeBounds[7] = new Vector3(-x,  y,  z) / 2;
    }
    public static bool Raycast(Vector3 position, Vector3 direction, float distance, out RaycastInfo info)
    {
        info = new RaycastInfo();
        // Samples every 0.01 from 0 to distance inclusive, so a distance of 0.5 tests 51 points.
        // direction is not normalised, so the real step is 0.01 times its length.
        for (float i = 0; i <= distance; i += 0.01f)
        {
            if (CheckPos(position + direction * i, ref info))
                return true;
        }
        return false;
    }
    public static bool CheckPos(Vector3 pos, ref RaycastInfo RI)
    {
        // reset raycast info
        RI.chunkPrevious = RI.chunk;
        RI.positionPrevious = RI.position;
        RI.blockIndexPrevious = RI.blockIndex;
        RI.blockNamePrevious = RI.blockName;

        RI.position = pos;
        RI.blockName = "Air";
        RI.chunk = null;


        if (World.current.GetChunk(RI.position, out RI.chunk))
        {
            RI.blockIndex = ChunkInfo.indexByLocalPos(RI.position - RI.chunk.transform.position);

            // Indexes outside the block array count as air, as does a position with no chunk.
            if (RI.blockIndex > -1 && RI.blockIndex < RI.chunk.blockIDs.Length && World.current.blocks[RI.chunk.blockIDs[RI.blockIndex]].name != "Air")
            {
                RI.blockName = World.current.blocks[RI.chunk.blockIDs[RI.blockIndex]].name;
                return true;
            }
        }

        return false;
    }
    public static bool ActiveChunk(Vector3 pos)
    {
        // True only when a chunk exists at the position and Complete has already marked it
        // rendered.
        if (!World.current.GetChunk(pos, out Chunk chunk) || !chunk.rendered)
            return false;
        return true;
    }
    public bool CheckDirection(int ChunkInfoDirectionIndex, float speed, out float clampedSpeed)
    {
        clampedSpeed = speed;

        float endDis;
        float beginDis = speed;
        if (speed < 0)
        {
            beginDis = -speed;
        }
        // Index 2 uses upCheckDis, index 3 downCheckDis, and every other direction sideCheckDis as
        // the gap kept from a wall.
        switch (ChunkInfoDirectionIndex)
        {
            case 2:
                endDis = upCheckDis;
                break;
            case 3:
                endDis = downCheckDis;
                break;
            default:
                endDis = sideCheckDis;
                break;
        }

        bool hit = false;
        for (int i = 0; i < 4; i++)
        {
            // Rays start at the four corners that ChunkInfo.quads lists for this direction and
            // reach the speed's size plus the gap; each hit shortens the later rays to itself, so
            // the nearest hit decides the result.
            if (Raycast(obj.position + cubeBounds[ChunkInfo.quads[ChunkInfoDirectionIndex, i]], ChunkInfo.directions[ChunkInfoDirectionIndex], beginDis + endDis, out RaycastInfo RI))
            {
                // need to take endDis away becasuve the object really stops travelling that distance from a wall, 
                clampedSpeed = Vector3.Distance(cubeBounds[ChunkInfo.quads[ChunkInfoDirectionIndex, i]] + obj.position, RI.position) - endDis;
                beginDis = clampedSpeed;
                hit = true;

                // Speed -0.3, a gap of 0.1 and a hit 0.25 away give 0.15, returned as -0.15. A hit
                // closer than the gap gives a result that moves the box back.
                if (speed < 0)
                {
                    clampedSpeed = -clampedSpeed;
                }
            }
        }



        return hit;
    }

}
