using System.Collections.Generic;
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// On a pickup point: colliers holds the colliders inside its trigger.
    /// </summary>
    public class Shop : MonoBehaviour
    {
        public List<GameObject> colliers = new List<GameObject>();

        void OnTriggerEnter(Collider other)
        {
            colliers.Add(other.gameObject);
        }

        void OnTriggerExit(Collider other)
        {
            colliers.Remove(other.gameObject);
        }
    }
}
