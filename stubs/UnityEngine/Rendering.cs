// Stand-in for the engine (UnityEngine): textures, materials, renderers, the camera, the screen,
// the GUI, gizmos and render settings. Nothing is drawn; each keeps the values it is given.
using System;

namespace UnityEngine {
    public enum FogMode { Linear }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute {
    }

    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object {
        public Texture mainTexture;
    }

    public class Renderer : Component {
        public Material material = new Material();
    }

    public class SkinnedMeshRenderer : Renderer {
        public bool updateWhenOffscreen;
    }

    public class Camera : Behaviour {
        const float pixelsPerUnit = 100;

        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        /// <summary>Screen pixels about the screen's centre, as world units about the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return transform.position + new Vector3((position.x - Screen.width / 2f) / pixelsPerUnit, (position.y - Screen.height / 2f) / pixelsPerUnit, position.z);
        }
    }

    public static class LayerMask {
        // The engine's built-in layers, then the project's own from layer 8 on.
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "PlayerLayer" };

        public static int NameToLayer(string layerName) {
            return Array.IndexOf(layers, layerName);
        }
    }

    public static class Screen {
        public static int width = 1024, height = 768;
    }

    public static class GUI {
        public static Matrix4x4 matrix;

        public static void DrawTexture(Rect position, Texture image) {
        }
    }

    public static class Gizmos {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius) {
        }
    }

    public static class RenderSettings {
        public static bool fog;
        public static FogMode fogMode;
        public static float fogDensity, fogStartDistance, fogEndDistance;
        public static Color fogColor;
    }
}
