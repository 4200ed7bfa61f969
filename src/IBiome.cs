/*
 * Contract for biomes: UseHere tells whether the biome applies at a position, and GetBlockID
 * returns the block ID there.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IBiome
{
    IBiome Create();
    void CreateUI();
    string ToJson();
    bool UseHere(Vector3 position, Dictionary<string, float> noiseByName, int height);
    int GetBlockID(Vector3 position, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures);
}
