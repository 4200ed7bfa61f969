/*
 * Structure that turns a named block layout into IDPosition offsets and stamps it one block above
 * the column surface wherever "Trees" noise reaches minTreeNoise. SetStructure must run before
 * GetBlockIDs, since NPC stays unset until then and GetBlockIDs reads its length.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

namespace Voxel_World_Gen
{

    public class DefaultTree : IStructure
    {
        public float minTreeNoise;
        public IDPosition[] NPC;

        public void SetStructure(NamePositionCollection NPC)
        {

            this.NPC = new IDPosition[NPC.namesAndPositions.Count];

            for (int i = 0; i < NPC.namesAndPositions.Count; i++)
            {
                // Every layout offset is shifted down by one. When placed at y = height + 1, an
                // offset of (0,0,0) lands at y = height, on the surface block. Unknown block names
                // throw.
                this.NPC[i] = new IDPosition(NPC.namesAndPositions[i].position + Vector3.down, World.current.blockIDByName[NPC.namesAndPositions[i].name]);
            }

            // This resets minTreeNoise to 0.96 on every call, replacing any value set earlier or
            // through the slider.
            minTreeNoise = 0.96f;
        }

        public IStructure Create()
        {
            return new DefaultTree();
        }
        
        public void CreateUI()
        {
            var maxMN = CreateUIHelper.NoiseSlider("Max Tree Noise", minTreeNoise);
            maxMN.GetComponent<UIEvent>().editHappend += (t) =>
            {
                minTreeNoise = maxMN.GetChild(2).GetComponent<Slider>().value;
                maxMN.GetChild(1).GetComponent<TMP_Text>().text = minTreeNoise.ToString();
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            if (!noiseByName.TryGetValue("Trees", out float treeNoise))
            {
                Debug.Log("Trees noise not present");
                return false;
            }
            // Only the single layer directly above the surface qualifies. With height 40, only y
            // 41 passes.
            if ((int)P.y != height + 1)
            {
                return false;
            }
            // The threshold includes its end: noise exactly equal to minTreeNoise places a tree.
            if (treeNoise < minTreeNoise)
            {
                return false;
            }
            return true;
        }

        public IDPosition[] GetBlockIDs(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            // A new array is built on each call, with each offset translated by P. For example, P
            // (4, 11, 7) and offset (0, -1, 0) give (4, 10, 7).
            IDPosition[] ret = new IDPosition[NPC.Length];
            for (int i = 0; i < NPC.Length; i++)
            {
                ret[i] = new IDPosition(P + NPC[i].position, NPC[i].ID);
            }
            return ret;
        }
    }
}
