/*
 * One known item and how many of it the inventory's slots hold in total; InventoryController.LogItem
 * keeps the tally.
 */
public class ItemQuantitySlots
{
    public Item item;
    public int quantity;

    public ItemQuantitySlots(Item item)
    {
        this.item = item;
    }
}
