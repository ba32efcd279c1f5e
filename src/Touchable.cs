using UnityEngine;

// Touchable refers to a class that can receive a touch event
public class Touchable : Script {   // This is a template class for Touchable objects to derive from
    [HideInInspector]
    private bool isGrabbed;
    [HideInInspector]
    public float touchRadius;
    private float touchDuration; // Duration since start of touch event
    protected Texture offTexture;
    public Texture onTexture;
    private bool _toggled = false;
    protected virtual bool toggled {
        get { return _toggled; }
        set {
            bool wasToggled = _toggled;
            _toggled = value;
            if (GetComponent<Renderer>() != null && onTexture != null) {
                GetComponent<Renderer>().material.mainTexture = _toggled ? onTexture : offTexture;
            }
            if (_toggled) {
                if (activatedEffect && !wasToggled) {
                    effectInstance = Instantiate(activatedEffect, transform.position, transform.rotation) as GameObject;
                }
            } else if (effectInstance) {
                // The effect is only told to conclude, and this class never destroys it.
                effectInstance.BroadcastMessage ("Conclude");
            }
        }
    }
    public GameObject activatedEffect; // Effect displayed when button is on
    private GameObject effectInstance;

    // All touchable stuff starts from here:

    protected virtual void Start() {
        // Captures the material's starting texture as the off state, so toggling before Start
        // leaves offTexture unset.
        if ( GetComponent<Renderer>() ) {
            offTexture = GetComponent<Renderer>().material.mainTexture;
        }
    }

	// Register and Unregister this touchable with the input manager
    public void OnEnable() {
		SingletonScript<InputManager>.i.AddTouchable(this);
		}

    public void OnDisable() {
        // Unity converts a destroyed manager to false, which skips removal during teardown.
        if ((bool)SingletonScript<InputManager>.i) {
            SingletonScript<InputManager>.i.RemoveTouchable(this);
        }
	}

	// This function is called when the user presses down on the button (useful if you need to do more than set a toggle on/off)
	public virtual void BeginTouch(Vector3 t) {}

	/* This function will be called while the user continues to hold down on this .
	 * Do not override if you want all the variables Update does to work */
	public virtual void UpdateTouch(Vector3 t, float duration) {}

	// This function is called when the user lets go on this button.
	public virtual void EndTouch(float duration) {}

	// Called when the touch is lost without being released over this touchable.
	public virtual void CancelTouch(float duration) {}

	// Generic event that is called when the user taps/presses on the touchable
	public virtual void Tapped(float duration) {}

	// Called while the user is dragging across the touchable.
	public virtual void Dragged(Vector3 t, float duration) {}

	// Called when the mouse button is released over the Touchable object.
	public virtual void MouseReleasedOver(Vector3 t) {}

	// Called for each frame this touch is alive
	public void TouchedThisFrame(Vector3 t) {
		// Call begin touch if mouse was pressed or mode does not require down event.
		if ((Input.GetMouseButtonDown(0) || !requireDownEventToActivate) && !isGrabbed) {
			touchDuration = 0;
			BeginTouch(t);

			// In hold mode the control turns on at press, so Tapped fires here with duration zero
			// and fires again on release.
			if (SingletonScript<InputManager>.i.useHoldToActivateInstead) {
				toggled = true;
				Tapped(touchDuration);
			}

			isGrabbed = true;
		}

		UpdateTouch(t, touchDuration);
		touchedOnFrame = Time.frameCount;  // Let's us know the last time the touch was seen so we can tap
	}

	// Override to return a better suited radius.
	// Bigger this radius, the more likely this will be the touch receiver when simultaneous buttons
	public virtual bool clickedAtPoint(Vector3 p) {
		return Vector3.Distance(p, transform.position) < touchRadius;
	}

	int touchedOnFrame = int.MinValue;  // Last frame on which the touch was observed (to test if it missed a frame)
	public bool requireDownEventToActivate = true;	// Call BeginTouch with mouse-down event

	// Update is called once per frame
	public void Update() {
		// Only for touches which this script has reserved:
		if(isGrabbed) {
			// Make sure "touched this frame" was actually the last thing to touch
			int elapsedFrames = Time.frameCount - touchedOnFrame;

			// Missed frame cancel
			if(elapsedFrames > 1 && isGrabbed) {
				// When a down event is required, a missed frame does not cancel, and the grab
				// holds until mouse-up.
				if(!requireDownEventToActivate) {
					CancelTouch(touchDuration);
					isGrabbed = false;
					if(SingletonScript<InputManager>.i.useHoldToActivateInstead) { toggled = false; }
				}
			}

			// Mouse-up finish touch
			if(Input.GetMouseButtonUp(0)) {
				// Release ends the touch only if it was last seen exactly one frame earlier. More
				// than one frame earlier cancels it, and the same frame does neither, but all
				// three ungrab.
				if(elapsedFrames == 1) {
					EndTouch(touchDuration);
					if(SingletonScript<InputManager>.i.useHoldToActivateInstead) {
						toggled = false;
						Tapped(touchDuration);	// Fire it again on release
					}
					// A release counts as a tap only when held less than tapDragThreshold seconds:
					// with 0.2, a 0.15 s press toggles and a 0.3 s press does not.
					if(touchDuration < SingletonScript<InputManager>.i.tapDragThreshold
					   && !SingletonScript<InputManager>.i.useHoldToActivateInstead) {
						toggled = !toggled;
						Tapped(touchDuration);
					}
					touchDuration = 0;
				} else if(elapsedFrames > 1) {
					// Don't leave touch grabbed, but they didn't release over touchable
					CancelTouch(touchDuration);
					if(SingletonScript<InputManager>.i.useHoldToActivateInstead) { toggled = false; }
				}

				// Done with this grabbed touch
				isGrabbed = false;
			}

			if(isGrabbed && touchDuration > SingletonScript<InputManager>.i.tapDragThreshold) {
				// Report a drag if held for long enough
				Vector3 screenPointInWorld = InputManager.ScreenToWorldPoint(Input.mousePosition);
				Dragged(screenPointInWorld, touchDuration);
			}

			// Record duration of touch so far
			touchDuration += Time.deltaTime;
		}
	}

	// Encases this touch
	protected void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, touchRadius);
	}
}
