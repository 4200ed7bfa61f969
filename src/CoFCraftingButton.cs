/*
 * A recipe button that crafts all-or-nothing from the slots under InventoryController.content.
 * Clicked first checks that the summed quantities meet every requirement, then finds one slot per
 * product that is either empty or holds that item with room for it. If either check fails it
 * returns with nothing changed. Only then are requirements taken out with ItemSlot.Split and
 * products put in with Fill or Add, so the inventory tally is kept through those methods.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CoFCraftingButton : MonoBehaviour
{
    public List<ItemNameAndQuantity> requirements = new List<ItemNameAndQuantity>();
    public List<ItemNameAndQuantity> product = new List<ItemNameAndQuantity>();

    private InventoryController IC;

    public void Start()
    {
        IC = InventoryController.current;

        // A button with no icon set shows the first product's item image.
        if (transform.GetChild(0).GetComponent<Image>().sprite == null)
        {
            transform.GetChild(0).GetComponent<Image>().sprite = IC.itemByName[product[0].name].item.image;
        }
    }

    #region Methods
    public void Clicked()
    {
        List<ItemSlot> craftingGridItems = new List<ItemSlot>();

        foreach (ItemNameAndQuantity requirement in requirements)
        {
            int remainingToCheck = requirement.quantity;

            foreach (Transform slot in IC.content)
            {
                ItemSlot iSlot = slot.GetComponent<ItemSlot>();
                if (iSlot.item != null && iSlot.item.name == requirement.name)
                {
                    craftingGridItems.Add(iSlot);
                    // Example: needing 3 Wood with stacks of 2 and 5 leaves -4, which passes;
                    // every matching slot is kept for the removal pass.
                    remainingToCheck -= iSlot.quantity;
                }
            }

            if (remainingToCheck > 0)
            {
                return;
            }
        }

        List<ItemSlot> emptySlots = new List<ItemSlot>();

        foreach (Transform slot in IC.content)
        {
            // Collection stops once there is one slot per product, and the placement loop pairs
            // emptySlots[i] with product[i] by index, so a held slot is only taken for the next product.
            if (emptySlots.Count < product.Count)
            {
                if (slot.GetComponent<ItemSlot>().item == null)
                {
                    emptySlots.Add(slot.GetComponent<ItemSlot>());
                }
                else
                {
                    ItemNameAndQuantity prod = product[emptySlots.Count];
                    if (slot.GetComponent<ItemSlot>().item.name == IC.itemByName[prod.name].item.name && slot.GetComponent<ItemSlot>().quantity + prod.quantity <= IC.itemByName[prod.name].item.maxStack)
                    {
                        emptySlots.Add(slot.GetComponent<ItemSlot>());
                    }
                }
            }
        }

        if (emptySlots.Count != product.Count)
        {
            return;
        }

        //subtract from cc
        foreach (ItemNameAndQuantity requirement in requirements)
        {
            int remainingToRemove = requirement.quantity;

            foreach (ItemSlot slot in craftingGridItems)
            {
                if (slot.item != null && slot.item.name == requirement.name)
                {
                    // Split gives back at most what the slot holds, so with stacks of 2 and 5 Wood
                    // and 3 needed, the first gives 2, the second gives 1, and any further slots
                    // are asked for 0.
                    remainingToRemove -= slot.Split(remainingToRemove);
                }
            }
        }

        for (int i = emptySlots.Count - 1; i >= 0; i--)
        {
            if (emptySlots[i].item == null)
            {
                emptySlots[i].Fill(IC.itemByName[product[i].name].item, product[i].quantity);
            }
            else if (emptySlots[i].item.name == product[i].name)
            {
                emptySlots[i].Add(product[i].quantity);
            }
        }
    }

    #endregion
}
