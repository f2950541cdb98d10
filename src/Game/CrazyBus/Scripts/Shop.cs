using System.Collections.Generic;
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// On a pickup point: colliders lists what is inside its trigger.
    /// </summary>
    public class Shop : MonoBehaviour
    {
        public List<GameObject> colliders = new List<GameObject>();

        void OnTriggerEnter(Collider other)
        {
            colliders.Add(other.gameObject);
        }

        void OnTriggerExit(Collider other)
        {
            colliders.Remove(other.gameObject);
        }
    }
}
