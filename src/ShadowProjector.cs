using UnityEngine;

/// <summary>
/// On the scene's shadow object: which camera setup the shadows follow, 1 for the home screen
/// and 2 for the driving scene. Shadows are not drawn here.
/// </summary>
public class ShadowProjector : MonoBehaviour
{
    public int setup = 1;

    public void setCamera2()
    {
        setup = 2;
    }
}
