using UnityEngine;

/// <summary>
/// Drives a bus or the police car through its Rigidbody: the player's car from the joystick
/// (input, in screen pixels from where the touch began), the others toward their CarAI target.
/// A hit pushes the car for a moment and may protect it; disabled, the car doesn't drive.
/// </summary>
public class CarController : MonoBehaviour
{
    /// <summary>The car's size: "Small", "Mid" or "Big".</summary>
    public string skinName = "Small";

    public bool isMyCar;

    /// <summary>Set for a short while after a protected hit: no passengers are taken from it.</summary>
    public bool isProtect;

    /// <summary>Set for a short while after a police hit: the police can't catch it again.</summary>
    public bool isCopProtect;

    public bool setCop;

    /// <summary>Set to 0 by the tutorial for its rival; nothing in the game reads it.</summary>
    public int static1;

    /// <summary>The player's speed; computer-driven cars go at three quarters of it.</summary>
    public float speed = 2f;

    /// <summary>The joystick's offset while it is held; zero when it is let go.</summary>
    public Vector2 input;

    private float pushTime;

    private float protectTime;

    private float boostTime;

    void Update()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        protectTime -= Time.deltaTime;
        if (protectTime <= 0)
        {
            isProtect = false;
            isCopProtect = false;
        }
        boostTime -= Time.deltaTime;
        // A pushed car slides with the push until it ends.
        pushTime -= Time.deltaTime;
        if (pushTime > 0)
        {
            return;
        }
        Vector3 dir = Vector3.zero;
        CarAI ai = GetComponent<CarAI>();
        if (isMyCar)
        {
            if (input.magnitude > 10)
            {
                // Screen right is the camera's right; screen up (y falling) is its forward.
                Transform cam = GameObject.FindWithTag("listen").transform;
                Vector3 right = cam.right;
                Vector3 forward = cam.forward;
                right.y = 0;
                forward.y = 0;
                dir = (right.normalized * input.x - forward.normalized * input.y).normalized;
            }
        }
        else if (ai != null && ai.enabled && ai.Target != null && !ai.arrived)
        {
            dir = ai.Target.transform.position - transform.position;
            dir.y = 0;
            dir = dir.normalized;
        }
        rb.velocity = dir * speed * (isMyCar ? 1f : 0.75f) * (boostTime > 0 ? 1.5f : 1f);
        if (dir != Vector3.zero)
        {
            transform.rotation = Quaternion.Euler(0, Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg, 0);
        }
    }

    /// <summary>
    /// Pushes the car along dir for 0.3 s; with protect, it is protected for 1.5 s.
    /// </summary>
    public void AddHitForce(Vector3 dir, bool protect)
    {
        GetComponent<Rigidbody>().velocity = dir * 3f;
        pushTime = 0.3f;
        if (protect)
        {
            isProtect = true;
            isCopProtect = true;
            protectTime = 1.5f;
        }
    }

    /// <summary>
    /// Half again as fast for one second.
    /// </summary>
    public void AddSpeed()
    {
        boostTime = 1f;
    }
}
