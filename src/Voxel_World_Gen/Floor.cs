/*
 * Chooses blocks for a fixed layer from y -120 to -100 inclusive, independent of surface height.
 * UseHere checks only P.y, and GetBlockID picks Lava Rock or Onyx from the precomputed "Height"
 * noise.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Voxel_World_Gen
{
    public class Floor : IBiome
    {

        public IBiome Create()
        {
            return new Floor();
        }

        public void CreateUI()
        {
            
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            if(P.y < -120 || P.y > -100)
            {
                return false;
            }
            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            // Example: a Height noise of -0.2 gives Lava Rock, while exactly -0.5 or lower gives
            // Onyx.
            if (noiseByName["Height"] > -0.5f)
            {
                return World.current.blockIDByName["Lava Rock"];
            }
            else
            {
                return World.current.blockIDByName["Onyx"];
            }
        }
    }
}
