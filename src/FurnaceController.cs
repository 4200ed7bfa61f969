/*
 * Runs every registered furnace once per frame. Each furnace is first checked for a smeltable
 * input whose product matches the output slot and is below its stack cap. It then burns a new fuel
 * item if its fuel has run out, or keeps smelting. One input becomes one output each time progress
 * reaches the item's smelt time. Furnace data is held in both the FDs list and the
 * furnaceDataByPos dictionary, and the panel is refreshed while a furnace is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class FurnaceController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the controller; Unity runs every Awake before any
    /// Start, so it is ready when their Start runs.
    /// </summary>
    public static FurnaceController current;

    public List<FurnaceItem> furnaceItems = new List<FurnaceItem>();

    [System.Serializable]
    public struct FurnaceDataAndPosition
    {
        public Vector3 globalPosition;
        public Voxel_World_Gen.FurnaceData furnaceData;
    }

    public List<FurnaceDataAndPosition> FDs = new List<FurnaceDataAndPosition>();
    public Dictionary<Vector3, Voxel_World_Gen.FurnaceData> furnaceDataByPos = new Dictionary<Vector3, Voxel_World_Gen.FurnaceData>();
    /// <summary>
    /// Filled in Start from furnaceItems, keyed by each asset's name; a duplicate name makes
    /// Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, FurnaceItem> furnaceItemByName = new Dictionary<string, FurnaceItem>();

    /// <summary>
    /// The furnace shown in the panel, or null when none is being viewed; TryRefuel only touches
    /// the slider for this furnace.
    /// </summary>
    public Voxel_World_Gen.FurnaceData currentFurnaceData;

    private void Awake()
    {
        current = this;
    }

    void Start()
    {
        foreach (FurnaceItem FI in furnaceItems)
        {
            furnaceItemByName.Add(FI.name, FI);
        }
    }

    void Update()
    {
        for (int i = 0; i < FDs.Count; i++)
        {
            // FurnaceData is compared with null, so it is a reference type; changes made through
            // this local reach the object stored in both the list and the dictionary.
            Voxel_World_Gen.FurnaceData FD = FDs[i].furnaceData;
            if (Functinal(ref FD))
            {
                // A furnace with no fuel left stays idle this frame unless a fuel item can be
                // burned; with fuel left it keeps smelting without consuming fuel items.
                if(FD.fuelTimeLeft <= 0)
                {
                    // if refuled start smelting
                    if(TryRefuel(ref FD))
                    {
                        Smelting(ref FD);
                    }
                }
                else
                {
                    Smelting(ref FD);
                }
            }
        }
        // if the player is viewing a furnace, update its visuals
        if(currentFurnaceData != null)
        {
            FurnaceVUI.current.UpdateVUI();
        }
    }

    public bool Functinal(ref Voxel_World_Gen.FurnaceData FD)
    {
        // Missing slots are replaced with empty ones, so the checks below and Smelting can read
        // names and quantities without null checks.
        if(FD.fuelItem == null)
        {
            FD.fuelItem = new ItemNameAndQuantity();
        }
        if (FD.smeltItem == null)
        {
            FD.smeltItem = new ItemNameAndQuantity();
        }
        if (FD.prodItem == null)
        {
            FD.prodItem = new ItemNameAndQuantity();
        }

        // chekc the smelt item can be smelted
        if (FD.smeltItem.name == null || FD.smeltItem.name == "" || !furnaceItemByName.ContainsKey(FD.smeltItem.name) || !furnaceItemByName[FD.smeltItem.name].smeltable)
        {
            return false;
        }
        // check that the smelt item will be the same as the currently produced item
        if(FD.prodItem.name != null && FD.prodItem.name != "" && FD.prodItem.name != furnaceItemByName[FD.smeltItem.name].itemProduced)
        {
            return false;
        }
        // check that the produced item isnt already max stack
        if(FD.prodItem.quantity >= InventoryController.current.itemByName[furnaceItemByName[FD.smeltItem.name].itemProduced].item.maxStack)
        {
            return false;
        }

        return true;
    }

    public bool TryRefuel(ref Voxel_World_Gen.FurnaceData FD)
    {
        // check the fuel item can be used as fuel
        if (FD.fuelItem.name != null && furnaceItemByName.ContainsKey(FD.fuelItem.name) && furnaceItemByName[FD.fuelItem.name].fuel)
        {
            // uppdate the slider max so that the slider accurately represents the percentage of loaded fuel consumed
            if(currentFurnaceData != null && FD == currentFurnaceData)
                FurnaceVUI.current.fuelLeft.maxValue = furnaceItemByName[FD.fuelItem.name].fuelTime;
            // refuel
            FD.fuelTimeLeft = furnaceItemByName[FD.fuelItem.name].fuelTime;

            // remove item from fuel stack
            FD.fuelItem.quantity--;
            // The slot is emptied once the last fuel item burns. For example, one item with
            // fuelTime 8 leaves quantity 0, no name and 8 seconds of fuel. Any negative remainder
            // in fuelTimeLeft is overwritten, not carried over.
            if(FD.fuelItem.quantity <= 0)
                FD.fuelItem.name = null;
            return true;
        }

        return false;
    }

    public void Smelting(ref Voxel_World_Gen.FurnaceData FD)
    {
        // smelt
        FD.prodTimeSmelting += Mathf.Clamp(Time.deltaTime, 0, FD.fuelTimeLeft);
        // Progress gains at most the remaining fuel. With 0.01 s of fuel and a 0.02 s frame,
        // progress rises by 0.01 and fuel drops to -0.01, which triggers a refuel next frame.
        FD.fuelTimeLeft -= Time.deltaTime;

        // refresh smelting items
        if (FD.prodTimeSmelting >= furnaceItemByName[FD.smeltItem.name].smeltTime)
        {
            // An output slot with a null or empty name starts a new stack of the produced item.
            if (FD.prodItem.name == null || FD.prodItem.name == "")
            {
                FD.prodItem = new ItemNameAndQuantity(furnaceItemByName[FD.smeltItem.name].itemProduced, 1);
            }
            else
            {
                FD.prodItem.quantity++;
            }

            // remove item from smelt stack
            FD.smeltItem.quantity--;
            if (FD.smeltItem.quantity <= 0)
                FD.smeltItem.name = null;

            if(FD.prodTimeSmelting < 0)
            {
                FD.fuelTimeLeft += -FD.prodTimeSmelting;
            }
            

            // Progress restarts at zero, so any overshoot is discarded. With smeltTime 2 and
            // progress 2.01, one item is produced and the next starts from 0.
            FD.prodTimeSmelting = 0;
        }  
    }

    public void AddFurnaceData(Vector3 pos, Voxel_World_Gen.FurnaceData FD)
    {
        FurnaceDataAndPosition FDP = new FurnaceDataAndPosition();
        FDP.furnaceData = FD;
        FDP.globalPosition = pos;

        FDs.Add(FDP);
        // Positions must be unique: Dictionary.Add throws on a repeated position, and by then the
        // list entry has already been added.
        furnaceDataByPos.Add(pos, FD);
    }
    public void RemoveFurnaceData(Vector3 pos)
    {
        furnaceDataByPos.Remove(pos);
        // Matching list entries are removed here, so neither FDs nor the dictionary still holds
        // the furnace and Update stops running it.
        for (int i = 0; i < FDs.Count; i++)
        {
            if (FDs[i].globalPosition == pos)
            {
                FDs.RemoveAt(i);
            }
        }
    }
}
[System.Serializable]
public class FurnaceItem : Item
{
    /// <summary>
    /// One asset can be both smeltable and fuel; these flags decide whether Functinal accepts it as
    /// input and whether TryRefuel accepts it as fuel.
    /// </summary>
    public bool smeltable = false;
    public float smeltTime;
    public string itemProduced;
    
    public bool fuel = false;
    public float fuelTime;
}
