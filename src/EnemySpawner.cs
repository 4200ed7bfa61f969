/*
 * Spawns enemies on a timer as children of this object, near rendered chunks of the World. Each
 * time the timer runs out, every rendered chunk gets one try at a random voxel inside it that is
 * away from the player. An enemy appears there when the spot has two free voxels above a solid
 * one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EnemySpawner : MonoBehaviour
{
    public float timeTestSpawn;
    public float maxTimeTestSpawn;

    private int maxEnemies;

    public float distanceFromPlayer;

    public GameObject enemyPrefab;

    private World W;

    private void Start()
    {
        W = World.current;
    }

    private void FixedUpdate()
    {
        // The cap is half the square of loaded columns: render distance 2 gives 5 × 5 = 25, halved
        // to 12 by integer division. It counts children, so destroyed enemies free up room.
        maxEnemies = ((W.renderDistanceXZ + W.renderDistanceXZ + 1) * (W.renderDistanceXZ + W.renderDistanceXZ + 1)) / 2;
        if (transform.childCount > maxEnemies)
        {
            return;
        }

        timeTestSpawn -= Time.fixedDeltaTime;

        if (timeTestSpawn <= 0)
        {
            timeTestSpawn = maxTimeTestSpawn;

            var chunkPositions = W.chunkByPos.Keys.ToList();

            Chunk curr;
            for (int i = 0; i < chunkPositions.Count; i++)
            {
                if (W.GetChunk(chunkPositions[i], out curr) && curr.rendered)
                {
                    Vector3 pos = new Vector3(Random.Range(0, ChunkInfo.size), Random.Range(0, ChunkInfo.size), Random.Range(0, ChunkInfo.size)) + chunkPositions[i];

                    if (Vector3.Distance(pos, VoxelPlayerController.current.transform.position) < distanceFromPlayer)
                    {
                        continue;
                    }

                    VoxelPhysics.RaycastInfo RI = new VoxelPhysics.RaycastInfo();

                    if (!VoxelPhysics.CheckPos(pos, ref RI) && !VoxelPhysics.CheckPos(pos + Vector3.up, ref RI) && VoxelPhysics.CheckPos(pos + Vector3.down, ref RI))
                    {
                        Instantiate(enemyPrefab, pos + Vector3.up, Quaternion.identity, transform);
                    }
                }
            }
        }
    }
}
