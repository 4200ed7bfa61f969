/*
 * Describes a surface biome that fills a band TBDepth blocks deep below the surface height with
 * topBlock, Onyx or Gold Block. UseHere picks the biome from that band and from the "Moisture" and
 * "Heat" noise ranges. It also raises TBDepth to World.minDepthForAboveBiomes, which changes the
 * state GetBlockID reads. For positions that come out as 0, GetBlockID writes an "ElMags" noise
 * value into the shared noiseByName dictionary and asks the "ElMag" structure whether to place
 * itself. It then appends any returned block positions to the caller's structures list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Voxel_World_Gen
{
    public class Dark : IBiome
    {

        public string topBlock;
        /// <summary>
        /// Thickness of the surface band in blocks. UseHere raises it to
        /// World.minDepthForAboveBiomes when it is smaller.
        /// </summary>
        public int TBDepth;

        public float maxMoisture; //Max Moisture value allowed
        public float minMoisture; //Min Moisture value allowed
        public float maxHeat;
        public float minHeat;

        public float elMagScale;

        public IBiome Create()
        {
            return new Dark();
        }

        public void CreateUI()
        {
            TMP_InputField TBD = CreateUIHelper.StringInputField("Top Block", topBlock);
            TBD.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                topBlock = TBD.text;
            };
            TMP_InputField BBD = CreateUIHelper.NumberInputField("Block Depth", TBDepth);
            BBD.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                TBDepth = int.Parse(BBD.text);
            };

            Transform maxMN = CreateUIHelper.NoiseSlider("Max Moisture Noise", maxMoisture);
            maxMN.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                // The returned transform is expected to hold the slider as child 2 and its value
                // label as child 1.
                maxMoisture = maxMN.GetChild(2).GetComponent<Slider>().value;
                maxMN.GetChild(1).GetComponent<TMP_Text>().text = maxMoisture.ToString();
            };
            Transform minMN = CreateUIHelper.NoiseSlider("Min Moisture Noise", minMoisture);
            minMN.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                minMoisture = minMN.GetChild(2).GetComponent<Slider>().value;
                minMN.GetChild(1).GetComponent<TMP_Text>().text = minMoisture.ToString();
            };

            Transform maxHN = CreateUIHelper.NoiseSlider("Max Heat Noise", maxHeat);
            maxHN.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                maxHeat = maxHN.GetChild(2).GetComponent<Slider>().value;
                maxHN.GetChild(1).GetComponent<TMP_Text>().text = maxHeat.ToString();
            };
            Transform minHN = CreateUIHelper.NoiseSlider("Min Heat Noise", minHeat);
            minHN.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                minHeat = minHN.GetChild(2).GetComponent<Slider>().value;
                minHN.GetChild(1).GetComponent<TMP_Text>().text = minHeat.ToString();
            };

            //ElMag Noise
            TMP_InputField EMNS = CreateUIHelper.NumberInputField("ElMag Noise Scale", elMagScale);
            EMNS.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                elMagScale = float.Parse(EMNS.text);
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            // The clamp is stored in the field, so once UseHere has run, GetBlockID uses and
            // ToJson saves the raised depth.
            if(TBDepth < World.minDepthForAboveBiomes)
            {
                TBDepth = World.minDepthForAboveBiomes;
            }
            // Example with TBDepth 5 and height 50: y 45 and below are rejected, while y 46
            // upward, including any y above the surface, go on to the noise checks.
            if ((int)P.y <= height - TBDepth)
            {
                return false;
            }
            // Range bounds are inclusive: a value exactly equal to the min or max is accepted.
            if (noiseByName["Moisture"] > maxMoisture || noiseByName["Moisture"] < minMoisture)
            {
                return false;
            }
            if (noiseByName["Heat"] > maxHeat || noiseByName["Heat"] < minHeat)
            {
                return false;
            }
            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            float cavesNoise = noiseByName["Caves"];
            int y = (int)P.y;
            // Positions at or below the band keep ID 4.
            int blockID = 4;
            //Place soil blocks
            if (y > height - TBDepth)
            {
                // Above the surface height, or where cave noise exceeds 0.5, the result is 0.
                if(y > height || cavesNoise > 0.5f)
                {
                    blockID = 0;
                }
                else if(cavesNoise < -0.8f)
                {
                    // Example: cave noise -0.9 gives Gold Block below the surface height but Onyx
                    // at it, and cave noise from -0.83 up to -0.8 always gives Onyx.
                    if (y < height && cavesNoise < -0.83f)
                    {
                        blockID = World.current.blockIDByName["Gold Block"];
                    }
                    else
                    {
                        blockID = World.current.blockIDByName["Onyx"];
                    }
                }
                else
                {
                    blockID = World.current.blockIDByName[topBlock];
                }

            }

            if(blockID == 0)
            {
                IStructure structure = BlockGen.structureByName["ElMag"];
                float elmnoise = noiseGen.GetNoise(P.x * elMagScale, P.y * elMagScale, P.z * elMagScale);
                // TryAdd fails when the key is already present from an earlier call, so the
                // indexer overwrites it. Either way, noiseByName holds this position's value when
                // it is handed to the structure.
                if (!noiseByName.TryAdd("ElMags", elmnoise))
                {
                    noiseByName["ElMags"] = elmnoise;
                }
                if (structure.UseHere(P, noiseByName, height))
                {
                    // The positions are only appended to structures here; this method does not
                    // place them.
                    IDPosition[] IDPs = structure.GetBlockIDs(P, noiseGen, noiseByName, height);

                    for (int i = 0; i < IDPs.Length; i++)
                    {
                        structures.Add(IDPs[i]);
                    }
                }
            }

            return blockID;
        }
    }
}
