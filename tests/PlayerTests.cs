using System.Linq;
using UnityEngine;
using Xunit;

// Steps the player tests share: slots, looking, the block at a place, the block looked at.
static class PlayerSteps
{
    public static VoxelPlayerController P => VoxelPlayerController.current;
    public static ItemSlot Slot(int i) => InventoryController.current.content.GetChild(i).GetComponent<ItemSlot>();
    public static void Give(int slot, string item, int n) => Slot(slot).Fill(InventoryController.current.itemByName[item].item, n);
    public static string Items(params ItemSlot[] slots) => string.Join(", ", slots.Select(s => s.item == null ? "-" : s.item.name + " " + s.quantity));
    public static string Inventory() => Items(Enumerable.Range(0, 10).Select(Slot).ToArray());
    public static int Held(string item) =>
        InventoryController.current.content.GetComponentsInChildren<ItemSlot>().Where(s => s.item?.name == item).Sum(s => s.quantity);
    // Turn, then pitch; the last small move lets the game aim at what the turned camera sees (it aims before turning).
    public static void Look(TestGame g, float x, float y) =>
        g.Run($"axis \"Mouse X\" {x}", "frames 1", "axis \"Mouse X\" 0", $"axis \"Mouse Y\" {y}", "frames 1",
            "axis \"Mouse Y\" 0.001", "frames 1", "axis \"Mouse Y\" 0");
    public static Chunk ChunkAt(Vector3 pos) => World.current.chunkByPos[ChunkInfo.chunkPosByGlobalPos(pos)];
    public static int Index(Vector3 pos) => ChunkInfo.indexByLocalPos(pos - ChunkInfo.chunkPosByGlobalPos(pos));
    public static string Block(Vector3 pos) => World.current.blocks[ChunkAt(pos).blockIDs[Index(pos)]].name;
    public static Vector3 Target => P.highlightChunk + ChunkInfo.localPosByIndex(P.highlightIndex);
    // Faces the flat ground east of the spawn, places the block from slot 0 there and opens it with a right click.
    public static Vector3 PlaceAndOpen(TestGame g, string block)
    {
        Give(0, block, 1);
        Look(g, 80, -45);
        g.Run("press Mouse1", "frames 1");
        Assert.Equal(block, Block(Target));
        g.Run("press Mouse1", "frames 1");
        return Target;
    }
}

public class PlayerTests
{
    // Jump and fall back, a step stops the walk, mouse look turns it, sprint beats walk, tilt; the clamp rule.
    [Fact]
    public void MovesLooksJumpsAndIsStoppedByBlocks()
    {
        using TestGame game = new TestGame();
        game.Play();
        Transform p = PlayerSteps.P.transform, cam = PlayerSteps.P.cam;
        Vector3 start = p.position;
        float top = start.y;
        game.Run("hold Jump", "frames 3", "release Jump");
        for (int i = 0; i < 60; i++) { game.Run("frames 1"); top = Mathf.Max(top, p.position.y); }
        Assert.InRange(top - start.y, 1.2f, 1.5f);
        Assert.InRange(p.position.y, start.y - 0.05f, start.y + 0.01f); // back on the ground

        game.Run("axis Vertical 1", "frames 30");
        Assert.InRange(p.position.z, 0.5f, 0.7f); // the grass step at z 1 stops the box 0.1 short
        PlayerSteps.Look(game, 90, -20);
        Assert.Equal(90, cam.eulerAngles.y, 1);
        Assert.Equal(20, cam.eulerAngles.x, 1);
        float x0 = p.position.x;
        game.Run("frames 20");
        float walk = p.position.x - x0;
        game.Run("hold Sprint", "frames 20", "release Sprint", "axis Vertical 0");
        float sprint = p.position.x - x0 - walk;
        Assert.InRange(walk, 1.25f, 1.4f);
        Assert.InRange(sprint, 2.2f, 2.4f);

        game.Run("hold \"Tilt Clockwise\"", "frames 1");
        Assert.Equal(310, cam.eulerAngles.z, 1);
        game.Run("release \"Tilt Clockwise\"", "frames 1");
        Assert.Equal(0, cam.eulerAngles.z, 1);

        // VoxelPhysics.CheckDirection: a move is cut to stop the gap short of a block, one inside the gap backs off, a free one is
        // kept; with corners over different heights the nearest block cuts it.
        Assert.Equal("Grass", PlayerSteps.Block(new Vector3(0, 41, 0)));
        GameObject box = new GameObject("Box");
        box.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        VoxelPhysics phys = new VoxelPhysics { obj = box.transform, downCheckDis = 0.1f, sideCheckDis = 0.1f, upCheckDis = 0.1f };
        phys.CalculateBounds();
        box.transform.position = new Vector3(0.5f, 42.35f, 0.5f); // bottom 0.25 above the grass
        Assert.True(phys.CheckDirection(3, -0.3f, out float cut));
        Assert.Equal(-0.16f, cut, 2);
        Assert.False(phys.CheckDirection(3, -0.1f, out float free));
        Assert.Equal(-0.1f, free);
        box.transform.position = new Vector3(0.5f, 42.15f, 0.5f); // bottom 0.05 above
        Assert.True(phys.CheckDirection(3, -0.3f, out float back));
        Assert.Equal(0.04f, back, 2);
        box.transform.position = new Vector3(-1.5f, 48.35f, 2f); // over a drop at z 2: ground at 48 under the -z corners, 45 under the +z ones
        Assert.True(phys.CheckDirection(3, -4f, out float edge));
        Assert.Equal(-0.16f, edge, 2); // the nearest corner's hit decides
    }

    // Breaking takes the block's toughness over the tool's speed; too hard for the tool gives nothing.
    [Fact]
    public void BreaksBlocksByToughnessAndTool()
    {
        using TestGame game = new TestGame();
        game.Play();
        PlayerSteps.Give(0, "Stone", 2);
        PlayerSteps.Give(1, "Pickaxe", 1);
        PlayerSteps.Look(game, 80, -45);
        game.Run("press Mouse1", "frames 1");
        Vector3 stone = PlayerSteps.Target;
        Assert.Equal("Stone", PlayerSteps.Block(stone));
        game.Run("hold Mouse0", "frames 175");
        Assert.Equal("Stone", PlayerSteps.Block(stone)); // by hand: twice its toughness, 3 s
        game.Run("frames 8", "release Mouse0", "frames 1");
        Assert.Equal("Air", PlayerSteps.Block(stone));
        Assert.Equal(1, PlayerSteps.Held("Stone"));

        game.Run("press Mouse1", "frames 1", "press Alpha2");
        Assert.Equal("Stone", PlayerSteps.Block(stone));
        Assert.Equal(0, PlayerSteps.Held("Stone"));
        game.Run("hold Mouse0", "frames 27");
        Assert.Equal("Stone", PlayerSteps.Block(stone)); // pickaxe: 1.5 / 3 = 0.5 s
        game.Run("frames 4", "release Mouse0", "frames 1");
        Assert.Equal("Air", PlayerSteps.Block(stone));
        Assert.Equal(1, PlayerSteps.Held("Stone"));

        game.Run("press Alpha1", "frames 1");
        Vector3 grass = PlayerSteps.Target;
        Assert.Equal("Grass", PlayerSteps.Block(grass));
        game.Run("hold Mouse0", "frames 33");
        Assert.Equal("Grass", PlayerSteps.Block(grass)); // by hand: 0.6 s
        game.Run("frames 4", "release Mouse0", "frames 1");
        Assert.Equal("Air", PlayerSteps.Block(grass));
        Assert.Equal(1, PlayerSteps.Held("Grass"));
    }

    // Keys 1-9 pick the hotbar slot whose block a right click places; Chest, Furnace and Light make their data.
    [Fact]
    public void PlacesTheHeldBlockWithItsData()
    {
        using TestGame game = new TestGame();
        game.Play();
        PlayerSteps.Give(0, "Stone", 5);
        PlayerSteps.Give(2, "Chest", 1);
        PlayerSteps.Give(4, "Light", 2);
        PlayerSteps.Give(8, "Furnace", 1);
        PlayerSteps.Look(game, 80, -18); // ground 3 blocks away, then 2, then 1
        foreach ((string key, string block, float pitch) in new[] { ("Alpha3", "Chest", -8f), ("Alpha9", "Furnace", -19f), ("Alpha5", "Light", 0f) })
        {
            game.Run("press " + key, "press Mouse1", "frames 1");
            Vector3 at = PlayerSteps.Target;
            Assert.Equal(block, PlayerSteps.Block(at));
            Assert.Equal(block + "Data", PlayerSteps.ChunkAt(at).TIDByIndex(PlayerSteps.Index(at)).type);
            if (pitch != 0) PlayerSteps.Look(game, 0, pitch);
        }
        Assert.Equal("Stone 5, -, -, -, Light 1, -, -, -, -, -", PlayerSteps.Inventory());
        Assert.Single(FurnaceController.current.furnaceDataByPos);
    }

    // Inventory opens the hand and inventory panels and frees the cursor; again closes them.
    [Fact]
    public void InventoryButtonTogglesPanels()
    {
        using TestGame game = new TestGame();
        game.Play();
        Assert.DoesNotContain("button Oak Planks", game.Show());
        game.Run("press Inventory");
        string shown = game.Show();
        Assert.Contains("field XZ", shown);
        Assert.Contains("button Oak Planks", shown);
        Assert.True(PlayerSteps.P.paused);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        game.Run("press Inventory");
        Assert.DoesNotContain("field XZ", game.Show());
        Assert.DoesNotContain("button Oak Planks", game.Show());
        Assert.False(PlayerSteps.P.paused);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }
}
