using UnityEngine;

/// <summary>
/// The car's signal lights: its object is shown while they are on.
/// </summary>
public class CarSignals : MonoBehaviour
{
    public void SetValue(bool value)
    {
        gameObject.SetActive(value);
    }
}
