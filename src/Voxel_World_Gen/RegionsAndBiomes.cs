/*
 * Regions choose a biome for each block position, and structures turn a noise hit at a surface
 * anchor into a list of positioned block IDs. Each region's Start matches its requiredBiomes names
 * against the biomes' runtime type names, and GetBiome then asks every matched biome UseHere in
 * list order. Each structure's SetStructure fills its cached block IDs and template from
 * World.current.blockIDByName, so it must run before GetBlockIDs. Chest and furnace data register
 * a JSON snapshot in their chunk's TIDs on Create and write their state back on Destroyed. Editor
 * fields come from prefabs built by CreateUIHelper, and CreateUI callbacks on UIEvent.editHappend
 * copy edited slider or text values back into fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Linq;
using TMPro;
using System.Collections.Concurrent;

namespace Voxel_World_Gen
{
    /// <summary>
    /// Selects a biome for positions with y at or above -20, letting the last matching entry in
    /// requiredBiomes win.
    /// </summary>
    public class AboveGround : IRegion
    {
        /// <summary>
        /// Filled only by Start; keys are entries of requiredBiomes, values the biome whose runtime
        /// type name equals that entry.
        /// </summary>
        public Dictionary<string, IBiome> biomeByName = new Dictionary<string, IBiome>();
        /// <summary>
        /// Order matters: GetBiome keeps the last matching entry, so later names take priority over
        /// earlier ones.
        /// </summary>
        public string[] requiredBiomes;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so two biomes with the same type name, or a
        /// name listed twice in requiredBiomes, makes Start fail part-way.
        /// </summary>
        public void Start(IBiome[] biomes)
        {
            foreach (var _biome in biomes)
            {
                foreach (var _requiredBiome in requiredBiomes)
                {
                    if (_biome.GetType().Name == _requiredBiome)
                    {
                        biomeByName.Add(_requiredBiome, _biome);
                    }
                }
            }

            // A missing biome is only logged; GetBiome skips it through the ContainsKey check.
            foreach (var _reqBiome in requiredBiomes)
            {
                if (!biomeByName.ContainsKey(_reqBiome))
                {
                    Debug.Log(GetType().Name + " Did not receive " + _reqBiome);
                }
            }
        }

        public IBiome GetBiome(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            // Positions below -20 belong to no above-ground biome, so the caller gets null.
            if (P.y < -20)
            {
                return null;
            }

            IBiome _chosenBiome = null;
            // The loop never breaks: with requiredBiomes ["DefaultDesert", "DefaultGrassLands"]
            // and both UseHere true, the grasslands biome is returned.
            for (int i = 0; i < requiredBiomes.Length; i++)
            {
                if (biomeByName.ContainsKey(requiredBiomes[i]) && biomeByName[requiredBiomes[i]].UseHere(P, noiseByName, height))
                {
                    _chosenBiome = biomeByName[requiredBiomes[i]];
                }
            }

            // Null when no biome accepted the position.
            return _chosenBiome;
        }
    }

    /// <summary>
    /// Selects a biome for positions deeper than World.minDepthForAboveBiomes below the surface,
    /// falling back to the first required biome when none matches.
    /// </summary>
    public class UnderGround : IRegion
    {
        public Dictionary<string, IBiome> biomeByName = new Dictionary<string, IBiome>();
        public string[] requiredBiomes;
        public static ConcurrentDictionary<Vector2, string> biomeIDByYPos = new ConcurrentDictionary<Vector2, string>();

        public void Start(IBiome[] biomes)
        {
            foreach (var _biome in biomes)
            {
                foreach (var _requiredBiome in requiredBiomes)
                {
                    if (_biome.GetType().Name == _requiredBiome)
                    {
                        biomeByName.Add(_requiredBiome, _biome);
                    }
                }
            }

            foreach (var _reqBiome in requiredBiomes)
            {
                if (!biomeByName.ContainsKey(_reqBiome))
                {
                    Debug.Log(GetType().Name + " Did not receive " + _reqBiome);
                }
            }
        }

        public IBiome GetBiome(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            // With height 64 and a minimum depth of 3, any y of 61 or more gets null, leaving that
            // band to the above-ground biomes.
            if (P.y >= height - World.minDepthForAboveBiomes)
            {
                return null;
            }

            // The literal "null" marks that no biome has matched yet; the check below handles both
            // it and a real null.
            string _biomeName = "null";
            for (int i = 0; i < requiredBiomes.Length; i++)
            {
                if (biomeByName.ContainsKey(requiredBiomes[i]) && biomeByName[requiredBiomes[i]].UseHere(P, noiseByName, height))
                {
                    _biomeName = requiredBiomes[i];
                }
            }
            // The fallback indexes requiredBiomes[0], so the array must hold at least one name.
            if (_biomeName == "null" || _biomeName == null)
            {
                _biomeName = requiredBiomes[0];
            }

            // GetValueOrDefault gives null if the fallback name was never resolved by Start.
            return biomeByName.GetValueOrDefault(_biomeName);
        }
    }

    /// <summary>
    /// A leaf structure whose shape and leaf type come from two noise samples at the anchor.
    /// </summary>
    public class Bush : IStructure
    {
        public float minBushNoise;
        public IDPosition[] NPC;
        private int oakLeaf;
        private int birchLeaf;
        private int bloodLeaf;
        /// <summary>
        /// Each template offset is lowered one block, so a template row at y = 0 lands at P.y - 1;
        /// an unknown block name makes the indexer throw KeyNotFoundException.
        /// </summary>
        public void SetStructure(NamePositionCollection NPC)
        {
            this.NPC = new IDPosition[NPC.namesAndPositions.Count];
            for (int i = 0; i < NPC.namesAndPositions.Count; i++)
            {
                this.NPC[i] = new IDPosition(NPC.namesAndPositions[i].position + Vector3.down, World.current.blockIDByName[NPC.namesAndPositions[i].name]);
            }
            // The threshold is reset here, replacing any value held before this call.
            minBushNoise = 0.93f;
            oakLeaf = World.current.blockIDByName["Oak Leaf"];
            birchLeaf = World.current.blockIDByName["Birch Leaf"];
            bloodLeaf = World.current.blockIDByName["Blood Leaf"];
        }

        /// <summary>
        /// The new instance has default fields until SetStructure runs on it.
        /// </summary>
        public IStructure Create()
        {
            return new Bush();
        }

        /// <summary>
        /// The callback reads the Slider at child 2 and writes its label at child 1, matching the
        /// layout NoiseSlider builds.
        /// </summary>
        public void CreateUI()
        {
            var _maxMN = CreateUIHelper.NoiseSlider("Max Tree Noise", minBushNoise);
            _maxMN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                minBushNoise = _maxMN.GetChild(2).GetComponent<Slider>().value;
                _maxMN.GetChild(1).GetComponent<TMP_Text>().text = minBushNoise.ToString();
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        /// <summary>
        /// Passes only when "Bush" noise exists, the truncated y is exactly one above the surface
        /// height and the noise reaches minBushNoise; with height 40 only y values that truncate to
        /// 41 qualify.
        /// </summary>
        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            float _bushNoise;

            if (!noiseByName.TryGetValue("Bush", out _bushNoise))
            {
                Debug.Log("Bush noise not present");
                return false;
            }
            if ((int)P.y != height + 1)
            {
                return false;
            }

            if (_bushNoise < minBushNoise)
            {
                return false;
            }

            return true;
        }

        public IDPosition[] GetBlockIDs(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            IDPosition[] _NPC;

            // The low frequency sample picks the leaf type and the high frequency one picks the
            // shape, so neighbouring bushes can differ in shape while leaf type changes slowly.
            var _rotationNoise = noiseGen.GetNoise(P.x * 0.5f, P.z * 0.5f);
            var _bushTypeNoise = noiseGen.GetNoise(P.x * 20f, P.z * 20f);

            // Shape by noise: at most 0 gives one leaf; above 0 up to 0.4 gives P and P + left;
            // above 0.4 up to 0.8 gives P and P + back; above 0.8 uses the full template. Noise
            // 0.5 yields P and P + back.
            if (_bushTypeNoise <= 0)
            {
                _NPC = new IDPosition[1] { new IDPosition(P, oakLeaf) } ;
            }
            else if (_bushTypeNoise <= 0.8f)
            {
                bool _extended = false;
                if (_bushTypeNoise > 0.4f)
                {
                    _extended = true;
                }

                _NPC = new IDPosition[2]{new IDPosition(P, oakLeaf), new IDPosition(P + (_extended ? Vector3.back : Vector3.left), oakLeaf)};
            }
            else
            {
                _NPC = new IDPosition[NPC.Length];
                for (int i = 0; i < NPC.Length; i++)
                {
                    _NPC[i] = new IDPosition(P + NPC[i].position, NPC[i].ID);
                }
            }

            // Below -0.6 every block becomes birch leaf and above 0.6 blood leaf, including
            // non-leaf template blocks; between them the IDs stay as set above.
            if (_rotationNoise < -0.6)
            {
                for (int i = 0; i < _NPC.Length; i++)
                {
                    _NPC[i].ID = birchLeaf;
                }
            }
            else if (_rotationNoise > 0.6)
            {
                for (int i = 0; i < _NPC.Length; i++)
                {
                    _NPC[i].ID = bloodLeaf;
                }
            }

            return _NPC;
        }
    }
    /// <summary>
    /// A one-block-wide column whose height grows with the "Cacti" noise.
    /// </summary>
    public class Cactus : IStructure
    {
        public float minCactiNoise;
        public int minHeight;
        public int maxHeight;

        private int cactiID;
        /// <summary>
        /// The template argument is ignored; only thresholds, heights and the cactus block ID are
        /// set.
        /// </summary>
        public void SetStructure(NamePositionCollection NPC)
        {
            minCactiNoise = 0.9f;
            minHeight = 3;
            maxHeight = 5;
            cactiID = World.current.blockIDByName["Cactus"];
        }

        public IStructure Create()
        {
            return new Cactus();
        }

        public void CreateUI()
        {
            var _maxMN = CreateUIHelper.NoiseSlider("Max Tree Noise", minCactiNoise);
            _maxMN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                minCactiNoise = _maxMN.GetChild(2).GetComponent<Slider>().value;
                _maxMN.GetChild(1).GetComponent<TMP_Text>().text = minCactiNoise.ToString();
            };

        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            float _cactiNoise;
            if (!noiseByName.TryGetValue("Cacti", out _cactiNoise))
            {
                Debug.Log("Cacti noise not present");
                return false;
            }

            if ((int)P.y != height + 1)
            {
                return false;
            }

            if (_cactiNoise < minCactiNoise)
            {
                return false;
            }

            return true;
        }

        public IDPosition[] GetBlockIDs(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            // InverseLerp clamps to 0..1 and the cast truncates: with threshold 0.9, noise 0.945
            // gives 0.5, then Lerp(3, 5, 0.5) = 4 blocks; only noise of 0.99 or more reaches 5.
            // The indexer throws if "Cacti" is absent, which UseHere has already checked.
            int _cactiHeight = (int)Mathf.Lerp(minHeight, maxHeight, Mathf.InverseLerp(minCactiNoise, 0.99f, noiseByName["Cacti"]));
            IDPosition[] cacti = new IDPosition[_cactiHeight];

            // Stacks blocks upward starting at the anchor itself.
            for (int y = 0; y < _cactiHeight; y++)
            {
                cacti[y] = new IDPosition(P + new Vector3(0, y, 0), cactiID);
            }

            return cacti;
        }
    }
    /// <summary>
    /// A template structure placed 20 blocks above its anchor when "ElMags" noise is at least
    /// 0.9925.
    /// </summary>
    public class ElMag : IStructure
    {
        public float minElMagNoise;
        public IDPosition[] NPC;
        /// <summary>
        /// Offsets are lowered one block and block names resolved as in Bush.SetStructure.
        /// </summary>
        public void SetStructure(NamePositionCollection NPC)
        {
            this.NPC = new IDPosition[NPC.namesAndPositions.Count];
            for (int i = 0; i < NPC.namesAndPositions.Count; i++)
            {
                this.NPC[i] = new IDPosition(NPC.namesAndPositions[i].position + Vector3.down, World.current.blockIDByName[NPC.namesAndPositions[i].name]);
            }
            minElMagNoise = 0.9925f;
        }

        public IStructure Create()
        {
            return new ElMag();
        }

        public void CreateUI()
        {
            var _maxMN = CreateUIHelper.NoiseSlider("Max Tree Noise", minElMagNoise);
            _maxMN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                minElMagNoise = _maxMN.GetChild(2).GetComponent<Slider>().value;
                _maxMN.GetChild(1).GetComponent<TMP_Text>().text = minElMagNoise.ToString();
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            float _elMagNoise;

            if (!noiseByName.TryGetValue("ElMags", out _elMagNoise))
            {
                Debug.Log("ElMags noise not present");
                return false;
            }
            if ((int)P.y != height + 1)
            {
                return false;
            }

            if (_elMagNoise < minElMagNoise)
            {
                return false;
            }

            return true;
        }

        public IDPosition[] GetBlockIDs(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            // Vector3 is a struct, so raising this copy does not move the caller's position.
            P.y += 20;
            IDPosition[] _NPC = new IDPosition[NPC.Length];
            for (int i = 0; i < NPC.Length; i++)
            {
                _NPC[i] = new IDPosition(P + NPC[i].position, NPC[i].ID);
            }

            return _NPC;
        }
    }
    /// <summary>
    /// A template tree that can be recoloured into a birch or blood variant by low frequency noise.
    /// </summary>
    public class Tree : IStructure
    {
        public float minTreeNoise;
        public IDPosition[] NPC;
        private int oakLeaf;
        private int oakLog;
        private int birchLeaf;
        private int birchLog;
        private int bloodLeaf;
        private int bloodLog;
        /// <summary>
        /// Offsets are lowered one block so a template row at y = 0 sits at P.y - 1.
        /// </summary>
        public void SetStructure(NamePositionCollection NPC)
        {
            this.NPC = new IDPosition[NPC.namesAndPositions.Count];
            for (int i = 0; i < NPC.namesAndPositions.Count; i++)
            {
                this.NPC[i] = new IDPosition(NPC.namesAndPositions[i].position + Vector3.down, World.current.blockIDByName[NPC.namesAndPositions[i].name]);
            }
            minTreeNoise = 0.96f;
            oakLog = World.current.blockIDByName["Oak Log"];
            oakLeaf = World.current.blockIDByName["Oak Leaf"];
            birchLog = World.current.blockIDByName["Birch Log"];
            birchLeaf = World.current.blockIDByName["Birch Leaf"];
            bloodLog = World.current.blockIDByName["Blood Log"];
            bloodLeaf = World.current.blockIDByName["Blood Leaf"];
        }

        public IStructure Create()
        {
            return new Tree();
        }

        public void CreateUI()
        {
            var _maxMN = CreateUIHelper.NoiseSlider("Max Tree Noise", minTreeNoise);
            _maxMN.GetComponent<UIEvent>().editHappend += (_t) =>
            {
                minTreeNoise = _maxMN.GetChild(2).GetComponent<Slider>().value;
                _maxMN.GetChild(1).GetComponent<TMP_Text>().text = minTreeNoise.ToString();
            };
        }

        public string ToJson()
        {
            return JsonUtility.ToJson(this, true);
        }

        public bool UseHere(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            float _treeNoise;
            if (!noiseByName.TryGetValue("Trees", out _treeNoise))
            {
                Debug.Log("Trees noise not present");
                return false;
            }
            if ((int)P.y != height + 1)
            {
                return false;
            }

            if (_treeNoise < minTreeNoise)
            {
                return false;
            }

            return true;
        }

        public IDPosition[] GetBlockIDs(Vector3 P, FastNoiseLite noiseGen, Dictionary<string, float> noiseByName, int height)
        {
            IDPosition[] _NPC = new IDPosition[NPC.Length];
            // Sampled at half scale, so nearby trees tend to share a variant.
            var rotationNoise = noiseGen.GetNoise(P.x * 0.5f, P.z * 0.5f);

            for (int i = 0; i < NPC.Length; i++)
            {
                _NPC[i] = new IDPosition(P + NPC[i].position, NPC[i].ID);
            }

            // Every oak log becomes the variant's log and every other block its leaf, so the
            // template should hold only oak logs and leaves to keep its shape readable.
            if (rotationNoise < -0.6)
            {
                for (int i = 0; i < _NPC.Length; i++)
                {
                    if (_NPC[i].ID == oakLog)
                    {
                        _NPC[i].ID = birchLog;
                    }
                    else
                    {
                        _NPC[i].ID = birchLeaf;
                    }
                }
            }
            else if (rotationNoise > 0.6)
            {
                for (int i = 0; i < _NPC.Length; i++)
                {
                    if (_NPC[i].ID == oakLog)
                    {
                        _NPC[i].ID = bloodLog;
                    }
                    else
                    {
                        _NPC[i].ID = bloodLeaf;
                    }
                }
            }

            return _NPC;
        }
    }

    

    /// <summary>
    /// Type Index Data - These are to be used in conjunction with BLOCKS - tell what kind of data is contained in certain indexes of a chunk
    /// </summary>
    #region typeIndexData

    [Serializable]
    public class ChestData : ITypeIndexData
    {
        /// <summary>
        /// The items inside a chest, if you change the length of this array within the ui, this will occur an exception
        /// </summary>
        public ItemNameAndQuantity[] items;

        /// <summary>
        /// Called when this data is placed withing world
        /// </summary>
        /// <param name="pos"> the pos to add the data towards</param>
        public void Create(Vector3 pos)
        {
            // Any array not exactly 10 slots long is replaced by 10 empty slots, discarding its
            // contents.
            if (items == null || items.Length != 10)
            {
                items = new ItemNameAndQuantity[10];
            }
            // The chunk origin comes from the global position and the in-chunk index from the
            // offset to it; the entry carries the type name, a JSON snapshot and the live object.
            World.current.chunkByPos[ChunkInfo.chunkPosByGlobalPos(pos)].TIDs.Add(new TypeIndexData(GetType().Name, ChunkInfo.indexByLocalPos(pos - ChunkInfo.chunkPosByGlobalPos(pos)), JsonUtility.ToJson(this), this));
        }

        /// <summary>
        /// Called when the data is supposed to be destroyed
        /// </summary>
        /// <param name="pos"> The pos in global coordinates based</param>
        /// <param name="TID"> The Type Index Data</param>
        public void Destroyed(Vector3 pos, ref TypeIndexData TID)
        {
            // Written through ref so the stored entry keeps the state at the moment of removal.
            TID.data = JsonUtility.ToJson(this);
        }

    }

    [Serializable]
    public class FurnaceData : ITypeIndexData
    {
        /// <summary>
        /// Fuel item
        /// </summary>
        public ItemNameAndQuantity fuelItem;
        /// <summary>
        /// Smeltable Item
        /// </summary>
        public ItemNameAndQuantity smeltItem;
        /// <summary>
        /// Output of smelted item
        /// </summary>
        public ItemNameAndQuantity prodItem;
        /// <summary>
        /// Time left to smelt
        /// </summary>
        public float prodTimeSmelting;
        /// <summary>
        /// Time left for fuel
        /// </summary>
        public float fuelTimeLeft;

        /// <summary>
        /// Called when this data is placed withing world
        /// </summary>
        /// <param name="pos"> the pos to add the data towards</param>
        public void Create(Vector3 pos)
        {
            // The chunk entry is registered first, then the furnace controller is given the live
            // object.
            World.current.chunkByPos[ChunkInfo.chunkPosByGlobalPos(pos)].TIDs.Add(new TypeIndexData(GetType().Name, ChunkInfo.indexByLocalPos(pos - ChunkInfo.chunkPosByGlobalPos(pos)), JsonUtility.ToJson(this), this));

            FurnaceController.current.AddFurnaceData(pos, this);
        }

        /// <summary>
        /// Called when the data is supposed to be destroyed
        /// </summary>
        /// <param name="pos"> The pos in global coordinates based</param>
        /// <param name="TID"> The Type Index Data</param>
        public void Destroyed(Vector3 pos, ref TypeIndexData TID)
        {
            TID.data = JsonUtility.ToJson(this);
            // The state is saved before the controller drops the furnace, so nothing after this
            // point changes the snapshot.
            FurnaceController.current.RemoveFurnaceData(pos);
        }
    }

    #endregion typeIndexData

    #region EditorHelper

    public static class CreateUIHelper
    {
        /// <summary>
        /// Creates a UI for a string input field for the editors for regions and biomes
        /// </summary>
        public static TMP_InputField StringInputField(string varName, string value)
        {
            EditorController _editController = EditorController.current;
            // The prefab must have a label at child 0 and a TMP_InputField at child 1.
            var _stringInputField = GameObject.Instantiate(_editController.inputFieldPrefab, _editController.UIParent).transform;
            _stringInputField.GetChild(0).GetComponent<TMP_Text>().text = varName;
            _stringInputField.GetChild(1).GetComponent<TMP_InputField>().text = value.ToString();

            return _stringInputField.GetChild(1).GetComponent<TMP_InputField>();
        }


        /// <summary>
        /// Creates a UI for a number input field for the editors for regions and biomes
        /// </summary>
        public static TMP_InputField NumberInputField(string varName, double value)
        {
            EditorController _editController = EditorController.current;
            var _numberInputField = GameObject.Instantiate(_editController.inputFieldPrefab, _editController.UIParent).transform;
            _numberInputField.GetChild(0).GetComponent<TMP_Text>().text = varName;
            // The number becomes text here; callers read it back with int.Parse or float.Parse,
            // which throw on text that is not a number.
            _numberInputField.GetChild(1).GetComponent<TMP_InputField>().text = value.ToString();

            return _numberInputField.GetChild(1).GetComponent<TMP_InputField>();
        }

        /// <summary>
        /// Creates a UI for a slider for the editors for regions and biomes
        /// </summary>
        public static Transform NoiseSlider(string varName, float value)
        {
            EditorController _editController = EditorController.current;
            // The prefab must have the name label at child 0, the value label at child 1 and the
            // Slider at child 2; CreateUI callbacks rely on these indices.
            var _noiseSlider = GameObject.Instantiate(_editController.sliderPrefab, _editController.UIParent).transform;
            var _mainText = _noiseSlider.GetChild(0).GetComponent<TMP_Text>();
            var _valueText = _noiseSlider.GetChild(1).GetComponent<TMP_Text>();
            var _slider = _noiseSlider.GetChild(2).GetComponent<Slider>();

            _mainText.text = varName;
            _valueText.text = value.ToString();
            _slider.value = value;

            return _noiseSlider;
        }
    }

    #endregion EditorHelper

    #region FileEditor

    /// <summary>
    /// Loads regions either from files through FileEditor or from Resources, building each region's
    /// type from its file name.
    /// </summary>
    public struct RegionFileEditor
    {
        public FileEditor editor;

        public FileInfo[] GetFiles(string filePath)
        {
            return editor.GetFiles(filePath);
        }
        public IRegion Read(string filePath, string fileName)
        {
            // The type name is the file name without extension in this namespace, so
            // "AboveGround.json" builds Voxel_World_Gen.AboveGround; a name that resolves to no
            // type leaves Type.GetType returning null.
            var _region = Activator.CreateInstance(Type.GetType("Voxel_World_Gen." + Path.GetFileNameWithoutExtension(fileName)));
            // FromJsonOverwrite fills the instance's public fields, such as requiredBiomes.
            JsonUtility.FromJsonOverwrite(editor.Read(filePath, fileName), _region);
            return _region as IRegion;
        }

        public IRegion[] Read()
        {
            // Resources TextAsset names carry no extension, so each name is used directly as the
            // type name.
            TextAsset[] _regionFiles = Resources.LoadAll<TextAsset>("Data/Regions");
            List<IRegion> _chosenRegions = new List<IRegion>();
            foreach (var _regionFile in _regionFiles)
            {
                var _region = Activator.CreateInstance(Type.GetType("Voxel_World_Gen." + _regionFile.name));
                JsonUtility.FromJsonOverwrite(_regionFile.text, _region);
                // An instance that does not implement IRegion is added as null.
                _chosenRegions.Add(_region as IRegion);
            }

            return _chosenRegions.ToArray();
        }

        public void Write(IRegion file, string filePath, string fileName)
        {
            editor.Write(JsonUtility.ToJson(file, true), filePath, fileName);
        }
    }

    #endregion FileEditor

    #region Extra

    /// <summary>
    /// So when the UI gets edited we can change the variables in scripts
    /// </summary>
    public class UIEvent : MonoBehaviour
    {
        /// <summary>
        /// Subscribers receive the transform of the object carrying this component.
        /// </summary>
        public Action<Transform> editHappend;

        public void Edit()
        {
            // The null-conditional call makes Edit a no-op when nothing is subscribed.
            editHappend?.Invoke(transform);
        }
    }

    #endregion Extra
}
