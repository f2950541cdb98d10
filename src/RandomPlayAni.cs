using UnityEngine;

/// <summary>
/// On a passenger figure: plays one of its animations, chosen at random.
/// </summary>
public class RandomPlayAni : MonoBehaviour
{
    public string[] animations = new string[] { "idle", "wave", "jump" };

    public string playing;

    public void playAni()
    {
        playing = animations[Random.Range(0, animations.Length)];
    }
}
