/*
 * Runs a recording Touchable subclass through the InputManager by holding and releasing the
 * simulated mouse button over it for chosen numbers of frames. The tests check the order of
 * callbacks, the swap between the off and on textures, and what happens to the activated effect.
 * Scene rebuilds the whole world each time, so one test can start over halfway through.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A touch button under the pointer, through the InputManager.</summary>
public class TouchTests : World {
    /// <summary>
    /// Two separate textures let Assert.Same tell which one the renderer is showing.
    /// </summary>
    readonly Texture off = new Texture2D(1, 1), on = new Texture2D(1, 1);

    class Button : Touchable {
        public List<string> calls = new List<string>();
        public override void BeginTouch(Vector3 t) { calls.Add("Begin"); }
        public override void EndTouch(float duration) { calls.Add("End"); }
        public override void CancelTouch(float duration) { calls.Add("Cancel"); }
        public override void Tapped(float duration) { calls.Add("Tapped"); }
        public override void Dragged(Vector3 t, float duration) { calls.Add("Dragged"); }
        public override void MouseReleasedOver(Vector3 t) { calls.Add("Released"); }
    }

    /// <summary>
    /// The button is set up while inactive and only then activated, so its radius, texture and
    /// effect are in place when it turns on. The pointer starts at the centre of the screen, over
    /// the button, and moving it to Vector3.zero takes it off.
    /// </summary>
    Button Scene() {
        EngineHost.Reset();
        new GameObject("Camera").AddComponent<Camera>();
        new GameObject("Managers").AddComponent<InputManager>();
        var effect = new GameObject("Sparkle");
        effect.AddComponent<Probe>();
        Probe.heard.Clear();
        var gameObject = new GameObject("Button");
        gameObject.SetActive(false);
        gameObject.AddComponent<Renderer>().material.mainTexture = off;
        var button = gameObject.AddComponent<Button>();
        button.touchRadius = 1;
        button.onTexture = on;
        button.activatedEffect = effect;
        gameObject.SetActive(true);
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        return button;
    }

    /// <summary>
    /// The frame after the release lets the InputManager handle the button going up.
    /// </summary>
    static void Press(int frames) {
        Input.holdingButton = true;
        Frames(frames);
        Input.holdingButton = false;
        Frames(1);
    }

    static Texture Shown(Button button) {
        return button.GetComponent<Renderer>().material.mainTexture;
    }

    [Fact]
    public void ATapTogglesAndAHeldPressDrags() {
        var button = Scene();
        // A two-frame press counts as a tap. It switches to the on texture and copies the effect,
        // which leaves two Probes.
        Press(2);
        Assert.Equal(new[] { "Begin", "Released", "End", "Tapped" }, button.calls);
        Assert.Same(on, Shown(button));
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Probe>().Length);
        // A second tap switches back to off, and the effect receives Conclude.
        Press(2);
        Assert.Same(off, Shown(button));
        Assert.Equal(new[] { "Conclude" }, Probe.heard);

        button = Scene();
        // An eight-frame press counts as a drag: there is no tap, and the texture does not change.
        Press(8);
        Assert.Contains("Dragged", button.calls);
        Assert.DoesNotContain("Tapped", button.calls);
        Assert.Same(off, Shown(button));
    }

    [Fact]
    public void HoldToActivateTapsOnPressAndRelease() {
        var button = Scene();
        // In hold-to-activate mode a tap fires on the press itself and again on the release, so
        // the texture is on while held and off afterwards.
        SingletonScript<InputManager>.i.useHoldToActivateInstead = true;
        Input.holdingButton = true;
        Frames(1);
        Assert.Same(on, Shown(button));
        Press(1);
        Assert.Equal(new[] { "Begin", "Tapped", "Released", "End", "Tapped" }, button.calls);
        Assert.Same(off, Shown(button));

        button = Scene();
        SingletonScript<InputManager>.i.useHoldToActivateInstead = true;
        Input.holdingButton = true;
        Frames(1);
        // Moving off while holding cancels the touch instead of ending it, and the effect still
        // concludes.
        Input.mousePosition = Vector3.zero;
        Press(1);
        Assert.Equal(new[] { "Begin", "Tapped", "Cancel" }, button.calls);
        Assert.Same(off, Shown(button));
        Assert.Equal(new[] { "Conclude" }, Probe.heard);
    }

    [Fact]
    public void MovingOffOrDisablingLosesTheTouch() {
        var button = Scene();
        // With no down event required, leaving the button while holding is expected to cancel the
        // touch.
        button.requireDownEventToActivate = false;
        Input.holdingButton = true;
        Frames(1);
        Input.mousePosition = Vector3.zero;
        Frames(2);
        Assert.Equal(new[] { "Begin", "Cancel" }, button.calls);

        button = Scene();
        // A disabled component receives no callbacks at all.
        button.enabled = false;
        Press(2);
        Assert.Empty(button.calls);
    }
}
