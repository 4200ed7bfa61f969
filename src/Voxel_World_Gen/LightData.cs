/*
 * Records a light at a world position. It registers the position with a null entry in the player's
 * light map and appends its type name, chunk-local index and JSON to the owning chunk.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Voxel_World_Gen
{
    [System.Serializable]
    public class LightData : ITypeIndexData
    {

        public void Create(Vector3 pos)
        {
            PlayerController.current.lightOBJByPos.TryAdd(pos, null);

            World.current.chunkByPos[ChunkInfo.chunkPosByGlobalPos(pos)].TIDs.Add(new TypeIndexData(GetType().Name, ChunkInfo.indexByLocalPos(pos - ChunkInfo.chunkPosByGlobalPos(pos)), JsonUtility.ToJson(this), this));
        }
        public void Destroyed(Vector3 pos, ref TypeIndexData TID)
        {

        }
    }
}
