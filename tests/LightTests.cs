/*
 * Places a Light block from the inventory and then breaks it. The player controller must keep
 * exactly one light GameObject at the block's centre while the block exists and remove it
 * afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LightTests
{
    // A placed Light block gets a light object at its centre; breaking the block removes it.
    [Fact]
    public void LightFollowsItsBlock()
    {
        using TestGame game = new TestGame();
        game.Play();
        VoxelPlayerController vpc = VoxelPlayerController.current;
        World w = World.current;
        InventoryController.current.content.GetChild(0).GetComponent<ItemSlot>().Fill(InventoryController.current.itemByName["Light"].item, 1);
        // Pitches the camera 45 degrees down for one frame, so placeIndex points at a ground cell
        // in front of the player.
        game.Run("axis \"Mouse Y\" -45", "frames 1", "axis \"Mouse Y\" 0", "frames 1");
        int index = vpc.placeIndex;
        // Gives the world corner of the target cell: the chunk position plus the cell's local
        // offset.
        Vector3 pos = vpc.placeChunk + ChunkInfo.localPosByIndex(index);
        w.GetChunk(pos, out Chunk chunk);
        game.Run("press Mouse1", "frames 3");
        Assert.Equal(w.blockIDByName["Light"], chunk.blockIDs[index]);
        GameObject light = Assert.Single(PlayerController.current.lightOBJByPos.Values);
        // The light sits half a unit in along each axis from the corner, so (x, y, z) becomes
        // (x+0.5, y+0.5, z+0.5).
        Assert.Equal(pos + Vector3.one * 0.5f, light.transform.position);
        Assert.Contains("light " + light.transform.position, game.Show());

        // Holding Mouse0 for 15 frames is enough to break the Light block; the light object must
        // also leave Engine.Objects.
        game.Run("hold Mouse0", "frames 15", "release Mouse0", "frames 3");
        Assert.Equal(0, chunk.blockIDs[index]);
        Assert.Empty(PlayerController.current.lightOBJByPos);
        Assert.DoesNotContain(light, Engine.Objects);
    }
}
