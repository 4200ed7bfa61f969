/*
 * Drives the settings that appear in the game scene and the switch between above-ground and
 * underground play. One test types render distances, slides the music and quits, then reads
 * PlayerData.txt. The other writes PlayerData.txt first and then moves the player down, into the
 * Void and back, checking lighting, skybox, fog, render distance, UI text and the music each time.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    // The hand panel's render distance fields are clamped and applied to World, the slider sets the music volume, Quit saves and ends.
    [Fact]
    public void RenderDistanceMusicAndQuit()
    {
        using TestGame game = new TestGame();
        game.Play();
        World w = World.current;
        // Typed values outside the range are clamped, 9 to 6 and 0 to 1, and World takes them at
        // once.
        game.Run("press Inventory", "type XZ 9", "type Up 0");
        Assert.Contains("field XZ: 6", game.Show());
        Assert.Contains("field Up: 1", game.Show());
        Assert.Equal((6, 1), (w.renderDistanceXZ, w.renderDistanceUp));
        game.Run("type XZ 1", "type Down 2", "slide Music 0.6", "frames 60");
        Assert.Equal(0.6f, BGMController.current.musicSource.volume);
        // After 60 frames with Down 2, the chunk 32 units below the camera's chunk is loaded and
        // rendered, while with XZ 1 the chunk 32 units along x is not loaded.
        Assert.True(w.GetChunk(w.camChunk + Vector3.down * 32, out Chunk deep) && deep.rendered);
        Assert.False(w.GetChunk(w.camChunk + new Vector3(32, 0, 0), out _));

        game.Run("click Quit");
        Assert.True(Engine.Quit);
        COFPlayerData pd = JsonUtility.FromJson<COFPlayerData>(File.ReadAllText(game.Saves + "PlayerData.txt"));
        // renderDis holds the XZ, Up and Down values in that order.
        Assert.Equal(new Vector3Int(1, 1, 2), pd.renderDis);
        Assert.Equal(0.6f, pd.musicVolume);
    }

    // Below the surface the sun goes off, the torch on, skybox and fog switch and the underground render distance applies; the Void pauses the music.
    [Fact]
    public void UndergroundAndVoid()
    {
        using TestGame game = new TestGame();
        // Writing PlayerData.txt before Play makes Play skip its default settings, so the
        // underground render distance has Down 2.
        COFPlayerData pd = new COFPlayerData { renderDis = new Vector3Int(1, 1, 1), renderDisUnder = new Vector3Int(1, 1, 2) };
        new FileEditor().Write(JsonUtility.ToJson(pd, true), game.Saves, "PlayerData.txt");
        game.Play();
        VoxelPlayerController vpc = VoxelPlayerController.current;
        AudioSource music = BGMController.current.musicSource;
        // Waits up to 1500 frames for the first track to start.
        for (int i = 0; i < 1500 && !music.isPlaying; i++) game.Run("frames 1");
        Assert.True(music.isPlaying);
        Vector3 surface = vpc.transform.position;
        AssertUnder(false, 1);

        // 25 units below the surface is already underground, so Down switches to 2 and the music
        // keeps playing.
        vpc.transform.position = surface + Vector3.down * 25;
        game.Run("frames 1");
        AssertUnder(true, 2);
        Assert.True(music.isPlaying);

        vpc.transform.position = new Vector3(surface.x, -130, surface.z);
        // At y -130 the biome is Void, and BGMController is disabled with its music stopped.
        game.Run("frames 60");
        Assert.Equal("Void", PlayerController.current.biome);
        Assert.False(music.isPlaying);
        Assert.False(BGMController.current.enabled);

        vpc.transform.position = surface;
        game.Run("frames 1");
        AssertUnder(false, 1);
        Assert.True(BGMController.current.enabled);
    }

    /// <summary>
    /// Checks everything that the underground switch sets: sun and torch, skybox, fog,
    /// renderDistanceDown, its DN text and the panel title.
    /// </summary>
    static void AssertUnder(bool under, int down)
    {
        VoxelPlayerController vpc = VoxelPlayerController.current;
        Assert.Equal(under, !vpc.sun.activeSelf);
        Assert.Equal(under, vpc.torch.activeSelf);
        Assert.Same(under ? vpc.belowGroundSkybox : vpc.aboveGroundSkybox, RenderSettings.skybox);
        Assert.Equal(!under, RenderSettings.fog);
        Assert.Equal(down, World.current.renderDistanceDown);
        Assert.Equal(down.ToString(), PlayerController.current.DN.text);
        Assert.Equal(under ? "Render Distance Low" : "Render Distance", PlayerController.current.title.text);
    }
}
