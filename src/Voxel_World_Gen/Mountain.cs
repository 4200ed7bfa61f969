/*
 * Describes a mountain biome chosen by the "Height" noise rather than by moisture or heat. It
 * covers a band World.minDepthForAboveBiomes deep below the surface height, plus everything above
 * it. GetBlockID fills that band with wetBlock or dryBlock depending on the "Moisture" noise. It
 * returns 0 above the surface or in cave openings and leaves ID 6 below the band. No structures
 * are added to the caller's list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Voxel_World_Gen
{
    public class Mountain : IBiome
    {
        /// <summary>
        /// Edited through the field labelled Top Block; used where moisture reaches
        /// minMoistureForWet.
        /// </summary>
        public string wetBlock;
        /// <summary>
        /// Edited through the field labelled Lower Block; used where moisture is below
        /// minMoistureForWet.
        /// </summary>
        public string dryBlock;

        public float maxHeight;
        public float minHeight;

        /// <summary>
        /// Moisture at or above this value selects wetBlock; below it selects dryBlock.
        /// </summary>
        public float minMoistureForWet;

        public IBiome Create()
        {
            return new Mountain();
        }

        public void CreateUI()
        {
            TMP_InputField TBD = CreateUIHelper.StringInputField("Top Block", wetBlock);
            TBD.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                wetBlock = TBD.text;
            };
            TMP_InputField BBD = CreateUIHelper.StringInputField("Lower Block", dryBlock);
            BBD.transform.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                dryBlock = BBD.text;
            };


            Transform minMN = CreateUIHelper.NoiseSlider("Min Moisture Noise", minMoistureForWet);
            minMN.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                minMoistureForWet = minMN.GetChild(2).GetComponent<Slider>().value;
                minMN.GetChild(1).GetComponent<TMP_Text>().text = minMoistureForWet.ToString();
            };

            Transform maxHN = CreateUIHelper.NoiseSlider("Max Height Noise", maxHeight);
            maxHN.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                maxHeight = maxHN.GetChild(2).GetComponent<Slider>().value;
                maxHN.GetChild(1).GetComponent<TMP_Text>().text = maxHeight.ToString();
            };
            Transform minHN = CreateUIHelper.NoiseSlider("Min Height Noise", minHeight);
            minHN.GetComponent<UIEvent>().editHappend += delegate (Transform t)
            {
                minHeight = minHN.GetChild(2).GetComponent<Slider>().value;
                minHN.GetChild(1).GetComponent<TMP_Text>().text = minHeight.ToString();
            };

        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        //Mountains Are Unique as they are only used to get Height and adjust it
        //This will let us keep the same surface heights across mountain biomes
        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            // Example with height 60 and minDepthForAboveBiomes 3: y 57 and below are rejected, so
            // the biome covers y 58 to 60 plus any y above.
            if ((int)P.y <= height - World.minDepthForAboveBiomes)
            {
                return false;
            }
            // Inclusive range on the Height noise; a value exactly equal to a bound passes.
            if (noiseByName["Height"] > maxHeight || noiseByName["Height"] < minHeight)
            {
                return false;
            }
            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {

            int y = (int)P.y;
            // Positions at or below the band keep ID 6.
            int blockID = 6;

            if (y > height - World.minDepthForAboveBiomes)
            {
                if (y > height || noiseByName["Caves"] > 0.5f)
                {
                    blockID = 0;
                }
                else if (y == height - World.minDepthForAboveBiomes)
                {
                    blockID = World.current.blockIDByName[dryBlock];
                }
                else
                {
                    // Example with minMoistureForWet 0.2: Moisture 0.1 gives dryBlock, and 0.2
                    // gives wetBlock.
                    if(noiseByName["Moisture"] < minMoistureForWet)
                    {
                        blockID = World.current.blockIDByName[dryBlock];
                    }
                    else
                    {
                        blockID = World.current.blockIDByName[wetBlock];
                    }
                }

            }

            return blockID;
        }
    }
}
