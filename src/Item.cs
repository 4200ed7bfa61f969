/*
 * The base of every item the inventory holds: blocks, furnace items, tools and other custom items.
 */
using System;
using UnityEngine;

[Serializable]
public class Item
{
    public string name;
    public Sprite image;
    public int maxStack;
}
