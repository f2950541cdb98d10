using UnityEngine;

/// <summary>
/// On a preview car: turns it about its vertical axis while enabled.
/// </summary>
public class RotateListen : MonoBehaviour
{
    public float degreesPerSecond = 60f;

    void Update()
    {
        transform.localRotation = transform.localRotation * Quaternion.Euler(0, degreesPerSecond * Time.unscaledDeltaTime, 0);
    }
}
