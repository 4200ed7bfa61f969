using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FurnaceTests
{
    // The furnace and FurnaceController's rules: right click opens a placed furnace; a full output stops it (no fuel burnt);
    // fuel burns one item at a time, each ore becomes an ingot after its smelt time; sliders show progress and fuel
    // left; with no ore the fuel is kept; the tint follows the ore, and another ore waits while the output differs;
    // an empty-named output is empty, and the product's cap stops it.
    [Fact]
    public void SmeltsOreWithFuelIntoIngots()
    {
        using TestGame game = new TestGame();
        game.Play();
        PlayerSteps.Give(1, "Iron Ore", 2);
        PlayerSteps.Give(2, "Coal Ore", 2);
        PlayerSteps.Give(3, "Iron Ingot", 64);
        PlayerSteps.Give(4, "Gold Block", 2);
        PlayerSteps.PlaceAndOpen(game, "Furnace");
        FurnaceVUI f = FurnaceVUI.current;
        Assert.True(f.gameObject.activeSelf);
        Image tint = ((PickFunaceVUI)f).colorToChange;
        game.Run("click \"Slot 3\"", "click Product", "click \"Slot 1\"", "click Smelt", "click \"Slot 2\"", "click Fuel", "frames 60");
        Assert.Equal("Coal Ore 2, Iron Ore 2, Iron Ingot 64", PlayerSteps.Items(f.fuel, f.smelt, f.prod));
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f), tint.color);

        game.Run("click Product", "click \"Slot 3\"", "frames 150");
        Assert.Equal("Coal Ore 1, Iron Ore 2, -", PlayerSteps.Items(f.fuel, f.smelt, f.prod));
        Assert.Equal((5f, 20f), (f.smeltingProgress.maxValue, f.fuelLeft.maxValue));
        Assert.InRange(f.smeltingProgress.value, 2.45f, 2.55f);
        Assert.InRange(f.fuelLeft.value, 17.45f, 17.55f);
        game.Run("frames 160");
        Assert.Equal("Coal Ore 1, Iron Ore 1, Iron Ingot 1", PlayerSteps.Items(f.fuel, f.smelt, f.prod));
        game.Run("frames 300");
        Assert.Equal("Coal Ore 1, -, Iron Ingot 2", PlayerSteps.Items(f.fuel, f.smelt, f.prod));
        float fuel = f.furnaceData.fuelTimeLeft;
        game.Run("click \"Slot 4\"", "click Smelt", "frames 60");
        Assert.Equal(new Color(1, 0.85f, 0.2f), tint.color);
        Assert.Equal("Coal Ore 1, Gold Block 2, Iron Ingot 2", PlayerSteps.Items(f.fuel, f.smelt, f.prod));
        Assert.Equal(fuel, f.furnaceData.fuelTimeLeft);
        Assert.Equal(0, f.furnaceData.prodTimeSmelting);

        // With the panel closed, an output read back with an empty name is empty; the output stops at the product's cap.
        Voxel_World_Gen.FurnaceData data = f.furnaceData;
        game.Run("press Inventory");
        Assert.False(f.gameObject.activeSelf);
        InventoryController.current.itemByName["Gold Ingot"].item.maxStack = 1;
        data.prodItem = new ItemNameAndQuantity("", 0);
        game.Run("frames 700");
        Assert.Equal(("Gold Ingot", 1, 1), (data.prodItem.name, data.prodItem.quantity, data.smeltItem.quantity));
    }
}
