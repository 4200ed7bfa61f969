/*
 * Checks the enemy spawner and enemy behaviour by running frames through TestGame and reading
 * positions, blocks and health. Blocks are read straight from chunk arrays, and the second test
 * disables the spawner so only the enemies it places itself take part.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static EnemySpawner Spawner => Engine.Objects.Select(g => g.GetComponent<EnemySpawner>()).First(s => s != null);

    /// <summary>
    /// A point in no loaded chunk counts as air (0).
    /// </summary>
    static int BlockAt(Vector3 p) => World.current.GetChunk(p, out Chunk c) ? c.blockIDs[ChunkInfo.indexByLocalPos(p - c.transform.position)] : 0;

    // The spawner puts enemies on the ground of rendered chunks, away from the player.
    [Fact]
    public void SpawnsOnGroundAwayFromThePlayer()
    {
        using TestGame game = new TestGame();
        game.Play();
        Transform player = VoxelPlayerController.current.transform, spawner = Spawner.transform;
        // Waits at most 6000 frames for the spawner's first child.
        for (int i = 0; i < 6000 && spawner.childCount == 0; i++) game.Run("frames 1");
        Transform enemy = spawner.GetChild(0);
        Assert.NotNull(enemy.GetComponent<EnemyTest>());
        Vector3 spot = enemy.position - Vector3.up;
        Assert.True(Vector3.Distance(spot, player.position) >= Spawner.distanceFromPlayer);
        Assert.True(World.current.GetChunk(spot, out Chunk chunk) && chunk.rendered);
        // The enemy's cell and the cell below it are both air, and the block under them is solid,
        // so the enemy stands two cells tall on the ground.
        Assert.Equal((0, 0), (BlockAt(spot), BlockAt(enemy.position)));
        Assert.NotEqual(0, BlockAt(spot + Vector3.down));
    }

    // Out of sight an enemy wanders; in sight it follows the player and hurts on touch; the player's attacks hurt it until it dies.
    [Fact]
    public void WanderFollowTouchAttackDie()
    {
        using TestGame game = new TestGame();
        game.Play();
        Spawner.enabled = false;
        Transform player = VoxelPlayerController.current.transform;
        Health health = player.GetComponent<Health>();
        // Placed 14 units above the player, this enemy is out of sight and should only wander.
        EnemyTest wanderer = Object.Instantiate(Spawner.enemyPrefab, player.position + Vector3.up * 14, Quaternion.identity).GetComponent<EnemyTest>();
        GameObject enemy = Object.Instantiate(Spawner.enemyPrefab, player.position + new Vector3(8, 0.4f, 0), Quaternion.identity);
        game.Run("axis \"Mouse X\" 90", "frames 1", "axis \"Mouse X\" 0");
        Vector3 start = wanderer.transform.position, last = start;
        for (int i = 0; i < 360; i++)
        {
            game.Run("frames 1");
            Vector3 step = wanderer.transform.position - last;
            last += step;
            // last is advanced by the step, so it always holds the current position; every frame's
            // move must lie along x or along z alone and never change y.
            Assert.True(step.y == 0 && (step.x == 0 || step.z == 0), "a wander step goes along one axis");
        }
        Assert.True(Vector3.Distance(start, last) > 3);
        Assert.Null(wanderer.target);
        // The following enemy stops 1.4 to 1.6 units away, short of touching, so health is still
        // 100.
        Assert.InRange(Vector3.Distance(enemy.transform.position, player.position), 1.4f, 1.6f);
        Assert.Equal(100, health.value);

        // Walking into the enemy makes contact, which costs 2 health (100 to 98).
        game.Run("axis Vertical 1", "frames 20", "axis Vertical 0", "frames 30");
        Assert.Equal(98, health.value);
        // After the player backs away, 120 frames give the enemy time to close the gap to the same
        // distance.
        game.Run("axis Vertical -1", "frames 30", "axis Vertical 0", "frames 120");
        Assert.InRange(Vector3.Distance(enemy.transform.position, player.position), 1.4f, 1.6f);

        game.Run("press Mouse0");
        Assert.Contains("health 8/10", game.Show());
        // Each attack takes 2 of the enemy's 10 health (8/10 after one), so the first attack plus
        // these four bring it to 10 minus 5 × 2 = 0, and it is deactivated.
        for (int i = 0; i < 4; i++) game.Run("frames 10", "press Mouse0");
        Assert.False(enemy.activeSelf);
        Assert.Contains(" dead", game.Show());
    }
}
