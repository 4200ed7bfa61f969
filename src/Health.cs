/*
 * Tracks hit points for one object and tells listeners through the HealthChanged and Died actions.
 * Hit is the entry point, called directly or through SendMessage with a HitInfo, and the small
 * structs carry the damage, the change and the attacker's name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public struct HitInfo
{
    public float damage;
    public string attacker;

    public HitInfo(float damage, string attacker)
    {
        this.damage = damage;
        this.attacker = attacker;
    }
}

public struct HealthChangeInfo
{
    public float difference;

    public HealthChangeInfo(float change)
    {
        difference = change;
    }
}

public struct DeathInfo
{
    public string murderer;

    public DeathInfo(string murderer)
    {
        this.murderer = murderer;
    }
}

[System.Serializable]
public class Health : MonoBehaviour
{
    public System.Action<HealthChangeInfo> HealthChanged;
    public System.Action<DeathInfo> Died;

    /// <summary>
    /// Original health value before gameplay.
    /// </summary>
    public float startingValue;

    /// <summary>
    /// Current health value.
    /// </summary>
    public float value;

    /// <summary>
    /// Check if the holder of this script is dead or has lots all of their life.
    /// </summary>
    public bool isDead;

    /// <summary>
    /// Names of tags of the objects that you are playing with.
    /// (ex. GetComponent<Health>().alignedWith;).
    /// </summary>
    public string[] alignedWith;

    private void Start()
    {
        // Start resets value, so whatever value held before play is replaced by startingValue.
        value = startingValue;
    }

    public void Hit(HitInfo hitInfo)
    {
        if(alignedWith.Contains(hitInfo.attacker))
        {
            return;
        }

        if (!isDead)
        {
            // Clamping keeps value at zero or above and stops negative damage from healing: with 5
            // left, 8 damage takes 5 and kills. Died is raised before HealthChanged, and once
            // isDead is set, later hits do nothing.
            float difference = Mathf.Clamp(hitInfo.damage, 0, value);
            value = value - difference;

            if (value <= 0)
            {
                isDead = true;
                if (Died != null)
                {
                    Died(new DeathInfo(hitInfo.attacker));
                }
            }

            if (HealthChanged != null)
            {
                HealthChanged(new HealthChangeInfo(difference));
            }
        }
    }
}
