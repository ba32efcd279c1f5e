using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands the pointer to the registered touchables: each frame the button is held, the first one
/// under the pointer is touched; on release, the one under it hears of it.
/// </summary>
public class InputManager : SingletonScript<InputManager> {
    public bool useHoldToActivateInstead = false;
    // Seconds a touch may last and still count as a tap; longer is a drag.
    public float tapDragThreshold = 0.2f;
    List<Touchable> touchables = new List<Touchable>();

    public void AddTouchable(Touchable touchable) {
        touchables.Add(touchable);
    }

    public void RemoveTouchable(Touchable touchable) {
        touchables.Remove(touchable);
    }

    public static Vector3 ScreenToWorldPoint(Vector3 screenPoint) {
        return Camera.main.ScreenToWorldPoint(screenPoint);
    }

    void Update() {
        bool held = Input.GetMouseButton(0);
        if (!held && !Input.GetMouseButtonUp(0)) {
            return;
        }
        Vector3 point = ScreenToWorldPoint(Input.mousePosition);
        Touchable touched = touchables.Find(touchable => touchable.clickedAtPoint(point));
        if (touched == null) {
            return;
        }
        if (held) {
            touched.TouchedThisFrame(point);
        } else {
            touched.MouseReleasedOver(point);
        }
    }
}
