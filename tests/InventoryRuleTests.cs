// The inventory: the tally over slot changes, the click moves, and the inventory saved and filled back.
using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryRuleTests
{
    static ItemSlot Slot(string name) => Engine.Objects.First(o => o.name == name).GetComponent<ItemSlot>();
    static Item Item(string name) => InventoryController.current.itemByName[name].item;
    static int Tally(string name) => InventoryController.current.itemByName[name].quantity;

    static void Has(ItemSlot slot, string item, int quantity)
    {
        Assert.Equal(item, slot.item?.name);
        Assert.Equal(quantity, slot.quantity);
    }

    // The tally follows Fill, Add past maxStack, Split (also beyond the stack), Clear and Swap across the inventory boundary.
    [Fact]
    public void TallyFollowsSlotChanges()
    {
        using TestGame game = new TestGame();
        game.Play();
        ItemSlot a = Slot("Slot 0"), b = Slot("Slot 1"), chest = Slot("Chest Slot 0");
        a.Fill(Item("Stone"), 10);
        Assert.Equal(10, Tally("Stone"));
        Assert.Equal(6, a.Add(60));
        Assert.Equal(64, a.quantity);
        Assert.Equal(64, Tally("Stone"));
        Assert.Equal(4, a.Split(4));
        Assert.Equal(60, Tally("Stone"));
        Assert.Equal(60, a.Split(100));
        Assert.Null(a.item);
        Assert.Equal(0, Tally("Stone"));
        b.Fill(Item("Dirt"), 7);
        b.Clear();
        Assert.Equal(0, Tally("Dirt"));

        // A chest slot is outside the tally; a swap with it moves the counts in and out.
        a.Fill(Item("Stone"), 10);
        chest.Fill(Item("Dirt"), 5);
        Assert.Equal(0, Tally("Dirt"));
        a.Swap(chest);
        Has(a, "Dirt", 5);
        Has(chest, "Stone", 10);
        Assert.Equal((5, 0), (Tally("Dirt"), Tally("Stone")));
        chest.Swap(a);
        Has(a, "Stone", 10);
        Assert.Equal((0, 10), (Tally("Dirt"), Tally("Stone")));
    }

    // Clicks move items: into an empty slot, half with Shift, merge of the same item, swap of another, and a second
    // click on the source drops the choice.
    [Fact]
    public void ClicksMoveItems()
    {
        using TestGame game = new TestGame();
        game.Play();
        ItemSlot[] s = { Slot("Slot 0"), Slot("Slot 1"), Slot("Slot 2"), Slot("Slot 3") };
        s[0].Fill(Item("Stone"), 9);
        s[2].Fill(Item("Dirt"), 3);
        s[3].Fill(Item("Stone"), 60);
        game.Run("press Inventory");

        game.Run("click \"Slot 0\"", "click \"Slot 1\"");
        Assert.Null(s[0].item);
        Has(s[1], "Stone", 9);

        game.Run("hold LeftShift", "click \"Slot 1\"", "click \"Slot 0\"", "release LeftShift");
        Has(s[0], "Stone", 5);
        Has(s[1], "Stone", 4);

        game.Run("click \"Slot 0\"", "click \"Slot 3\"");
        Has(s[3], "Stone", 64);
        Has(s[0], "Stone", 1);
        game.Run("click \"Slot 1\"", "click \"Slot 0\"");
        Has(s[0], "Stone", 5);
        Assert.Null(s[1].item);

        game.Run("click \"Slot 0\"", "click \"Slot 2\"");
        Has(s[0], "Dirt", 3);
        Has(s[2], "Stone", 5);

        game.Run("click \"Slot 2\"", "click \"Slot 2\"", "click \"Slot 1\"");
        Has(s[2], "Stone", 5);
        Assert.Null(s[1].item);
        Assert.Equal((69, 3), (Tally("Stone"), Tally("Dirt")));
    }

    // Quitting saves the inventory; the next load of the game scene fills the slots back.
    [Fact]
    public void InventorySavedAndFilledBack()
    {
        using TestGame game = new TestGame();
        game.Play();
        Slot("Slot 0").Fill(Item("Stone"), 12);
        Slot("Slot 9").Fill(Item("Arrow"), 30);
        game.Quit();
        Assert.Contains("Arrow", System.IO.File.ReadAllText(game.Saves + "Inventory.txt"));

        game.Play();
        Has(Slot("Slot 0"), "Stone", 12);
        Has(Slot("Slot 9"), "Arrow", 30);
        Assert.Null(Slot("Slot 1").item);
        Assert.Equal((12, 30), (Tally("Stone"), Tally("Arrow")));
    }
}
