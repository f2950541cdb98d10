using Game.CrazyBus.Scripts.UI;
using UnityEngine;

/// <summary>
/// Puts a skin's material on the car body.
/// </summary>
public class SkinChange : MonoBehaviour
{
    public MeshRenderer body;

    /// <summary>
    /// name is a folder of SkinUI.skins; empty means the default skin, the first. The first six
    /// keep their material under a "Bcar01_" prefix, as in LoginUI.Acquire.
    /// </summary>
    public void changeSkin(string name)
    {
        if (name == string.Empty)
        {
            name = SkinUI.skins[0];
        }
        int index = System.Array.IndexOf(SkinUI.skins, name);
        body.material = Resources.Load<Material>("Material/" + name + "/" + (index < 6 ? "Bcar01_" : "") + name);
    }
}
