/*
 * Tests the bow by filling hotbar slots, feeding input scripts to TestGame.Run and finding arrows
 * among Engine.Objects by their BowsArrow component. Each step depends on the state left by the
 * one before: the arrow count, slot 9's quantity and the stuck arrow's position carry through to
 * the enemy shot and the final empty-quiver click.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BowTests
{
    static ItemSlot Slot(int i) => InventoryController.current.content.GetChild(i).GetComponent<ItemSlot>();
    static Item Item(string name) => InventoryController.current.itemByName[name].item;
    static EnemySpawner Spawner => Engine.Objects.Select(g => g.GetComponent<EnemySpawner>()).First(s => s != null);
    static BowsArrow[] Arrows() => Engine.Objects.Select(g => g.GetComponent<BowsArrow>()).Where(a => a != null).ToArray();

    // The Bow shoots only with arrows in slot 9; an arrow flies, sticks in a block, comes loose when it goes, and hurts an enemy.
    [Fact]
    public void ShootsArrows()
    {
        using TestGame game = new TestGame();
        game.Play();
        // With the spawner off, the only enemy is the one instantiated below.
        Spawner.enabled = false;
        Transform player = VoxelPlayerController.current.transform;
        Slot(0).Fill(Item("Bow"), 1);
        Slot(9).Fill(Item("Stone"), 3);
        game.Run("press Mouse1", "frames 5");
        // Stone in slot 9 is not ammunition, so five frames of clicking make no arrow.
        Assert.Empty(Arrows());
        Slot(9).Clear();
        Slot(9).Fill(Item("Arrow"), 2);

        game.Run("axis \"Mouse X\" 90", "frames 1", "axis \"Mouse X\" 0", "axis \"Mouse Y\" -20", "frames 1", "axis \"Mouse Y\" 0", "press Mouse1", "frames 1");
        BowsArrow arrow = Assert.Single(Arrows());
        Assert.Equal(1, Slot(9).quantity);
        Vector3 shot = arrow.transform.position;
        game.Run("frames 60");
        Vector3 stuck = arrow.transform.position;
        Assert.True(Vector3.Distance(shot, stuck) > 1);
        // A kinematic body is the sign that the arrow has stuck, because Physics.Step moves only
        // non-kinematic bodies.
        Assert.True(arrow.RB.isKinematic);
        game.Run("frames 30");
        Assert.Equal(stuck, arrow.transform.position);
        // Half a unit along the arrow's forward lands inside the block its tip is stuck in, so
        // breaking that block should free it.
        Vector3 tip = stuck + arrow.transform.forward * 0.5f;
        Assert.True(World.current.GetChunk(tip, out Chunk chunk));
        chunk.BreakBlock(ChunkInfo.indexByLocalPos(tip - chunk.transform.position));
        game.Run("frames 2");
        Assert.False(arrow.RB.isKinematic);
        // Once it is no longer kinematic, the arrow falls again under Physics.Step's gravity.
        Assert.NotEqual(stuck, arrow.transform.position);

        GameObject enemy = Object.Instantiate(Spawner.enemyPrefab, player.position + new Vector3(4, 0.4f, 0), Quaternion.identity);
        game.Run("axis \"Mouse Y\" 20", "frames 1", "axis \"Mouse Y\" 0", "press Mouse1", "frames 20");
        Assert.Null(Slot(9).item);
        // One arrow hit leaves the enemy at a health of 5.
        Assert.Equal(5, enemy.GetComponent<Health>().value);
        Assert.Contains(Arrows(), a => a.transform.parent == enemy.transform);
        game.Run("press Mouse1", "frames 5");
        // Slot 9 is now empty, so this click adds nothing, and the two arrows already shot are
        // still there.
        Assert.Equal(2, Arrows().Length);
    }
}
