using Xunit;

public class ChestTests
{
    // Right click opens a placed chest; what is put in stays after closing and reopening (opening refills
    // the panel from the chest's data), and after quitting and loading the game scene again.
    [Fact]
    public void KeepsItsItemsThroughReopeningAndReloading()
    {
        using TestGame game = new TestGame();
        game.Play();
        PlayerSteps.Give(1, "Stone", 5);
        PlayerSteps.PlaceAndOpen(game, "Chest");
        Assert.Contains("slot Chest Slot 3: empty", game.Show());
        game.Run("click \"Slot 1\"", "click \"Chest Slot 3\"", "press Inventory");
        Assert.DoesNotContain("Chest Slot", game.Show());
        Assert.Null(PlayerSteps.Slot(1).item);
        game.Run("press Mouse1");
        Assert.Contains("slot Chest Slot 3: Stone x5", game.Show());

        game.Run("press Inventory", "quit");
        game.Play();
        PlayerSteps.Look(game, 80, -45);
        game.Run("press Mouse1");
        Assert.Contains("slot Chest Slot 3: Stone x5", game.Show());
        Assert.Contains("slot Chest Slot 2: empty", game.Show());
    }
}
