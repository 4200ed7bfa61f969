/*
 * Wraps each slot change so that, once the base slot has changed, the linked chest view rewrites
 * this slot's entry in the chest's stored data, using the slot's sibling index as its array
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestItemSlot : ItemSlot
{
  public ChestVUI toUpdate;
  public override void Fill(Item I, int quan)
  {
    base.Fill(I, quan);
    toUpdate.UpdateData(transform.GetSiblingIndex());
  }
  public override int Add(int quan)
  {
    int r = base.Add(quan);
    toUpdate.UpdateData(transform.GetSiblingIndex());
    return r;
  }
  public override int Split(int request)
  {
    int r = base.Split(request);
    toUpdate.UpdateData(transform.GetSiblingIndex());
    return r;
  }
  public override void Swap(ItemSlot toSwap)
  {
    base.Swap(toSwap);
    toUpdate.UpdateData(transform.GetSiblingIndex());
  }
  public override void Clear()
  {
    base.Clear();
    toUpdate.UpdateData(transform.GetSiblingIndex());
  }
}
