/*
 * Contract for regions: Start receives the available biomes, then GetBiome chooses one for each
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Voxel_World_Gen
{
    public interface IRegion
    {
        void Start(IBiome[] biomes);
        IBiome GetBiome(Vector3 P, Dictionary<string, float> noiseByName, int height);
    }
}
