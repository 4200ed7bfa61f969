/*
 * Changes the world, the inventory and the settings in one session, quits, and then plays again.
 * The test checks that the save files exist and that the position, the broken block, the slot
 * contents and the music and render settings all come back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    // Quitting saves the changed chunks, the player's position and settings and the inventory; the next start restores them.
    [Fact]
    public void QuitSavesAndLoadRestores()
    {
        using TestGame game = new TestGame();
        game.Play();
        VoxelPlayerController vpc = VoxelPlayerController.current;
        InventoryController.current.content.GetChild(3).GetComponent<ItemSlot>().Fill(InventoryController.current.itemByName["Oak Planks"].item, 7);
        // Pitching 45 degrees down puts the highlight on a ground block, and its position is
        // recorded before it is broken.
        game.Run("axis \"Mouse Y\" -45", "frames 1", "axis \"Mouse Y\" 0", "frames 1");
        Vector3 broken = vpc.highlightBlockOBJ.transform.position;
        // Holding Mouse0 for 60 frames breaks the block, which adds a Grass item, and the sideways
        // walk moves the player off x 0.
        game.Run("hold Mouse0", "frames 60", "release Mouse0", "axis Horizontal 1", "frames 30", "axis Horizontal 0", "frames 10");
        // The settings are changed while the inventory panel is open; the second press closes it.
        game.Run("press Inventory", "slide Music 0.4", "type Down 2", "press Inventory");
        Vector3 pos = vpc.transform.position;
        Assert.NotEqual(0, pos.x);
        string slots = Slots(game.Show());
        Assert.Contains("slot Slot 3: Oak Planks x7", slots);
        Assert.Contains("Grass x1", slots);
        game.Quit();
        Assert.NotEmpty(Directory.GetFiles(game.Saves + "Chunks"));
        Assert.True(File.Exists(game.Saves + "Inventory.txt"));

        game.Play();
        vpc = VoxelPlayerController.current;
        // Exact equality: the saved position must come back without any rounding.
        Assert.Equal(pos, vpc.transform.position);
        Assert.True(World.current.GetChunk(broken, out Chunk chunk));
        // The block index comes from the broken position relative to its chunk's transform, and ID
        // 0 is the emptied cell.
        Assert.Equal(0, chunk.blockIDs[ChunkInfo.indexByLocalPos(broken - chunk.transform.position)]);
        Assert.Equal(slots, Slots(game.Show()));
        Assert.Equal(0.4f, BGMController.current.musicSource.volume);
        Assert.Equal(0.4f, PlayerController.current.musicSlider.value);
        Assert.Equal(2, World.current.renderDistanceDown);
    }

    /// <summary>
    /// Keeps only the lines of the Show text that start with "slot ", so two runs can be compared
    /// slot by slot.
    /// </summary>
    static string Slots(string show) => string.Join("\n", System.Array.FindAll(show.Split('\n'), l => l.StartsWith("slot ")));
}
