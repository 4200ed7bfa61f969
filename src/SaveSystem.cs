/*
 * Writes the inventory list that InventoryController.UpdateItemsToSave made into Saves/Inventory.txt.
 */
using UnityEngine;

public static class SaveSystem
{
    public static void Save()
    {
        new FileEditor().Write(JsonUtility.ToJson(InventoryController.current.itemsToSave, true), World.savesPath, "Inventory.txt");
    }
}
