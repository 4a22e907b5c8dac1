/*
 * Marker whose position can receive a svetofor; its methods are empty.
 */
using UnityEngine;

public class SvetoforPoint : MonoBehaviour {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
