// The player's biome check works with the world's seed and reports a change of biome once.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BiomeCheckTests
{
    // The biome BlockGen gives at p with a noise of this seed, worked out afresh (not from BlockGen's per-column cache).
    internal static string BiomeAt(Vector3 p, int seed)
    {
        FastNoiseLite noise = new FastNoiseLite(seed);
        Dictionary<string, float> n = new Dictionary<string, float>();
        foreach (World.NoiseInfo info in World.current.noises)
            n[info.name] = BlockGen.GetNoise(info.TwoD ? new Vector3(p.x, 0, p.z) : p, noise, info.name);
        return BlockGen.BiomeToUse(p, noise, n, BlockGen.HeigthByNoise(n["Height"])).GetType().Name;
    }

    // With seed 7 the player reports the world's biome at a place of another biome, where seed 0 would give another
    // answer; biomeChanged runs once on the way in and not again while the player stands there.
    [Fact]
    public void PlayerReportsWorldBiomeAndChangesOnce()
    {
        using TestGame game = new TestGame();
        game.Play(seed: 7);
        game.Run("frames 1");
        VoxelPlayerController vpc = VoxelPlayerController.current;
        string start = PlayerController.current.biome;
        Assert.Equal(BiomeAt(Floor(vpc.transform.position), 7), start);

        Vector3 target = Enumerable.Range(4, 200).Select(i => Surface(i * 16 + 8)).First(p =>
            BiomeAt(Floor(p), 7) != start && BiomeAt(Floor(p), 0) != BiomeAt(Floor(p), 7));
        int calls = 0;
        System.Action<string> changed = vpc.biomeChanged;
        vpc.biomeChanged = name => { calls++; changed(name); };

        vpc.transform.position = target;
        game.Run("frames 1");
        Assert.Equal(BiomeAt(Floor(target), World.current.seed), PlayerController.current.biome);
        Assert.Equal(1, calls);
        game.Run("frames 60");
        Assert.Equal(1, calls);
        Assert.Equal(Floor(target), Floor(vpc.transform.position));
        // The world's top block there is that biome's.
        Assert.True(World.current.GetChunk(target, out Chunk chunk) && chunk.rendered);
        string top = World.current.blocks[World.current.GetBlockID(Floor(target) + Vector3.down, null)].name;
        Assert.Equal(PlayerController.current.biome, new Dictionary<string, string>
            { ["Grass"] = "GrassLands", ["Sand"] = "Desert", ["Dark Dirt"] = "Dark", ["Snow"] = "Mountain", ["Stone"] = "Mountain" }[top]);
    }

    static Vector3 Floor(Vector3 p) => new Vector3(Mathf.Floor(p.x), Mathf.Floor(p.y), Mathf.Floor(p.z));

    // Where the player stands at x on the line z = 0.5 (World's spawn height above the top block).
    static Vector3 Surface(int x) => new Vector3(x + 0.5f, BlockGen.HeigthByNoise(BlockGen.GetNoise(new Vector3(x, 0, 0), null, "Height")) + 1.67f, 0.5f);
}
