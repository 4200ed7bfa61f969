/*
 * An item kept by name and count, as chests, furnaces, recipes and the inventory save hold it.
 * An entry without a name is an empty slot.
 */
using System;

[Serializable]
public class ItemNameAndQuantity
{
    public string name;
    public int quantity;

    public ItemNameAndQuantity() { }

    public ItemNameAndQuantity(string name, int quantity)
    {
        this.name = name;
        this.quantity = quantity;
    }
}
