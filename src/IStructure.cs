/*
 * Contract for structures: SetStructure loads a named block layout, UseHere tests a position, and
 * GetBlockIDs returns the blocks to place there.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IStructure
{
    void SetStructure(NamePositionCollection NPC);
    IStructure Create();
    void CreateUI();
    string ToJson();
    bool UseHere(Vector3 position, Dictionary<string, float> noiseByName, int height);
    IDPosition[] GetBlockIDs(Vector3 position, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height);
}
