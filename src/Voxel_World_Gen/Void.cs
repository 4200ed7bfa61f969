/*
 * Describes the deepest layer, which UseHere claims for every y strictly below -120; Floor's
 * UseHere starts at -120. GetBlockID places Diamond Ore or Onyx where the precomputed "Caves"
 * noise is below blockMin and returns 0 elsewhere. It samples its own diamond noise from the
 * generator it is given.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Voxel_World_Gen
{
    public class Void : IBiome
    {
        /// <summary>
        /// Blocks appear only where the "Caves" noise is strictly below this value, so raising it
        /// fills more of the layer.
        /// </summary>
        public float blockMin;

        public float diamondScale;
        public float diamondMin;

        public IBiome Create()
        {
            return new Void();
        }

        public void CreateUI()
        {
            TMP_InputField BMN = CreateUIHelper.NumberInputField("Place Block Min Noise", blockMin);
            BMN.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                // float.Parse throws on non-numeric text, so in that case blockMin keeps its old
                // value.
                blockMin = float.Parse(BMN.text);
            };

            TMP_InputField DNS = CreateUIHelper.NumberInputField("Diamond Noise Scale", diamondScale);
            DNS.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                diamondScale = float.Parse(DNS.text);
            };

            TMP_InputField DMN = CreateUIHelper.NumberInputField("Diamond Noise Min", diamondMin);
            DMN.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                diamondMin = float.Parse(DMN.text);
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            if(P.y >= -120)
            {
                return false;
            }
            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            // Sampled on every call, including positions that end up as 0.
            float diamondNoise = noiseGen.GetNoise(P.x * diamondScale, P.y * diamondScale, P.z * diamondScale);

            //Base Terrain For Full World
            if (noiseByName["Caves"] < blockMin)
            {
                // Example with diamondMin 0.6: diamond noise 0.7 gives Diamond Ore, and exactly
                // 0.6 gives Onyx.
                if (diamondNoise > diamondMin)
                {
                    return World.current.blockIDByName["Diamond Ore"];
                }
                else
                {
                    return World.current.blockIDByName["Onyx"];
                }
            }
            return 0;
        }
    }
}
