/*
 * Describes a layered soil biome: organicBlock at the surface height, topSoilBlock one below,
 * three rows of richBlock, then parentBlock, with trees or bushes tried above the surface. UseHere
 * admits positions down to World.minDepthForAboveBiomes plus parentBlockDepth below the surface
 * when the "Moisture" and "Heat" noises are within range. GetBlockID writes "Trees" and possibly
 * "Bush" noise values into the shared noiseByName dictionary before consulting the matching
 * structures, and appends their block positions to the caller's structures list. CreateUI binds
 * every public field to an input field or slider that writes edits straight back.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Voxel_World_Gen
{
    public class GrassLands : IBiome
    {
        /// <summary>
        /// The four block names default to empty strings and are looked up in
        /// World.current.blockIDByName by GetBlockID, so they need names that table holds.
        /// </summary>
        public string organicBlock = "";
        public string topSoilBlock = "";
        public string richBlock = "";
        public string parentBlock = "";
        /// <summary>
        /// Extra depth, beyond World.minDepthForAboveBiomes, over which UseHere still claims
        /// positions below the surface.
        /// </summary>
        public int parentBlockDepth;

        public float maxMoisture; //Max Moisture value allowed
        public float minMoisture; //Min Moisture value allowed
        public float maxHeat;
        public float minHeat;

        //Used for trees and bushes
        public float treeScale; //Noise scale for trees
        public float bushScale; //Noise scale for bushes

        public IBiome Create()
        {
            return new GrassLands();
        }

        public void CreateUI()
        {
            TMP_InputField OB = CreateUIHelper.StringInputField("Organic Block", organicBlock);
            OB.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                organicBlock = OB.text;
            };
            TMP_InputField AB = CreateUIHelper.StringInputField("Top Soil Block", topSoilBlock);
            AB.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                topSoilBlock = AB.text;
            };
            TMP_InputField BB = CreateUIHelper.StringInputField("Rich Block", richBlock);
            BB.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                richBlock = BB.text;
            };
            TMP_InputField CB = CreateUIHelper.StringInputField("Parent Block", parentBlock);
            CB.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                parentBlock = CB.text;
            };
            TMP_InputField CBD = CreateUIHelper.NumberInputField("Parent Depth Scale", parentBlockDepth);
            CBD.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                // int.Parse throws on non-integer text, leaving parentBlockDepth unchanged.
                parentBlockDepth = int.Parse(CBD.text);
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

            //Tree Noise
            TMP_InputField TNS = CreateUIHelper.NumberInputField("Tree Noise Scale", treeScale);
            TNS.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                treeScale = float.Parse(TNS.text);
            };

            //Bush Noise
            TMP_InputField BNS = CreateUIHelper.NumberInputField("Bush Noise Scale", bushScale);
            BNS.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                bushScale = float.Parse(BNS.text);
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            // Example with height 40, minDepthForAboveBiomes 3 and parentBlockDepth 5: the cut is
            // 40 - 3 - 5 - 1 = 31, so y 31 and below are rejected and y 32 upward continue.
            if ((int)P.y <= height - World.minDepthForAboveBiomes - parentBlockDepth - 1)
            {
                return false;
            }
            // Bounds are inclusive; values equal to a min or max pass.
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
            // The initial 4 is always replaced, because the branches below cover every y. Example
            // with height 40: y 41 gives 0, y 40 gives organicBlock, y 39 gives topSoilBlock, y 36
            // to 38 give richBlock, and y 35 or lower gives parentBlock.
            int blockID = 4;
            //Place soil blocks
            if(y > height)
            {
                blockID = 0;
            }
            else if(y == height)
            {
                blockID = World.current.blockIDByName[organicBlock];
            }
            else if (y == height - 1)
            {
                blockID = World.current.blockIDByName[topSoilBlock];
            }
            else if(y >= height - 4)
            {
                // Following the two exact checks, this covers the three rows from height - 2 down
                // to height - 4.
                blockID = World.current.blockIDByName[richBlock];
            }
            else
            {
                blockID = World.current.blockIDByName[parentBlock];
            }
                
            // Within this method, 0 is set only for y above the surface height.
            if(blockID == 0)
            {
                // The tree is tried first; the bush noise and structure are consulted only when
                // the tree's UseHere declines this position.
                IStructure structure = BlockGen.structureByName["Tree"];

                float treeNoise = noiseGen.GetNoise(P.x * treeScale, P.y * treeScale, P.z * treeScale);
                // TryAdd fails when "Trees" is already present from an earlier position, so the
                // indexer overwrites it with this position's value.
                if (!noiseByName.TryAdd("Trees", treeNoise))
                {
                    noiseByName["Trees"] = treeNoise;
                }
                if (structure.UseHere(P, noiseByName, height))
                {
                    IDPosition[] IDPs = structure.GetBlockIDs(P, noiseGen, noiseByName, height);

                    for (int i = 0; i < IDPs.Length; i++)
                    {
                        structures.Add(IDPs[i]);
                    }
                }
                else
                {
                    // The structure variable is reused for the bush, and its positions are
                    // appended the same way as the tree's.
                    structure = BlockGen.structureByName["Bush"];
                    float bushNoise = noiseGen.GetNoise(P.x * bushScale, P.y * bushScale, P.z * bushScale);
                    if (!noiseByName.TryAdd("Bush", bushNoise))
                    {
                        noiseByName["Bush"] = bushNoise;
                    }
                    if (structure.UseHere(P, noiseByName, height))
                    {
                        IDPosition[] IDPs = structure.GetBlockIDs(P, noiseGen, noiseByName, height);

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
