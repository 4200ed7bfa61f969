using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class WorldTests
{
    // The loading screen counts chunks down and closes; the chunks around the player come from the data
    // (a biome edited in the data shows at the spawn, trees from the structures stand); far chunks are pooled
    // into Saves/Chunks when the player moves away and read back, with a change kept, when the player returns.
    [Fact]
    public void StreamsChunksFromTheDataAndSavesThem()
    {
        using TestGame game = new TestGame();
        string biome = game.Data + "Biomes/GrassLands.txt";
        File.WriteAllText(biome, File.ReadAllText(biome).Replace("\"Grass\"", "\"Gold Block\""));
        game.Settings();
        game.Load(1);
        VoxelPlayerController vpc = PlayerSteps.P;
        TMP_Text loading = vpc.loadingScreen.transform.GetChild(0).GetComponent<TMP_Text>();
        var counts = new List<int>();
        for (int i = 0; i < 600 && vpc.loadingScreen.activeSelf; i++)
        {
            counts.Add(int.Parse(loading.text.Split(' ').Last()));
            game.Run("frames 1");
        }
        Assert.False(vpc.loadingScreen.activeSelf);
        Assert.False(vpc.paused);
        Assert.True(counts.Max() > 0);
        Assert.Equal(0, counts.Last());

        Vector3 home = ChunkInfo.chunkPosByGlobalPos(vpc.transform.position);
        for (int x = -1; x <= 1; x++)
            for (int y = -1; y <= 1; y++)
                for (int z = -1; z <= 1; z++)
                    Assert.True(World.current.chunkByPos[home + new Vector3(x, y, z) * 16].rendered);
        Assert.Equal("Gold Block", PlayerSteps.Block(vpc.transform.position - new Vector3(0, 1.5f, 0)));
        Assert.Contains(World.current.chunkByPos.Values, c => c.blockIDs.ToArray().Contains(World.current.blockIDByName["Oak Log"]));

        Vector3 changed = home + new Vector3(3, 5, 3);
        Assert.NotEqual("Diamond Ore", PlayerSteps.Block(changed));
        PlayerSteps.ChunkAt(changed).PlaceBlock(PlayerSteps.Index(changed), World.current.blockIDByName["Diamond Ore"]);
        string file = game.Saves + "Chunks/" + Vector3Int.FloorToInt(home);
        Assert.False(File.Exists(file));

        Unity.Collections.NativeArray<int> homeIDs = World.current.chunkByPos[home].blockIDs;
        Vector3 spawn = vpc.transform.position; // moved as World.Start places a loaded player (walking is tested in PlayerTests)
        vpc.transform.position = spawn + new Vector3(64, 0, 0);
        game.Run("frames 120");
        Assert.False(World.current.chunkByPos.ContainsKey(home));
        Assert.True(File.Exists(file));
        Assert.False(homeIDs.IsCreated); // the pooled chunk's array is freed
        Assert.Contains("Diamond Ore", File.ReadAllText(file));

        vpc.transform.position = spawn;
        game.Run("frames 120");
        Assert.True(World.current.chunkByPos[home].rendered);
        Assert.Equal("Diamond Ore", PlayerSteps.Block(changed));
    }
}
