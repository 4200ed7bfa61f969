/*
 * Describes a surface biome that fills a band TBDepth blocks deep below the surface height with
 * topBlock and tries to grow cacti above it. UseHere accepts a position inside the band or above
 * the surface when the "Moisture" and "Heat" noises fall in range. As a side effect, it raises
 * TBDepth to World.minDepthForAboveBiomes. GetBlockID then chooses the block. For empty positions,
 * it first samples a cacti region noise as a gate. If that passes, it writes a "Cacti" noise value
 * into the shared noiseByName dictionary and asks the "Cactus" structure for block positions,
 * which it appends to the caller's list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Voxel_World_Gen
{
    public class Desert : IBiome
    {

        public string topBlock;
        public int TBDepth;

        public float maxMoisture; //Max Moisture value allowed
        public float minMoisture; //Min Moisture value allowed
        public float maxHeat;
        public float minHeat;


        //Used for Cacti
        public float cactiScale; //Noise scale for Cacti
        public float cactiRegionScale; //Noise scale for Cacti regions
        public float minCatiRegion; //Min noise value to spawn cacti

        public IBiome Create()
        {
            return new Desert();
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
                // int.Parse throws on fractional or non-numeric text, so the depth only changes
                // when a whole number is entered.
                TBDepth = int.Parse(BBD.text);
            };

            Transform maxMN = CreateUIHelper.NoiseSlider("Max Moisture Noise", maxMoisture);
            maxMN.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                // Reads the slider at child 2 and copies its value into the label at child 1.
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

            //Cacti Noise
            TMP_InputField CNS = CreateUIHelper.NumberInputField("Cacti Noise Scale", cactiScale);
            CNS.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                cactiScale = float.Parse(CNS.text);
            };
            TMP_InputField CRNS = CreateUIHelper.NumberInputField("Cacti Region Noise Scale", cactiRegionScale);
            CRNS.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                cactiRegionScale = float.Parse(CRNS.text);
            };
            TMP_InputField MCR = CreateUIHelper.NumberInputField("Min Cacti Region Noise", minCatiRegion);
            MCR.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                minCatiRegion = float.Parse(MCR.text);
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            // The clamp is stored in the field, so GetBlockID and ToJson see the raised depth once
            // UseHere has run.
            if (TBDepth < World.minDepthForAboveBiomes)
            {
                TBDepth = World.minDepthForAboveBiomes;
            }
            // Example with TBDepth 4 and height 30: y 26 and below fail, while y 27 upward go on
            // to the noise range checks.
            if ((int)P.y <= height - TBDepth)
            {
                return false;
            }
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
                // Above the surface height or where cave noise exceeds 0.5 the result is 0; the
                // rest of the band gets topBlock.
                if (y > height || cavesNoise > 0.5f)
                {
                    blockID = 0;
                }
                else
                {
                    blockID = World.current.blockIDByName[topBlock];
                }

            }



            // Cave openings also give 0 but are excluded here, so cacti are only tried for
            // positions above the surface height.
            if (blockID == 0 && cavesNoise <= 0.5f)
            {
                // The region noise is sampled first. When it is below minCatiRegion, the cactus
                // noise and the structure lookup are skipped entirely.
                float cactiRegion = noiseGen.GetNoise(P.x * cactiRegionScale, P.y * cactiRegionScale, P.z * cactiRegionScale);

                if (cactiRegion >= minCatiRegion)
                {
                    IStructure structure = BlockGen.structureByName["Cactus"];
                    float cactusNoise = noiseGen.GetNoise(P.x * cactiScale, P.y * cactiScale, P.z * cactiScale);
                    // An existing "Cacti" entry is overwritten, so noiseByName holds this
                    // position's value when it is handed to the structure.
                    if (!noiseByName.TryAdd("Cacti", cactusNoise))
                    {
                        noiseByName["Cacti"] = cactusNoise;
                    }
                    if (structure.UseHere(P, noiseByName, height))
                    {
                        IDPosition[] IDPs = structure.GetBlockIDs(P, noiseGen, noiseByName, height);

                        // Returned positions are appended in order, with no duplicate check.
                        for (int i = 0; i < IDPs.Length; i++)
                        {
                            structures.Add(IDPs[i]);
                        }
                    }
                }
            }

            return blockID;
        }
    }
}
