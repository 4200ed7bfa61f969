/*
 * Opens the editor scene, edits the GrassLands biome through its fields and checks the saved JSON
 * on disk. It then checks that choosing the empty entry changes nothing: it prints nothing, shows
 * no fields, rewrites no file and creates none.
 */
using System;
using System.IO;
using Xunit;

public class EditorTests
{
    // Choose a biome file, edit a text field, a slider and a number, save its JSON; the empty choice does nothing.
    [Fact]
    public void EditsAndSavesABiomeFile()
    {
        using TestGame game = new TestGame();
        game.Load(2);
        // game.Data is the data folder the editor reads and writes for this test game.
        string path = game.Data + "Biomes/GrassLands.txt";
        game.Run("choose File GrassLands.txt", "frames 1");
        Assert.Contains("field Organic Block: Grass", game.Show());
        game.Run("type \"Organic Block\" Sand", "slide \"Max Heat Noise\" 0.25", "type \"Tree Noise Scale\" 30", "click Save");
        string saved = File.ReadAllText(path);
        Assert.Contains("\"organicBlock\": \"Sand\"", saved);
        Assert.Contains("\"maxHeat\": 0.25", saved);
        Assert.Contains("\"treeScale\": 30.0", saved);
        Assert.Contains("\"topSoilBlock\": \"Dirt\"", saved);

        string[] files = Directory.GetFiles(game.Data + "Biomes/");
        // Console output is captured so the empty choice can be shown to print nothing; the
        // finally block restores the console even if Run throws.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { game.Run("choose File \"\"", "frames 1"); }
        finally { Console.SetOut(console); }
        Assert.Equal("", output.ToString());
        Assert.DoesNotContain("field ", game.Show());
        Assert.Equal(saved, File.ReadAllText(path));
        // The set of file names is unchanged, so no file was created for the empty name.
        Assert.Equal(files, Directory.GetFiles(game.Data + "Biomes/"));
    }
}
