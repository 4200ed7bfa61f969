// The shipped world data: what BlockGen makes of it after World.Start, and the height and region rules.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Voxel_World_Gen;
using Xunit;

/// <summary>
/// The tests share one static noise that Start rebuilds, so every test calls Start before using the
/// helpers below, and these helpers read World.current and BlockGen from that load.
/// </summary>
public class WorldDataTests
{
    /// <summary>
    /// Built from the loaded world's seed in Start. Helpers called before Start, or after a later
    /// Start with other data, would sample a null or outdated noise.
    /// </summary>
    static FastNoiseLite noise;
    static string Name(int id) => World.current.blocks[id].name;
    /// <summary>
    /// Samples the "Height" noise at y = 0 for the column (x, z) and turns it into a surface block
    /// height through the game's own height steps.
    /// </summary>
    static int Height(float x, float z) => BlockGen.HeigthByNoise(BlockGen.GetNoise(new Vector3(x, 0, z), noise, "Height"));

    static string Block(Vector3 p, List<IDPosition> structures = null)
    {
        // BlockID adds structure blocks to the list it is given by ref. A fresh list gives it
        // somewhere to write when the caller does not want those entries.
        structures ??= new List<IDPosition>();
        return Name(BlockGen.BlockID(p, noise, ref structures));
    }

    static string Biome(Vector3 p)
    {
        Dictionary<string, float> n = BlockGen.CreateNoiseByName(p, noise);
        // The noise values are built once and their "Height" entry gives the column's surface
        // height. BiomeToUse therefore judges p against that surface, and the biome's class name
        // is returned for comparison.
        return BlockGen.BiomeToUse(p, noise, n, BlockGen.HeigthByNoise(n["Height"])).GetType().Name;
    }

    // Columns of a 128 x 128 square around the spawn, every other block.
    static IEnumerable<(int x, int z)> Columns() =>
        from x in Enumerable.Range(-32, 64) from z in Enumerable.Range(-32, 64) select (x * 2, z * 2);

    static TestGame Start(System.Action<string> editData = null)
    {
        TestGame game = new TestGame();
        // The edit runs on the data folder before Settings and Load, so the world reads the edited
        // files. Data ends in a separator, as the paths built from it show.
        editData?.Invoke(game.Data);
        game.Settings();
        game.Load(1);
        // Rebuilt after Load so the helpers sample with the seed the loaded world carries.
        noise = new FastNoiseLite(World.current.seed);
        return game;
    }

    // GrassLands soil, trees where the tree noise allows them, cacti in deserts, ore under ground, Floor's rock at
    // -110 and Void's onyx and diamonds below -120.
    [Fact]
    public void ShippedDataMakesEachBiomesBlocks()
    {
        using TestGame game = Start();
        int grass = 0, trees = 0, cacti = 0;
        foreach ((int x, int z) in Columns())
        {
            int h = Height(x, z);
            Vector3 top = new Vector3(x, h, z), above = top + Vector3.up;
            string biome = Biome(top);
            if (biome == "GrassLands")
            {
                Assert.Equal(("Grass", "Dirt"), (Block(top), Block(top + Vector3.down)));
                grass++;
            }
            List<IDPosition> s = new List<IDPosition>();
            Assert.Equal("Air", Block(above, s));
            // Repeats the tree rule from the same noise at coordinates scaled by 50 against 0.96.
            // For example, column (2, 4) with surface 40 samples (100, 2050, 200).
            bool tree = biome == "GrassLands" && noise.GetNoise(x * 50f, (h + 1) * 50f, z * 50f) >= 0.96f;
            Assert.Equal(tree, s.Any(b => b.position == above && Name(b.ID).EndsWith(" Log")));
            if (tree)
            {
                // Single requires exactly one structure entry five blocks above the log's base,
                // and that entry must be a leaf.
                Assert.EndsWith(" Leaf", Name(s.Single(b => b.position == above + new Vector3(0, 5, 0)).ID));
                trees++;
            }
            if (s.Any(b => Name(b.ID) == "Cactus"))
            {
                Assert.Equal("Desert", biome);
                cacti++;
            }
        }
        // These minimums show the square actually reached grass, trees and cacti, so the checks on
        // each column above were not met by never running.
        Assert.True(grass > 100 && trees > 0 && cacti > 0, $"grass {grass}, trees {trees}, cacti {cacti}");

        // Columns walks x in the outer loop, so its first 400 entries cover x from -64 to -52. At
        // three depths each, that gives 1200 block names.
        string[] under = Columns().Take(400).SelectMany(c => new[] { -40, -60, -80 }.Select(y => Block(new Vector3(c.x, y, c.z)))).ToArray();
        Assert.Contains("Iron Ore", under);
        Assert.Contains("Coal Ore", under);
        Assert.All(under, b => Assert.Contains(b, new[] { "Stone", "Iron Ore", "Coal Ore", "Air" }));

        // At y = -110 the block depends on the column's raw height noise: above -0.5 it is Lava
        // Rock, otherwise Onyx.
        foreach ((int x, int z) in Columns().Take(200))
            Assert.Equal(BlockGen.GetNoise(new Vector3(x, 0, z), noise, "Height") > -0.5f ? "Lava Rock" : "Onyx", Block(new Vector3(x, -110, z)));
        string[] deep = Columns().Take(400).SelectMany(c => new[] { -125, -140 }.Select(y => Block(new Vector3(c.x, y, c.z)))).ToArray();
        Assert.Contains("Onyx", deep);
        Assert.Contains("Diamond Ore", deep);
        Assert.All(deep, b => Assert.Contains(b, new[] { "Onyx", "Diamond Ore", "Air" }));
    }

    // A region list of DefaultRainShadow alone: surface biomes above the ground (its second biome where none fits),
    // its first biome under ground.
    [Fact]
    public void RainShadowPicksSurfaceAboveAndFirstUnder()
    {
        using TestGame game = Start(data =>
        {
            // Emptying Regions leaves the rain shadow as the only region, which Assert.Single then
            // checks.
            foreach (string file in Directory.GetFiles(data + "Regions")) File.Delete(file);
            File.WriteAllText(data + "Regions/DefaultRainShadow.txt",
                "{\"requiredBiomes\": [\"DefaultBaseUnder\", \"DefaultGrassLands\", \"DefaultDesert\", \"DefaultMountain\"]}");
        });
        IRegion region = Assert.Single(BlockGen.regions);
        // Stone and Snow both mean the mountain biome. A surface block missing from this map
        // throws on lookup and fails the test.
        Dictionary<string, string> tops = new Dictionary<string, string>
            { ["Grass"] = "DefaultGrassLands", ["Sand"] = "DefaultDesert", ["Snow"] = "DefaultMountain", ["Stone"] = "DefaultMountain" };
        HashSet<string> seen = new HashSet<string>();
        foreach ((int x, int z) in Columns().Take(1000))
        {
            Vector3 top = new Vector3(x, Height(x, z), z);
            string biome = Biome(top);
            string block = Block(top);
            if (block != "Air") Assert.Equal(tops[block], biome);
            seen.Add(biome);
            Assert.Equal("DefaultBaseUnder", Biome(top + new Vector3(0, -10, 0)));
            Assert.Equal("DefaultBaseUnder", Biome(new Vector3(x, -30, z)));
            Assert.Contains(Block(new Vector3(x, -30, z)), new[] { "Stone", "Coal Ore", "Iron Ore", "Diamond Ore", "Air" });
        }
        Assert.Contains("DefaultGrassLands", seen);
        Assert.Contains("DefaultDesert", seen);

        // Moisture and Heat of 2 are meant to match no surface biome, so at the surface (y 40,
        // height 40) the region falls back to its second biome and ten blocks below to its first.
        Dictionary<string, float> none = new Dictionary<string, float> { ["Height"] = 0, ["Moisture"] = 2, ["Heat"] = 2, ["Caves"] = 0 };
        Assert.Equal("DefaultGrassLands", region.GetBiome(new Vector3(0, 40, 0), none, 40).GetType().Name);
        Assert.Equal("DefaultBaseUnder", region.GetBiome(new Vector3(0, 30, 0), none, 40).GetType().Name);

        // A biome the region names but was not given is passed over.
        DefaultRainShadow lost = new DefaultRainShadow { requiredBiomes = new[] { "DefaultBaseUnder", "DefaultGrassLands", "Lost" } };
        // Start resolves the listed names against BlockGen.biomes. "Lost" finds nothing and is
        // passed over.
        lost.Start(BlockGen.biomes);
        Assert.Equal("DefaultGrassLands", lost.GetBiome(new Vector3(0, 40, 0), none, 40).GetType().Name);
    }

    // HeigthByNoise interpolates between height steps (noise above every step's maxNoise takes the lowest step's
    // formula); in AboveGround later biomes win where they match; UnderGround falls back to its first biome.
    [Fact]
    public void HeightStepsAndRegionChoice()
    {
        using TestGame game = Start();
        Assert.Equal(76, BlockGen.HeigthByNoise(0.8f));
        Assert.Equal(55, BlockGen.HeigthByNoise(0.45f));
        Assert.Equal(43, BlockGen.HeigthByNoise(0.2f));
        Assert.Equal(10, BlockGen.HeigthByNoise(-0.7f));
        Assert.Equal(25, BlockGen.HeigthByNoise(1.5f));

        // Fixes the surface at 40. With that, y = 40 is at the surface, y = 10 is under ground,
        // and -110 and -130 reach the deep biomes.
        string At(float y, float height, float moisture, float heat) => BlockGen.BiomeToUse(new Vector3(0, y, 0), noise,
            new Dictionary<string, float> { ["Height"] = height, ["Moisture"] = moisture, ["Heat"] = heat, ["Caves"] = 0 }, 40).GetType().Name;
        Assert.Equal("GrassLands", At(40, 0, 0.5f, 0.5f));
        Assert.Equal("Desert", At(40, 0, -0.5f, 0.5f));
        Assert.Equal("Dark", At(40, 0, 0.5f, -0.5f));
        Assert.Equal("Mountain", At(40, 0.6f, -0.5f, 0.5f));
        Assert.Equal("BaseUnder", At(10, 0, 0.5f, 0.5f));
        Assert.Equal("Floor", At(-110, 0, 0.5f, 0.5f));
        Assert.Equal("Void", At(-130, 0, 0.5f, 0.5f));

        // Floor comes first, so y = 10, which neither deep biome claims, falls back to Floor.
        UnderGround under = new UnderGround { requiredBiomes = new[] { "Floor", "Void" } };
        under.Start(BlockGen.biomes);
        Assert.Equal("Floor", under.GetBiome(new Vector3(0, 10, 0), null, 40).GetType().Name);
        Assert.Equal("Void", under.GetBiome(new Vector3(0, -130, 0), null, 40).GetType().Name);
    }
}
