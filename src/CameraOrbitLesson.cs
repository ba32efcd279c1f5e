using UnityEngine;

/// <summary>
/// On the lesson camera: while turned on, orbits the camera about the scene's origin, where the
/// lesson stands.
/// </summary>
public class CameraOrbitLesson : SingletonScript<CameraOrbitLesson> {
    public GameObject orbitIcon;
    public float degreesPerSecond = 30;
    bool orbiting = false;
    Vector3 startPosition;
    Quaternion startRotation;

    public void TurnOn() {
        if (orbiting) {
            return;
        }
        startPosition = transform.position;
        startRotation = transform.rotation;
        orbiting = true;
    }

    // Puts the camera back where TurnOn found it.
    public void TurnOff() {
        if (!orbiting) {
            return;
        }
        orbiting = false;
        transform.position = startPosition;
        transform.rotation = startRotation;
    }

    void Update() {
        if (orbiting) {
            transform.RotateAround(Vector3.zero, Vector3.up, degreesPerSecond*Time.deltaTime);
        }
    }
}
