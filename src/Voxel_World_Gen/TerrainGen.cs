/*
 * Two surface biomes accept a position when its moisture and heat noise fall inside their
 * inclusive windows and it lies within a band just below the surface height. GetBlockID then
 * returns a block ID by depth: ID 0 above the surface, the configured blocks inside the band and
 * ID 4 beneath it. The grasslands biome also samples tree noise at ID 0 positions, stores it under
 * "Trees" in the caller's noise dictionary and appends the "DefaultTree" structure's blocks to the
 * caller's list. Fields are edited through CreateUI callbacks and serialized with JsonUtility.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;
using System;
using System.Collections.Concurrent;

namespace Voxel_World_Gen
{
    /// <summary>
    /// A surface biome whose top layer, TBDepth blocks deep, uses topBlock and can be hollowed by
    /// cave noise.
    /// </summary>
    public class DefaultDesert : IBiome
    {

        public string topBlock;
        public int TBDepth;
        public float maxMoisture;
        public float minMoisture;
        public float maxHeat;
        public float minHeat;

        public IBiome Create()
        {
            return new DefaultDesert();
        }

        public void CreateUI()
        {
            var _TBD = CreateUIHelper.StringInputField("Top Block", topBlock);

            _TBD.transform.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                topBlock = _TBD.text;
            };

            var _BBD = CreateUIHelper.NumberInputField("Lower Block", TBDepth);

            _BBD.transform.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                // int.Parse throws FormatException on non-integer text, leaving TBDepth unchanged.
                TBDepth = int.Parse(_BBD.text);
            };

            var _maxMN = CreateUIHelper.NoiseSlider("Max Moisture Noiste", maxMoisture);
            _maxMN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                maxMoisture = _maxMN.GetChild(2).GetComponent<Slider>().value;
                _maxMN.GetChild(1).GetComponent<TMP_Text>().text = maxMoisture.ToString();
            };

            var minMN = CreateUIHelper.NoiseSlider("Min Moisture Noiste", minMoisture);
            minMN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                minMoisture = minMN.GetChild(2).GetComponent<Slider>().value;
                minMN.GetChild(1).GetComponent<TMP_Text>().text = minMoisture.ToString();
            };

            var _maxHN = CreateUIHelper.NoiseSlider("Max Heat Noiste", maxHeat);
            _maxHN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                maxHeat = _maxHN.GetChild(2).GetComponent<Slider>().value;
                _maxHN.GetChild(1).GetComponent<TMP_Text>().text = maxHeat.ToString();
            };

            var _minHN = CreateUIHelper.NoiseSlider("Min Heat Noiste", minHeat);
            _minHN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                minHeat = _minHN.GetChild(2).GetComponent<Slider>().value;
                _minHN.GetChild(1).GetComponent<TMP_Text>().text = minHeat.ToString();
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            // Raising TBDepth to at least the above-biome depth keeps this layer from leaving a
            // gap that UnderGround also refuses; the field itself is changed.
            if (TBDepth < World.minDepthForAboveBiomes)
            {
                TBDepth = World.minDepthForAboveBiomes;
            }

            // With height 50 and TBDepth 4, only y from 47 up passes this check.
            if ((int)P.y <= height - TBDepth)
            {
                return false;
            }
            // Bounds are inclusive, and the indexers throw if "Moisture" or "Heat" is missing.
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

        /// <summary>
        /// With height 50 and TBDepth 4: y 51 and up gives ID 0, y 47 to 50 gives topBlock unless
        /// cave noise exceeds 0.7, and y 46 or lower keeps ID 4. TBDepth is raised only in UseHere,
        /// so that clamp applies here only after UseHere has run.
        /// </summary>
        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            var _caveNoise = noiseByName["Caves"];
            int _y = (int)P.y;
            int _ID = 4;

            if (_y > height - TBDepth)
            {
                if (_y > height || _caveNoise > 0.7)
                {
                    _ID = 0;
                }
                else
                {
                    _ID = World.current.blockIDByName[topBlock];
                }
            }

            return _ID;
        }
    }

    /// <summary>
    /// A surface biome with a topBlock at the surface height, lowerBlock beneath it within the
    /// above-biome depth, and noise-placed trees.
    /// </summary>
    public class DefaultGrassLands : IBiome
    {

        public string topBlock;
        public string lowerBlock;
        public float maxMoisture;
        public float minMoisture;
        public float maxHeat;
        public float minHeat;
        public float treeScale;

        public IBiome Create()
        {
            return new DefaultGrassLands();
        }

        public void CreateUI()
        {
            var _TBD = CreateUIHelper.StringInputField("Top Block", topBlock);

            _TBD.transform.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                topBlock = _TBD.text;
            };

            var _BBD = CreateUIHelper.StringInputField("Lower Block", lowerBlock);

            _BBD.transform.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                lowerBlock = _BBD.text;
            };

            var _maxMN = CreateUIHelper.NoiseSlider("Max Moisture Noise", maxMoisture);
            _maxMN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                maxMoisture = _maxMN.GetChild(2).GetComponent<Slider>().value;
                _maxMN.GetChild(1).GetComponent<TMP_Text>().text = maxMoisture.ToString();
            };

            var _minMN = CreateUIHelper.NoiseSlider("Min Moisture Noise", minMoisture);
            _minMN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                minMoisture = _minMN.GetChild(2).GetComponent<Slider>().value;
                _minMN.GetChild(1).GetComponent<TMP_Text>().text = minMoisture.ToString();
            };

            var _maxHN = CreateUIHelper.NoiseSlider("Max Heat Noise", maxHeat);
            _maxHN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                maxHeat = _maxHN.GetChild(2).GetComponent<Slider>().value;
                _maxHN.GetChild(1).GetComponent<TMP_Text>().text = maxHeat.ToString();
            };

            var _minHN = CreateUIHelper.NoiseSlider("Min Heat Noise", minHeat);
            _minHN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                minHeat = _minHN.GetChild(2).GetComponent<Slider>().value;
                _minHN.GetChild(1).GetComponent<TMP_Text>().text = minHeat.ToString();
            };

            var _TNS = CreateUIHelper.NumberInputField("Tree Noise Scale", treeScale);

            _TNS.transform.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                // float.Parse throws on text that is not a number, leaving treeScale unchanged.
                treeScale = float.Parse(_TNS.text);
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {

            // With height 50 and a minimum depth of 3, only y of 48 or more passes.
            if ((int)P.y <= height - World.minDepthForAboveBiomes)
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

        /// <summary>
        /// With height 50 and depth 3: y 51 and up is ID 0, y 50 is topBlock, y 48 and 49 are
        /// lowerBlock, and y 47 or lower keeps ID 4.
        /// </summary>
        public int GetBlockID(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height, ref List<IDPosition> structures)
        {
            var _caveNoise = noiseByName["Caves"];
            int _y = (int)P.y;
            int _ID = 4;

            if (_y > height - World.minDepthForAboveBiomes)
            {
                if (_y > height)
                {
                    _ID = 0;
                }
                else if (_y == height)
                {
                    _ID = World.current.blockIDByName[topBlock];
                }
                else
                {
                    _ID = World.current.blockIDByName[lowerBlock];
                }
            }

            // Only ID 0 positions are tree candidates, and the tree's own UseHere narrows them
            // further.
            if (_ID == 0)
            {
                // The indexer throws if no structure is registered under "DefaultTree".
                var _tree = BlockGen.structureByName["DefaultTree"];

                // A three-dimensional sample at treeScale frequency; a larger treeScale changes
                // the noise faster between neighbouring positions.
                var _treeNoise = noiseGen.GetNoise(P.x * treeScale, P.y * treeScale, P.z * treeScale);
                // TryAdd then overwrite stores the sample whether or not the key exists, changing
                // the caller's dictionary for later readers.
                if (!noiseByName.TryAdd("Trees", _treeNoise))
                {
                    noiseByName["Trees"] = _treeNoise;
                }
                // Matching tree blocks are appended to the caller's list through the ref parameter
                // instead of being returned; the block ID returned here stays 0.
                if (_tree.UseHere(P, noiseByName, height))
                {
                    var _IDPosArray = _tree.GetBlockIDs(P, noiseGen, noiseByName, height);
                    for (int i = 0; i < _IDPosArray.Length; i++)
                    {
                        structures.Add(_IDPosArray[i]);
                    }
                }
            }

            return _ID;
        }
    }
}
