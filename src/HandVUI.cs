/*
 * Shows or hides this panel, unlocking and showing the cursor while it is open, and returns its
 * configured IUIToEnable names.
 */
using UnityEngine;

public class HandVUI : MonoBehaviour, IVoxelPlayerUI
{
    public string blockName;
    public string[] IUIToEnable;

    public string BlockName()
    {
        return blockName;
    }

    public string[] Toggle(bool e)
    {
        gameObject.SetActive(e);
        Cursor.visible = e;
        Cursor.lockState = e ? CursorLockMode.None : CursorLockMode.Locked;
        return IUIToEnable;
    }
}
