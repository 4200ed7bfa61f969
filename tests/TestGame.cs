// Runs the game the way play/ does, one test at a time: fresh static state, a copy of the world data and
// a saves folder of its own, a small render distance written to PlayerData.txt as the menu does.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class TestGame : IDisposable
{
    public readonly string Dir;
    public string Saves => Application.persistentDataPath + "/Saves/";
    public string Data => Application.dataPath + "/Resources/Data/";

    public TestGame()
    {
        Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        CopyDir(Path.Combine(AppContext.BaseDirectory, "Resources"), Path.Combine(Dir, "data", "Resources"));
        Application.dataPath = Path.Combine(Dir, "data");
        Application.persistentDataPath = Path.Combine(Dir, "saves");
    }

    // The settings the main menu writes: render distances in chunks, the seed.
    public void Settings(int seed = 5, int xz = 1, int up = 1, int down = 1)
    {
        COFPlayerData pd = new COFPlayerData();
        pd.seed = seed;
        pd.renderDis = new Vector3Int(xz, up, down);
        pd.renderDisUnder = new Vector3Int(xz, up, down);
        new FileEditor().Write(JsonUtility.ToJson(pd, true), Saves, "PlayerData.txt");
    }

    // Builds scene index as a new run of the program would, with the statics a new process starts with.
    public void Load(int scene)
    {
        BlockGen.biomeByName.Clear();
        BlockGen.structureByName.Clear();
        BlockGen.noiseInfoByName.Clear();
        BlockGen.noiseByNameByYPos.Clear();
        Voxel_World_Gen.UnderGround.biomeIDByYPos.Clear();
        World.closing = false;
        UnityEngine.Random.InitState(1);
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    // The game scene with its world loaded (the loading screen gone).
    public void Play(int seed = 5, int xz = 1, int up = 1, int down = 1)
    {
        if (!File.Exists(Saves + "PlayerData.txt")) Settings(seed, xz, up, down);
        Load(1);
        for (int i = 0; i < 2000 && VoxelPlayerController.current.paused; i++) Engine.Frame();
        Assert.False(VoxelPlayerController.current.paused, "the world did not load");
    }

    public void Run(params string[] lines)
    {
        foreach (string line in lines) Commands.Run(line);
    }

    public string Show() => Commands.Show();

    public void Quit()
    {
        if (!Engine.Quit) Application.Quit();
    }

    public void Dispose()
    {
        Quit();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }

    static void CopyDir(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }
}
