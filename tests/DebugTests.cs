/*
 * Drives the debug overlays through key input and checks their text in game.Show against values
 * worked out independently from the world's chunks. The expected block comes from the highlight
 * cube, and the expected biome from BiomeCheckTests.BiomeAt with the world's seed.
 */
using UnityEngine;
using Xunit;

public class DebugTests
{
    /// <summary>
    /// A point in no loaded chunk counts as air (0).
    /// </summary>
    static int BlockAt(Vector3 p) => World.current.GetChunk(p, out Chunk c) ? c.blockIDs[ChunkInfo.indexByLocalPos(p - c.transform.position)] : 0;

    // F3 shows the debugger; B with it toggles the block debugger (block, chunk index, top, position); C the chunk outline.
    [Fact]
    public void Overlays()
    {
        using TestGame game = new TestGame();
        game.Play();
        VoxelPlayerController vpc = VoxelPlayerController.current;
        // B and C pressed without F3 held must not switch anything on.
        game.Run("axis \"Mouse Y\" -45", "frames 1", "axis \"Mouse Y\" 0", "press B", "press C", "frames 1");
        Assert.DoesNotContain("Debug", game.Show());
        Assert.DoesNotContain("chunk outline", game.Show());

        game.Run("hold F3", "frames 1");
        Assert.Contains("text Debugger Text", game.Show());
        game.Run("press B", "press C", "frames 1");
        // The highlight cube sits at the block's centre, so subtracting 0.5 on each axis gives the
        // block's corner.
        Vector3 block = vpc.highlightBlockOBJ.transform.position - Vector3.one * 0.5f;
        World.current.GetChunk(block, out Chunk chunk);
        // The scan for the top block starts at the chunk's y plus 31, so it also covers the chunk
        // above, and walks down until it meets a solid block.
        int index = ChunkInfo.indexByLocalPos(block - chunk.transform.position), top = (int)chunk.transform.position.y + 31;
        while (BlockAt(new Vector3(block.x, top, block.z)) == 0) top--;
        string show = game.Show();
        Assert.Contains("text Block: Block: " + World.current.blocks[chunk.blockIDs[index]].name, show);
        Assert.Contains("text Biome: Biome: " + BiomeCheckTests.BiomeAt(block, World.current.seed), show);
        Assert.Contains("text Chunk Index: Chunk Index: " + index, show);
        Assert.Contains("text Top: Top: " + top, show);
        Assert.Contains("text Pos: Pos: " + block, show);
        // The outline sits at the chunk's centre: its corner plus 8, half of a 16-block chunk.
        Assert.Contains("chunk outline " + (chunk.transform.position + Vector3.one * 8), show);

        game.Run("release F3", "frames 1");
        Assert.DoesNotContain("Debugger Text", game.Show());
        // A second B and C with F3 held switch both overlays off again.
        game.Run("hold F3", "press B", "press C", "release F3", "frames 1");
        Assert.DoesNotContain("text Block:", game.Show());
        Assert.DoesNotContain("chunk outline", game.Show());
    }
}
