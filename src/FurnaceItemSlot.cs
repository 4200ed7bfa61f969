/*
 * Furnace inventory slot that copies its item name and count into toModify after each base
 * operation. It then asks the shared furnace view to refresh the data for this slot's sibling
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

public class FurnaceItemSlot : ItemSlot
{
  public ItemNameAndQuantity toModify;
  public override void Fill(Item I, int quan)
  {
    base.Fill(I, quan);
    toModify = new ItemNameAndQuantity(I.name, quan);
    FurnaceVUI.current.UpdateData(transform.GetSiblingIndex());
  }
  public override int Add(int quan)
  {
    int r = base.Add(quan);
    toModify.quantity = quantity;
    FurnaceVUI.current.UpdateData(transform.GetSiblingIndex());
    return r;
  }
  public override int Split(int request)
  {
    int r = base.Split(request);
    toModify.quantity = quantity;
    // A split that empties the slot leaves item null, so the name is cleared to mark the entry
    // empty.
    if (item == null)
    {
      toModify.name = null;
    }
    FurnaceVUI.current.UpdateData(transform.GetSiblingIndex());
    return r;
  }
  public override void Swap(ItemSlot toSwap)
  {
    base.Swap(toSwap);
    toModify = new ItemNameAndQuantity(item != null ? item.name : null, quantity);
    FurnaceVUI.current.UpdateData(transform.GetSiblingIndex());
  }
  public override void Clear()
  {
    base.Clear();
    toModify.name = null;
    toModify.quantity = 0;
    FurnaceVUI.current.UpdateData(transform.GetSiblingIndex());
  }
}
