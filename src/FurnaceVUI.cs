/*
 * Shows the furnace panel for the block the player is looking at and keeps it in sync with that
 * furnace's stored record. Toggle opens the panel, fetches the record by world position and shares
 * it with FurnaceController. Update then mirrors the fuel and smelting timers onto sliders each
 * frame. UpdateData copies slot contents into the record after the player moves items, and
 * UpdateVUI copies the record back into the slots. Both do nothing while no furnace is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class FurnaceVUI : MonoBehaviour, IVoxelPlayerUI
{
    public string blockName;
    public string[] IUIToEnable;

    public FurnaceItemSlot fuel;
    public FurnaceItemSlot smelt;
    public FurnaceItemSlot prod;

    public Slider smeltingProgress;
    public Slider fuelLeft;

    public Voxel_World_Gen.FurnaceData furnaceData = null;

    public static FurnaceVUI current;

    private void Awake()
    {
        // Exposes this panel through a static field so other code can reach it.
        current = this;
    }

    public string BlockName()
    {
        return blockName;
    }

    public string[] Toggle(bool e)
    {
        gameObject.SetActive(e);
        Cursor.visible = e;
        // An open panel frees and shows the cursor, and closing it locks the cursor for play
        // again.
        Cursor.lockState = e ? CursorLockMode.None : CursorLockMode.Locked;
        if (e)
        {
            // The key is the highlighted chunk's position plus the local offset of the highlighted
            // block, which gives the block's world position. If the dictionary has no furnace at
            // that key, the indexer throws.
            furnaceData = FurnaceController.current.furnaceDataByPos[VoxelPlayerController.current.highlightChunk + ChunkInfo.localPosByIndex(VoxelPlayerController.current.highlightIndex)];
            FurnaceController.current.currentFurnaceData = furnaceData;

            // A slot is filled only when it holds a named item that the inventory knows. Slots are
            // not cleared on opening, so this relies on the clear done when the panel closes.
            if (furnaceData.fuelItem != null && furnaceData.fuelItem.name != null)
            {
                if (InventoryController.current.itemByName.ContainsKey(furnaceData.fuelItem.name))
                {
                    // The fuel bar's maximum is the time left at opening, so the bar starts full
                    // and empties as Update feeds it the remaining time.
                    fuelLeft.maxValue = furnaceData.fuelTimeLeft;

                    fuel.toModify = furnaceData.fuelItem;
                    fuel.Fill(InventoryController.current.itemByName[furnaceData.fuelItem.name].item, furnaceData.fuelItem.quantity);
                }
            }
            if (furnaceData.smeltItem != null && furnaceData.smeltItem.name != null)
            {
                if (InventoryController.current.itemByName.ContainsKey(furnaceData.smeltItem.name))
                {
                    smelt.toModify = furnaceData.smeltItem;
                    smelt.Fill(InventoryController.current.itemByName[furnaceData.smeltItem.name].item, furnaceData.smeltItem.quantity);
                }
            }
            if (furnaceData.prodItem != null && furnaceData.prodItem.name != null)
            {
                if (InventoryController.current.itemByName.ContainsKey(furnaceData.prodItem.name))
                {
                    prod.toModify = furnaceData.prodItem;
                    prod.Fill(InventoryController.current.itemByName[furnaceData.prodItem.name].item, furnaceData.prodItem.quantity);
                }
            }
        }
        else
        {
            // Dropping the record stops Update and makes UpdateData and UpdateVUI return early.
            furnaceData = null;
            FurnaceController.current.currentFurnaceData = null;
            fuel.Clear();
            smelt.Clear();
            prod.Clear();
        }
        return IUIToEnable;
    }

    void Update()
    {
        if (furnaceData != null)
        {
            smeltingProgress.value = furnaceData.prodTimeSmelting;
            fuelLeft.value = furnaceData.fuelTimeLeft;
        }
    }

    public void UpdateData(int childIndex)
    {
        if (furnaceData == null) return;

        // The index is the slot's child position: 0 is fuel, 1 is the item to smelt and 2 is the
        // product. Any other value is only logged.
        switch (childIndex)
        {
            case 0: //fuelSlot
                if (fuel.item != null && fuel.item.name != null)
                {
                    furnaceData.fuelItem = new ItemNameAndQuantity(fuel.item.name, fuel.quantity);
                }
                else
                {
                    // An empty slot is stored as a null name with quantity 0, which UpdateVUI
                    // reads as empty.
                    furnaceData.fuelItem = new ItemNameAndQuantity(null, 0);
                }
                break;

            case 1: //SmeltingSlot
                if (smelt.item != null && smelt.item.name != null)
                {
                    furnaceData.smeltItem = new ItemNameAndQuantity(smelt.item.name, smelt.quantity);
                    // The progress maximum becomes the item's smelt time, but only for items with
                    // a furnace entry; otherwise the previous maximum stays.
                    if (FurnaceController.current.furnaceItemByName.ContainsKey(smelt.item.name)) smeltingProgress.maxValue = FurnaceController.current.furnaceItemByName[smelt.item.name].smeltTime;
                }
                else
                {
                    furnaceData.smeltItem = new ItemNameAndQuantity(null, 0);
                }
                break;

            case 2: 
                if (prod.item != null && prod.item.name != null)
                {
                    furnaceData.prodItem = new ItemNameAndQuantity(prod.item.name, prod.quantity);
                }
                else
                {
                    furnaceData.prodItem = new ItemNameAndQuantity(null, 0);
                }

                break;

            default: Debug.Log("Default for case: " + childIndex); break;
        }
    }

    public void UpdateVUI()
    {
        if (furnaceData == null) return;
        // Each slot is refilled from the record when its name is set and known to the inventory,
        // and cleared otherwise.
        if (furnaceData.fuelItem.name != null && InventoryController.current.itemByName.ContainsKey(furnaceData.fuelItem.name))
        {
            fuel.Fill(InventoryController.current.itemByName[furnaceData.fuelItem.name].item, furnaceData.fuelItem.quantity);
        }
        else
        {
            fuel.Clear();
        }
        if (furnaceData.smeltItem.name != null && InventoryController.current.itemByName.ContainsKey(furnaceData.smeltItem.name))
        {
            smelt.Fill(InventoryController.current.itemByName[furnaceData.smeltItem.name].item, furnaceData.smeltItem.quantity);
        }
        else
        {
            smelt.Clear();
        }
        if (furnaceData.prodItem.name != null && InventoryController.current.itemByName.ContainsKey(furnaceData.prodItem.name))
        {
            prod.Fill(InventoryController.current.itemByName[furnaceData.prodItem.name].item, furnaceData.prodItem.quantity);
        }
        else
        {
            prod.Clear();
        }
    }
}
