/*
 * A tool item whose right click fires an arrow from the camera, using up one Arrow from inventory
 * slot 9 (the tenth child of InventoryController.content); if there is no arrow there, nothing
 * happens.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Bow", menuName = "CoF/ToolItems/Bow")]
public class Bow : ScriptableObject, ICoFToolItem
{
    public GameObject arrow;
    public float arrowsSpeed;

    public void LeftClick()
    {

    }

    public void MiddleClick()
    {

    }

    public void RightClick()
    {
        var slotToSearch = InventoryController.current.content.GetChild(9).gameObject.GetComponent<ItemSlot>();
        if (slotToSearch.item == null || slotToSearch.item.name != "Arrow")
        {
            return;
        }

        slotToSearch.Split(1);

        GameObject tempArrow = Instantiate(arrow, Camera.main.transform.position + Camera.main.transform.forward, Quaternion.LookRotation(Camera.main.transform.forward));

        tempArrow.GetComponent<Rigidbody>().velocity = Camera.main.transform.forward * arrowsSpeed;
        // The new arrow gets its Rigidbody reference here, which BowsArrow reads each step.
        tempArrow.GetComponent<BowsArrow>().RB = tempArrow.GetComponent<Rigidbody>();
    }
}
