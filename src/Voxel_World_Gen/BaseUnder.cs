/*
 * Chooses blocks for a biome that accepts every position. Where the precomputed "Caves" noise in
 * noiseByName is below blockMin, it returns an ore or block ID 1; elsewhere it returns 0.
 * GetBlockID samples its own coal and iron noise from the FastNoiseLite it is given. CreateUI
 * binds each public threshold and scale to an input field, so edits write straight into this
 * instance, and ToJson serializes those same fields.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Voxel_World_Gen
{
    public class BaseUnder : IBiome
    {

        /// <summary>
        /// Blocks are placed only where the "Caves" noise is strictly below this value.
        /// </summary>
        public float blockMin;

        /// <summary>
        /// World coordinates are multiplied by this before coal noise is sampled, so larger values
        /// give smaller, more frequent patches.
        /// </summary>
        public float coalScale;
        public float coalMin;

        public float ironScale;
        public float ironMin;


        public IBiome Create()
        {
            return new BaseUnder();
        }

        public void CreateUI()
        {
            TMP_InputField BMN = CreateUIHelper.NumberInputField("Place Block Min Noise", blockMin);
            BMN.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                // float.Parse throws on text that is not a number, so in that case the field keeps
                // its previous value.
                blockMin = float.Parse(BMN.text);
            };

            TMP_InputField CIF = CreateUIHelper.NumberInputField("Coal Noise Scale", coalScale);
            CIF.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                coalScale = float.Parse(CIF.text);
            };
            TMP_InputField CMN = CreateUIHelper.NumberInputField("Coal Noise Min", coalMin);
            CMN.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                coalMin = float.Parse(CMN.text);
            };

            TMP_InputField INS = CreateUIHelper.NumberInputField("Iron Noise Scale", ironScale);
            INS.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                ironScale = float.Parse(INS.text);
            };
            TMP_InputField IMN = CreateUIHelper.NumberInputField("Iron Noise Min", ironMin);
            IMN.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                ironMin = float.Parse(IMN.text);
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        /// <summary>
        /// Accepts every position and ignores all of its inputs.
        /// </summary>
        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            // Both ore noises are sampled on every call, even when the cave check below returns 0.
            float coalNoise = noiseGen.GetNoise(P.x * coalScale, P.y * coalScale, P.z * coalScale);
            float ironNoise = noiseGen.GetNoise(P.x * ironScale, P.y * ironScale, P.z * ironScale);
            //Base Terrain For Full World
            if (noiseByName["Caves"] < blockMin)
            {
                // Iron is tested first, so where both ore noises pass their minimums the result is
                // Iron Ore.
                if (ironNoise > ironMin)
                {
                    return World.current.blockIDByName["Iron Ore"];
                }
                else if (coalNoise > coalMin)
                {
                    return World.current.blockIDByName["Coal Ore"];
                }
                else
                {
                    return 1;
                }
            }
            return 0;
        }
    }
}
