/*
 * Places a Structure Block, reads the blocks in the 3 by 3 by 3 cube around it, then fills the
 * panel with that cube and saves it. The saved file must list the same non-air blocks with the
 * same offsets, in the same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StructureTests
{
    // The structure block's panel captures the box of blocks around it, relative to it, into a structure
    // set file under the data folder.
    [Fact]
    public void CapturesABoxIntoAStructureSet()
    {
        using TestGame game = new TestGame();
        game.Play();
        Vector3 at = PlayerSteps.PlaceAndOpen(game, "Structure Block");
        Assert.Contains("text Block Position: " + at, game.Show());
        // Builds entries as "name (x, y, z)" from Vector3 formatting with two decimals, looping x,
        // then y, then z; the saved list must follow that order.
        var expected = new List<string>();
        for (int x = -1; x <= 1; x++)
            for (int y = -1; y <= 1; y++)
                for (int z = -1; z <= 1; z++)
                    if (PlayerSteps.Block(at + new Vector3(x, y, z)) is string name && name != "Air")
                        expected.Add(name + " " + new Vector3(x, y, z));
        Assert.Contains("Structure Block (0.00, 0.00, 0.00)", expected);
        Assert.Contains("Grass (0.00, -1.00, 0.00)", expected);
        // The start and end corners are one block out from the structure block on each axis, and
        // the set is named Box.
        game.Run($"type \"Start X\" {at.x - 1}", $"type \"Start Y\" {at.y - 1}", $"type \"Start Z\" {at.z - 1}",
            $"type \"End X\" {at.x + 1}", $"type \"End Y\" {at.y + 1}", $"type \"End Z\" {at.z + 1}", "type Name Box", "click Save");
        NamePositionCollection saved = JsonUtility.FromJson<NamePositionCollection>(File.ReadAllText(game.Data + "Captured/Box.txt"));
        // Each saved position is relative to the structure block, so the block itself appears at
        // (0.00, 0.00, 0.00).
        Assert.Equal(expected, saved.namesAndPositions.Select(n => n.name + " " + n.position));
    }
}
