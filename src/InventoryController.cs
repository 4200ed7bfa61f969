/*
 * Owns the player's inventory: the slots under content (children 0 to 8 are the hotbar, child 9
 * holds the Bow's arrows), every known item by name with its tally over those slots, the hotbar
 * slot picked with the keys 1 to 9, the moves made by clicking slots, and the list that is saved
 * to and read back from Saves/Inventory.txt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class InventoryController : MonoBehaviour
{
    public static InventoryController current;

    public Transform content;
    /// <summary>
    /// Items that are neither blocks nor tools; VoxelPlayerController.Start adds those after them.
    /// </summary>
    public List<Item> items = new List<Item>();
    public Dictionary<string, ItemQuantitySlots> itemByName = new Dictionary<string, ItemQuantitySlots>();

    [Serializable]
    public class ItemsToSave
    {
        public List<ItemNameAndQuantity> items = new List<ItemNameAndQuantity>();
    }
    public ItemsToSave itemsToSave = new ItemsToSave();

    static readonly KeyCode[] hotbarKeys = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9 };
    int hotbarIndex;
    // The slot chosen by the first click of a move, or null.
    ItemSlot source;

    public ItemSlot HotbarSelectedSlot
    {
        get { return content.GetChild(hotbarIndex).GetComponent<ItemSlot>(); }
    }

    void Awake()
    {
        current = this;
        foreach (Item item in items)
        {
            itemByName.Add(item.name, new ItemQuantitySlots(item));
        }
    }

    void Start()
    {
        if (World.current.saveLoad && File.Exists(World.savesPath + "Inventory.txt"))
        {
            itemsToSave = JsonUtility.FromJson<ItemsToSave>(new FileEditor().Read(World.savesPath, "Inventory.txt"));
            for (int i = 0; i < itemsToSave.items.Count && i < content.childCount; i++)
            {
                ItemNameAndQuantity saved = itemsToSave.items[i];
                if (!string.IsNullOrEmpty(saved.name) && itemByName.ContainsKey(saved.name))
                {
                    content.GetChild(i).GetComponent<ItemSlot>().Fill(itemByName[saved.name].item, saved.quantity);
                }
            }
        }
    }

    void Update()
    {
        for (int i = 0; i < hotbarKeys.Length; i++)
        {
            if (Input.GetKeyDown(hotbarKeys[i]))
            {
                hotbarIndex = i;
            }
        }
    }

    public void LogItem(ItemSlot slot, int change, bool fill)
    {
        if (slot.item == null)
        {
            return;
        }
        itemByName[slot.item.name].quantity += change;
    }

    public void UpdateItemsToSave()
    {
        itemsToSave.items.Clear();
        for (int i = 0; i < content.childCount; i++)
        {
            ItemSlot slot = content.GetChild(i).GetComponent<ItemSlot>();
            itemsToSave.items.Add(slot.item != null ? new ItemNameAndQuantity(slot.item.name, slot.quantity) : new ItemNameAndQuantity());
        }
    }

    /// <summary>
    /// The first click on a slot with an item chooses it; the next click on another slot moves the
    /// chosen stack there, and a click on the chosen slot again drops the choice.
    /// </summary>
    public void SlotClicked(ItemSlot slot)
    {
        if (source != null && source.item == null)
        {
            source = null;
        }
        if (source == null)
        {
            if (slot.item != null)
            {
                source = slot;
            }
            return;
        }
        if (slot != source)
        {
            if (slot.item == null)
            {
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    // Half, rounded up, so a single item still moves.
                    int half = (source.quantity + 1) / 2;
                    slot.Fill(source.item, half);
                    source.Split(half);
                }
                else
                {
                    slot.Fill(source.item, source.quantity);
                    source.Clear();
                }
            }
            else if (slot.item.name == source.item.name)
            {
                int left = slot.Add(source.quantity);
                source.Split(source.quantity - left);
            }
            else
            {
                slot.Swap(source);
                // Swap runs only slot's override; Add(0) lets the source's override record its new item too.
                source.Add(0);
            }
        }
        source = null;
    }
}
