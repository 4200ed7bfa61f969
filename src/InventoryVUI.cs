/*
 * Toggles a set of listed objects rather than its own object, unlocking the cursor while open, and
 * returns its configured IUIToEnable names.
 */
using UnityEngine;

public class InventoryVUI : MonoBehaviour, IVoxelPlayerUI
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
        foreach (GameObject g in OBJs)
            g.SetActive(e);
        Cursor.visible = e;
        Cursor.lockState = e ? CursorLockMode.None : CursorLockMode.Locked;
        return IUIToEnable;
    }
}
