using UnityEngine;

public class ResLoadManager
{
    /// <summary>
    /// A new instance of the prefab at path under Resources.
    /// </summary>
    public static GameObject getRes(string path)
    {
        return (GameObject)Object.Instantiate(Resources.Load(path));
    }
}
