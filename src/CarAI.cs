using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses where a computer-driven car goes. Target is a point of pointList, a pickup point, or
/// for the police the car it chases. A car whose target is a pickup point stops inside it to
/// board and moves on when the point is gone.
/// </summary>
public class CarAI : MonoBehaviour
{
    public List<GameObject> pointList = new List<GameObject>();

    public GameObject Target;

    public bool isCop;

    /// <summary>True while the car stands inside its pickup point.</summary>
    public bool arrived;

    void Update()
    {
        arrived = false;
        if (isCop)
        {
            return;
        }
        if (Target == null)
        {
            ChangeTarget3();
            return;
        }
        float distance = Vector3.Distance(new Vector3(Target.transform.position.x, 0, Target.transform.position.z), new Vector3(transform.position.x, 0, transform.position.z));
        if (Target.GetComponent<Game.CrazyBus.Scripts.Shop>() != null)
        {
            arrived = distance < 0.3f;
        }
        else if (distance < 0.3f)
        {
            ChangeTarget3();
        }
    }

    public void ChangeTarget(GameObject go)
    {
        Target = go;
    }

    /// <summary>
    /// The next target: a point of pointList other than the current one, at random.
    /// </summary>
    public void ChangeTarget3()
    {
        List<GameObject> others = pointList.FindAll(p => p != null && p != Target);
        if (others.Count > 0)
        {
            Target = others[Random.Range(0, others.Count)];
        }
    }
}
