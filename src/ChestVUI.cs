/*
 * Chest panel shown through the player UI system. When opened, it binds to the chest block the
 * player is highlighting, reads that block's JSON into the ten child slots, and each later slot
 * change writes back through UpdateData. The enabled flag links the two halves, so writes happen
 * only after a load has succeeded. Child i of content maps to items[i] of the chest data.
 */
using UnityEngine;
using Voxel_World_Gen;

// All This Does Is Open And Close The Box. Also Updating Its Items based on the chest's data
public class ChestVUI : MonoBehaviour, IVoxelPlayerUI
{
  public string blockName;
  public string[] IUIToEnable;
  public Transform content;
  public Chunk chestChunk;
  public int index;
  public bool enabled;
  public string BlockName()
  {
    return blockName;
  }
  public string[] Toggle(bool e)
  {
    gameObject.SetActive(e);
    if (e)
    {
      Cursor.visible = true;
      Cursor.lockState = CursorLockMode.None;
    }
    else
    {
      Cursor.visible = false;
      Cursor.lockState = CursorLockMode.Locked;
    }
    // The chest is found from the highlighted chunk position and block index stored on the player
    // controller, so Toggle must run while that block is still highlighted.
    if (e && World.current.chunkByPos.TryGetValue(VoxelPlayerController.current.highlightChunk, out chestChunk))
    {
      index = VoxelPlayerController.current.highlightIndex;
      if (chestChunk.TIDByIndex(index) != null)
      {
        ChestData data = new ChestData();
        // Ten entries are allocated up front so the loop can index the array when the stored JSON
        // leaves it untouched.
        data.items = new ItemNameAndQuantity[10];
        JsonUtility.FromJsonOverwrite(chestChunk.TIDByIndex(index).data, data);
        for (int i = 0; i < 10; i++)
        {
          if (data.items[i] != null && data.items[i].name != null && data.items[i].name != "")
          {
            content.GetChild(i).GetComponent<ChestItemSlot>().Fill(InventoryController.current.itemByName[data.items[i].name].item, data.items[i].quantity);
          }
          else
          {
            content.GetChild(i).GetComponent<ChestItemSlot>().Clear();
          }
        }
        enabled = true;
      }
    }
    else { enabled = false; }

    return IUIToEnable;
  }
  public void UpdateData(int childIndex)
  {
    if (!enabled) { return; }
    if (chestChunk.TIDByIndex(index) != null)
    {
      ChestData data = new ChestData();
      JsonUtility.FromJsonOverwrite(chestChunk.TIDByIndex(index).data, data);
      if (content.GetChild(childIndex).GetComponent<ChestItemSlot>().item != null)
      {
        data.items[childIndex] = new ItemNameAndQuantity(content.GetChild(childIndex).GetComponent<ChestItemSlot>().item.name, content.GetChild(childIndex).GetComponent<ChestItemSlot>().quantity);
      }
      else
      {
        data.items[childIndex] = new ItemNameAndQuantity(null, 0);
      }
      // Every tile entry in the chunk at this index gets both the new JSON text and the live data
      // object, which keeps the two copies in step.
      for (int i = 0; i < chestChunk.TIDs.Count; i++)
      {
        if (chestChunk.TIDs[i].index == index)
        {
          chestChunk.TIDs[i].data = JsonUtility.ToJson(data);
          chestChunk.TIDs[i].dataInterface = data;
        }
      }
    }
  }
}
