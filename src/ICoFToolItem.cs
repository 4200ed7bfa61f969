/*
 * Contract for an item with handlers for left, right and middle clicks.
 */
using UnityEngine;

public interface ICoFToolItem
{
    void LeftClick();
    void RightClick();
    void MiddleClick();
}
