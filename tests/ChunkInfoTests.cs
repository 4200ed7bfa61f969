// ChunkInfo: block index layout, chunk positions, and faces hidden or shown as blocks break and come back.
using System.Linq;
using UnityEngine;
using Xunit;

public class ChunkInfoTests
{
    // indexByLocalPos and localPosByIndex are inverses (x fastest); chunkPosByGlobalPos floors negative coordinates too.
    [Fact]
    public void IndexRoundTripAndNegativeChunkPositions()
    {
        ChunkInfo.size = 16;
        Assert.Equal(33, ChunkInfo.indexByLocalPos(new Vector3(1.5f, 2.9f, 0)));
        for (int i = 0; i < ChunkInfo.ChunkSize; i++)
            Assert.Equal(i, ChunkInfo.indexByLocalPos(ChunkInfo.localPosByIndex(i)));
        Assert.Equal(new Vector3(15, 15, 15), ChunkInfo.localPosByIndex(4095));
        Assert.Equal(new Vector3(-16, -32, 0), ChunkInfo.chunkPosByGlobalPos(new Vector3(-0.5f, -17, 15.9f)));
        Assert.Equal(new Vector3(-32, 16, -16), ChunkInfo.chunkPosByGlobalPos(new Vector3(-17, 16, -16)));
    }

    // A face between two solid blocks is hidden, shows once the neighbour breaks, hides again when it is placed back,
    // inside a chunk and across a chunk border (+x neighbour), in the loaded world's own chunks.
    [Fact]
    public void FaceBetweenSolidBlocksFollowsBreakAndPlace()
    {
        using TestGame game = new TestGame();
        game.Play();
        World w = World.current;
        Chunk[] chunks = w.chunkByPos.Values.Where(c => c.rendered).ToArray();

        // Inside a chunk: a at (x, y, z), b at (x + 1, y, z).
        (Chunk c, int a) inner = chunks.SelectMany(c => Enumerable.Range(0, ChunkInfo.ChunkSize)
            .Where(i => i % 16 < 15 && Solid(c, i) && Solid(c, i + 1)).Select(i => (c, i))).First();
        Assert.False(Shows(inner.c, inner.a, 5) || Shows(inner.c, inner.a + 1, 4));
        Check(inner.c, inner.a, inner.c, inner.a + 1);

        // Across the border: a at x 15 of one chunk, b at x 0 of the chunk beside it.
        (Chunk c, int a, Chunk d, int b) border = chunks.SelectMany(c =>
            w.chunkByPos.TryGetValue(c.transform.position + new Vector3(16, 0, 0), out Chunk d) && d.rendered
                ? Enumerable.Range(0, 256).Select(k => 15 + k * 16).Where(i => Solid(c, i) && Solid(d, i - 15)).Select(i => (c, i, d, i - 15))
                : Enumerable.Empty<(Chunk, int, Chunk, int)>()).First();
        Check(border.c, border.a, border.d, border.b);
    }

    static bool Solid(Chunk c, int i) => c.blockIDs[i] != 0 && !World.current.blocks[c.blockIDs[i]].transparent;

    // Face 5 (Right) of a faces b, face 4 (Left) of b faces a: each breaks and comes back in turn, the other's face follows.
    static void Check(Chunk ca, int a, Chunk cb, int b)
    {
        BreakAndPlace(cb, b, 4, ca, a, 5);
        BreakAndPlace(ca, a, 5, cb, b, 4);
    }

    static void BreakAndPlace(Chunk cx, int x, int xFace, Chunk cy, int y, int yFace)
    {
        int id = cx.blockIDs[x];
        cx.BreakBlock(x);
        Assert.Equal(0, cx.blockIDs[x]);
        Assert.True(Shows(cy, y, yFace));
        cx.PlaceBlock(x, id);
        Assert.Equal(id, cx.blockIDs[x]);
        Assert.False(Shows(cy, y, yFace) || Shows(cx, x, xFace));
    }

    static bool Shows(Chunk c, int i, int face) =>
        c.transform.GetComponent<MeshFilter>().mesh.triangles.Skip(36 * i + 6 * face).Take(6).Any(t => t != 0);
}
