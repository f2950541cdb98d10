/*
 * Unity component exposing one GameObject reference; its Start and Update methods have no body.
 */
using UnityEngine;

public class HitAssist : MonoBehaviour {
    /// <summary>
    /// Public, so Unity serializes it and shows it in the Inspector.
    /// </summary>
    public GameObject rootGameObject;

    void Start() {
    }

    void Update() {
    }
}
