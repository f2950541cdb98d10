using UnityEngine;

/// <summary>
/// On a hit effect: removes it after one second.
/// </summary>
public class Effect : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 1f);
    }
}
