using System.Linq;
using Xunit;

public class CraftingTests
{
    // Crafting and CoFCraftingButton's all-or-nothing: a recipe takes its requirements and gives its product; short of
    // requirements or of room nothing changes; the Light recipe works when its first requirement empties its slot; each product
    // goes to its own slot.
    [Fact]
    public void RecipesTakeRequirementsAndGiveProductsOrNothing()
    {
        using TestGame game = new TestGame();
        game.Play();
        PlayerSteps.Give(0, "Oak Log", 2);
        for (int i = 1; i < 10; i++) PlayerSteps.Give(i, "Stone", 64);
        game.Run("press Inventory", "frames 1", "click \"Oak Planks\"");
        string stone = string.Join(", ", Enumerable.Repeat("Stone 64", 8));
        Assert.Equal("Oak Log 2, " + stone + ", Stone 64", PlayerSteps.Inventory()); // no room
        PlayerSteps.Slot(9).Clear();
        game.Run("click \"Oak Planks\"");
        Assert.Equal("Oak Log 1, " + stone + ", Oak Planks 4", PlayerSteps.Inventory());
        game.Run("click \"Oak Planks\"", "click \"Oak Planks\"");
        Assert.Equal("-, " + stone + ", Oak Planks 8", PlayerSteps.Inventory()); // the second click is short of logs

        for (int i = 1; i < 9; i++) PlayerSteps.Slot(i).Clear();
        PlayerSteps.Give(0, "Crafting Table", 1);
        game.Run("press Inventory");
        PlayerSteps.Look(game, 80, -45);
        game.Run("press Mouse1", "frames 1", "press Mouse1", "frames 1");
        PlayerSteps.Give(1, "Coal Ore", 1);
        game.Run("click Light");
        Assert.Equal("Light 4, -, -, -, -, -, -, -, -, Oak Planks 7", PlayerSteps.Inventory());

        // Two products: a slot holding the second product ahead of the empty slots takes no product that is not its own.
        for (int i = 0; i < 10; i++) PlayerSteps.Slot(i).Clear();
        PlayerSteps.Give(0, "Oak Log", 1);
        PlayerSteps.Give(1, "Stone", 5);
        PlayerSteps.P.UIOBJs[1].GetComponentsInChildren<CoFCraftingButton>()[0].product.Add(new ItemNameAndQuantity("Stone", 1));
        game.Run("click \"Oak Planks\"");
        Assert.Equal("-, Stone 5, Oak Planks 4, Stone 1, -, -, -, -, -, -", PlayerSteps.Inventory());
    }
}
