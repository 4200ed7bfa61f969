/*
 * A furnace panel view that, each frame while a furnace and a smelt item are set, copies smelting
 * progress and fuel time into the sliders and tints an image by the item's name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PickFunaceVUI : FurnaceVUI
{
    public Image colorToChange;
    public Color ironColor;
    public Color goldColor;

    private void Update()
    {
        if (furnaceData != null && smelt != null && smelt.item != null && smelt.item.name != null)
        {
            smeltingProgress.value = furnaceData.prodTimeSmelting;
            fuelLeft.value = furnaceData.fuelTimeLeft;

            //Color Change To Match Iron Ingot
            if (smelt.item.name == "Iron Ore")
            {
                colorToChange.color = ironColor;
            }

            //Color Change To Match Gold Ingot
            if (smelt.item.name == "Gold Block")
            {
                // Any other item leaves whatever tint was set last.
                colorToChange.color = goldColor;
            }
        }
    }
}
