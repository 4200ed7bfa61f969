/*
 * A single inventory or crafting cell that holds an item reference, a count, and the icon and
 * label that show them. Fill starts a stack, Add and Split grow and shrink it, Swap trades
 * contents with another slot, and Clear empties it. Every change on a slot flagged isInventory is
 * reported to the shared InventoryController through LogItem with the change in count, so the
 * controller's tally follows the slots. The label and icon are rewritten inside each method, so
 * item and quantity should only be changed through them.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

[Serializable]
public class ItemSlot : MonoBehaviour
{
    public int quantity;
    public TMP_Text quantityText;
    public Item item;
    public Image image;
    public InventoryController inventory;
    public bool isInventory;
    public bool isCrafting;

    #region Methods

    //Used when filling a clear slot with item
    public virtual void Fill(Item I, int quan)
    {
        image.gameObject.SetActive(true);
        quantityText.gameObject.SetActive(true);
        quantity = quan;
        quantityText.text = quantity.ToString();
        item = I;
        image.sprite = item.image;

        // Only a fill passes true as LogItem's last argument; every other change passes false.
        if (isInventory)
        {
            inventory.LogItem(this, quan, true);
        }
    }

    //Used when an item in the slot gets added onto
    public virtual int Add(int quan)
    {
        int tempStorage;
        // Example with maxStack 64 and 60 held: adding 10 gives tempStorage 6, logs 4, stores 64
        // and returns 6 for the caller to place elsewhere.
        if (quan + quantity > item.maxStack)
        {
            tempStorage = quan + quantity - item.maxStack;
            if (isInventory)
            {
                inventory.LogItem(this, quan - tempStorage, false);
            }
            quantity = Mathf.Clamp(quan + quantity, 0, item.maxStack);
        }
        else
        {
            tempStorage = 0;
            if (isInventory)
            {
                inventory.LogItem(this, quan, false);
            }
            quantity += quan;
        }
        quantityText.text = quantity.ToString();
        return tempStorage;
    }

    //Used for 1/2 shift clicks.
    public virtual int Split(int request)
    {
        // provided is what the slot can actually give: holding 5 and asked for 8 gives 5, quantity
        // drops to 0 and the slot clears, at which point Clear logs a change of zero.
        int provided = Mathf.Clamp(request, 0, quantity);
        if (isInventory)
        {
            inventory.LogItem(this, -provided, false);
        }
        quantity = Mathf.Clamp(quantity - request, 0, item.maxStack);
        quantityText.text = quantity.ToString();

        if (quantity == 0)
        {
            Clear();
        }

        return provided;
    }

    public virtual void Swap(ItemSlot toSwap)
    {
        // Both slots must hold an item; this slot's old item is kept by name and looked up again
        // in itemByName when it is given to toSwap.
        string itemName = item.name;
        int quan = quantity;

        quantity = toSwap.quantity;
        quantityText.text = quantity.ToString();
        item = toSwap.item;
        image.sprite = item.image;

        toSwap.quantity = quan;
        toSwap.quantityText.text = toSwap.quantity.ToString();
        toSwap.item = inventory.itemByName[itemName].item;
        toSwap.image.sprite = toSwap.item.image;

        // Only a swap across the inventory boundary changes the tally: the inventory side logs its
        // new count in and its old count out, while swaps within or outside the inventory log
        // nothing.
        if (isInventory && !toSwap.isInventory)
        {
            inventory.LogItem(this, quantity, false);
            inventory.LogItem(toSwap, -toSwap.quantity, false);
        }
        else if (!isInventory && toSwap.isInventory)
        {
            inventory.LogItem(this, -quantity, false);
            inventory.LogItem(toSwap, toSwap.quantity, false);
        }
    }

    //Used when the item gets removed from the slot that isn't shift clicking
    public virtual void Clear()
    {
        if (isInventory)
        {
            inventory.LogItem(this, -quantity, false);
        }
        quantity = 0;
        quantityText.text = quantity.ToString();

        item = null;
        image.sprite = null;
        image.gameObject.SetActive(false);
        quantityText.gameObject.SetActive(false);
    }

    #endregion
}
