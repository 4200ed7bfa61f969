/*
 * Extends Item with a private type string.
 */
using UnityEngine;

public class CoFItem : Item
{
    private string type;
}
