using UnityEngine;

/// <summary>
/// Plays the hit and pickup sounds and the long vibration. instance is set when it wakes, which
/// must happen before UserManager is first used.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public bool isShake = true;

    private AudioSource source;

    private AudioClip hit;

    private AudioClip carry;

    void Awake()
    {
        instance = this;
        source = gameObject.AddComponent<AudioSource>();
        hit = Resources.Load<AudioClip>("Sound/hit");
        carry = Resources.Load<AudioClip>("Sound/carry");
    }

    public void setSound(bool on)
    {
        source.mute = !on;
    }

    public void playHit()
    {
        source.PlayOneShot(hit);
    }

    public void playCarry()
    {
        source.PlayOneShot(carry);
    }

    public void shakeLong()
    {
        if (isShake)
        {
            ADManager.Instance.ShockPhoneTime(400);
        }
    }
}
