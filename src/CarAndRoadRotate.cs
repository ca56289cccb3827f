/*
 * Spins this object about its local up axis at RotateSpeed degrees per second.
 */
using UnityEngine;
public class CarAndRoadRotate : MonoBehaviour {
    public float RotateSpeed;
    void Update() {
        transform.Rotate(Vector3.up, Time.deltaTime * RotateSpeed);
    }
}
