using UnityEngine;

/// <summary>
/// The name of the car's size skin, the child that holds its body and hit points.
/// </summary>
public class SkinController : MonoBehaviour
{
    public string skin = "Small";
}
