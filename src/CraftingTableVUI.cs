/*
 * Shows or hides every listed object together and returns the names of other panels the caller
 * should toggle with it.
 */
using UnityEngine;

public class CraftingTableVUI : MonoBehaviour, IVoxelPlayerUI
{
  public string blockName;
  public string[] IUIToEnable;
  public GameObject[] OBJs;
  public string BlockName()
  {
    return blockName;
  }
  public string[] Toggle(bool e)
  {
    foreach (var item in OBJs)
    {
      item.SetActive(e);
    }
    return IUIToEnable;
  }
}
