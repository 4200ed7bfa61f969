using UnityEngine;

public class Stamina : MonoBehaviour
{
    public float startingValue;
    public float value;
    /// <summary>
    /// how fast your stamina comes back
    /// </summary>
    public float recoverySpeed;
    /// <summary>
    /// how long it takes to recover from zero stamina(forced),also stamina management system
    /// </summary>
    public float recoveryTime;
    /// <summary>
    /// max value of recoveryTime
    /// </summary>
    [HideInInspector] public float recoveryTimeMax;

    private bool damagedThisFrame;

    public System.Action<float> StaminaChanged;
    public System.Action StaminaPositive;
    public System.Action StaminaOut;

    private void Start()
    {
        value = startingValue;
        recoveryTimeMax = recoveryTime;
        recoveryTime = 0; //set to 0 to effectively disable recoveryTime until out of stamina
    }

    void Update()
    {
        if (!damagedThisFrame && recoveryTime <= 0 && value < startingValue)
        {
            StaminaChange(recoverySpeed * Time.deltaTime);
        }
        if (recoveryTime > 0)
        {
            recoveryTime -= Time.deltaTime;
            if (recoveryTime <= 0)
            {
                StaminaPositive.Invoke();
            }
        }
        damagedThisFrame = false;
    }

    public void StaminaChange(float difference)
    {
        value = Mathf.Clamp(value + difference, 0, startingValue);
        if (value <= 0)
        {
            recoveryTime = recoveryTimeMax;
            StaminaOut.Invoke();
        }
        StaminaChanged.Invoke(value);
        if (difference <= 0)
        {
            damagedThisFrame = true;
        }
    }
}
