/*
 * Underground biome that decides solid or empty from the "Caves" noise and picks ore types from
 * three separately scaled samples of the same noise generator. Its public thresholds and scales
 * are edited through number fields built in CreateUI and written out by ToJson with JsonUtility.
 * UseHere always returns false, so a region that chooses by UseHere never picks it; it can only be
 * reached through a region fallback, such as DefaultRainShadow defaulting to requiredBiomes[0].
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

namespace Voxel_World_Gen
{
    public class DefaultBaseUnder : IBiome
    {
        public float blockMin;
        public float coalScale;
        public float coalMin;
        public float ironScale;
        public float ironMin;
        public float diamondScale;
        public float diamondMin;

        public IBiome Create()
        {
            return new DefaultBaseUnder();
        }

        public void CreateUI()
        {
            // Each field gets an input field whose edit event runs float.Parse on the text and
            // writes the result back, so non-numeric text throws inside the handler.
            var BMN = CreateUIHelper.NumberInputField("Place Block Min Noise", blockMin);
            BMN.transform.GetComponent<UIEvent>().editHappend += (t) => { blockMin = float.Parse( BMN.text ); };

            var CIF = CreateUIHelper.NumberInputField("Coal Noise Scale", coalScale);
            CIF.transform.GetComponent<UIEvent>().editHappend += (t) => { coalScale = float.Parse(CIF.text); };
            var CMN = CreateUIHelper.NumberInputField("Coal Noise Min", coalMin);
            CMN.transform.GetComponent<UIEvent>().editHappend += (t) => { coalMin = float.Parse(CMN.text); };

            var INS = CreateUIHelper.NumberInputField("Iron Noise Scale", ironScale);
            INS.transform.GetComponent<UIEvent>().editHappend += (t) => { ironScale = float.Parse(INS.text); };
            var IMN = CreateUIHelper.NumberInputField("Iron Noise Min", ironMin);
            IMN.transform.GetComponent<UIEvent>().editHappend += (t) => { ironMin = float.Parse(IMN.text); };

            var DNS = CreateUIHelper.NumberInputField("Diamond Noise Scale", diamondScale);
            DNS.transform.GetComponent<UIEvent>().editHappend += (t) => { diamondScale = float.Parse(DNS.text); };
            var DMN = CreateUIHelper.NumberInputField("Diamond Noise Min", diamondMin);
            DMN.transform.GetComponent<UIEvent>().editHappend += (t) => { diamondMin = float.Parse(DMN.text); };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            return false;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            // Scaling the coordinates sets how fast each ore noise varies. For example, coalScale
            // 0.1 at P (10, 20, 30) samples (1, 2, 3), and a scale of 0 gives every position the
            // same value.
            float noiseCoal = noiseGen.GetNoise(P.x * coalScale, P.y * coalScale, P.z * coalScale);
            float noiseIron = noiseGen.GetNoise(P.x * ironScale, P.y * ironScale, P.z * ironScale);
            float noiseDiamond = noiseGen.GetNoise(P.x * diamondScale, P.y * diamondScale, P.z * diamondScale);

            // This throws if noiseByName has no "Caves" entry. Caves noise below blockMin means a
            // filled block, and anything else returns 0.
            if (noiseByName["Caves"] < blockMin)
            {
                    // The checks run diamond, then iron, then coal, so where several noises pass
                    // their minimum, diamond wins over iron and iron wins over coal.
                    if (noiseDiamond > diamondMin)
                    {
                        // The blockIDByName lookup throws if that block name is not registered.
                        return World.current.blockIDByName["Diamond Ore"];
                    }
                    if (noiseIron > ironMin)
                    {
                        return World.current.blockIDByName["Iron Ore"];
                    }
                    if (noiseCoal > coalMin)
                    {
                        return World.current.blockIDByName["Coal Ore"];
                    }
                // When no ore noise passes, the filled block is ID 1.
                return 1;
            }

            return 0;
        }
    }
}
