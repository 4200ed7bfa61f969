/*
 * Surface biome chosen for a band of heights near the column top and a range of "Height" noise. In
 * that band it places either a wet or a dry block, picked by "Moisture" noise. CreateUI binds the
 * block names to text fields and the three thresholds to noise sliders, and ToJson serializes the
 * public fields with JsonUtility.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

namespace Voxel_World_Gen
{
    public class DefaultMountain : IBiome
    {
        public string wetBlock;
        public string dryBlock;

        public float maxHeight;
        public float minHeight;
        public float minMoistureForWet;

        public IBiome Create()
        {
            return new DefaultMountain();
        }

        public void CreateUI()
        {
            var BTB = CreateUIHelper.StringInputField("Top Block", wetBlock);
            BTB.transform.GetComponent<UIEvent>().editHappend += (t) => { wetBlock = BTB.text; };
            var BBB = CreateUIHelper.StringInputField("Lower Block", dryBlock);
            BBB.transform.GetComponent<UIEvent>().editHappend += (t) => { dryBlock = BBB.text; };

            // Each slider handler reads the Slider on child 2 and mirrors its value into the
            // TMP_Text on child 1, so it relies on that child order from NoiseSlider.
            var minMN = CreateUIHelper.NoiseSlider("Min Moisture Noise", minMoistureForWet);
            minMN.GetComponent<UIEvent>().editHappend += (t) =>
            {
                minMoistureForWet = minMN.GetChild(2).GetComponent<Slider>().value;
                minMN.GetChild(1).GetComponent<TMP_Text>().text = minMoistureForWet.ToString();
            };
            var maxHN = CreateUIHelper.NoiseSlider("Max Height Noise", maxHeight);
            maxHN.GetComponent<UIEvent>().editHappend += (t) =>
            {
                maxHeight = maxHN.GetChild(2).GetComponent<Slider>().value;
                maxHN.GetChild(1).GetComponent<TMP_Text>().text = maxHeight.ToString();
            };
            var minHN = CreateUIHelper.NoiseSlider("Min Height Noise", minHeight);
            minHN.GetComponent<UIEvent>().editHappend += (t) =>
            {
                minHeight = minHN.GetChild(2).GetComponent<Slider>().value;
                minHN.GetChild(1).GetComponent<TMP_Text>().text = minHeight.ToString();
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            int blockHeight = (int)P.y;
            // For example, with height 50 and minDepthForAboveBiomes 5, y of 45 or lower is
            // rejected, so the biome only covers y 46 and up. Nothing here caps y above height.
            if (blockHeight <= height - World.minDepthForAboveBiomes)
            {
                return false;
            }
            // The accepted Height noise range includes both ends: minHeight <= noise <= maxHeight.
            if (noiseByName["Height"] > maxHeight || noiseByName["Height"] < minHeight)
            {
                return false;
            }

            return true;
        }

        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            int blockHeight = (int)P.y;
            // ID 6 is returned unchanged for any position at or below height minus
            // minDepthForAboveBiomes.
            int BlockID = 6;

            if (blockHeight > height - World.minDepthForAboveBiomes)
            {
                // Positions above the column surface height return 0.
                if (blockHeight > height)
                {
                    return 0;
                }

                if (blockHeight == height - World.minDepthForAboveBiomes)
                {
                    BlockID = World.current.blockIDByName[dryBlock];
                }
                else if (noiseByName["Moisture"] < minMoistureForWet)
                {
                    BlockID = World.current.blockIDByName[dryBlock];
                }
                else
                {
                    BlockID = World.current.blockIDByName[wetBlock];
                }
            }


            return BlockID;
        }
    }
}
