using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    static bool Live<T>() where T : Component => Engine.Objects.Any(o => o.GetComponent<T>() != null);

    // Render distances clamp to 1..6, the music slider sets the volume, a new seed clears the saves;
    // PlayerData.txt is written when the menu closes; Quit quits.
    [Fact]
    public void SettingsClampClearAndAreWrittenOnClose()
    {
        using TestGame game = new TestGame();
        string chunk = game.Saves + "Chunks/(0, 32, 0)";
        new FileEditor().Write("{}", game.Saves + "Chunks/", "(0, 32, 0)");
        game.Load(0);
        game.Run("type XZ 9", "type Up 0", "type Down 3", "slide Music 0.7", "type Seed 5");
        string shown = game.Show();
        Assert.Contains("field XZ: 6", shown);
        Assert.Contains("field Up: 1", shown);
        Assert.Contains("field Down: 3", shown);
        Assert.Equal(0.7f, Engine.Objects.Single(o => o.name == "Main Menu").GetComponent<AudioSource>().volume);
        Assert.True(File.Exists(chunk)); // the same seed keeps the saves
        game.Run("type Seed 8");
        Assert.False(File.Exists(chunk));
        Assert.False(File.Exists(game.Saves + "PlayerData.txt"));
        game.Run("click Quit");
        Assert.True(Engine.Quit);
        COFPlayerData pd = JsonUtility.FromJson<COFPlayerData>(File.ReadAllText(game.Saves + "PlayerData.txt"));
        Assert.Equal(new Vector3Int(6, 1, 3), pd.renderDis);
        Assert.Equal(8, pd.seed);
        Assert.Equal(0.7f, pd.musicVolume);
    }

    // Play sets the transition's trigger and waits its second before the game scene; Editor leads to scene 2.
    [Fact]
    public void PlayAndEditorGoThroughTheTransition()
    {
        using TestGame game = new TestGame();
        game.Settings();
        game.Load(0);
        Animator transition = SceneLoader.current.transition;
        game.Run("click Play", "frames 55");
        Assert.Equal(new[] { "Start" }, transition.triggers);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        game.Run("frames 10");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Live<World>() && Live<VoxelPlayerController>());
        Assert.False(Live<MainMenuController>());

        game.Load(0);
        game.Run("click Editor", "frames 65");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Live<EditorController>());
    }
}
