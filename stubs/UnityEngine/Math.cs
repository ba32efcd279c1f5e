// Stand-in for the engine (UnityEngine): the vector, rotation, matrix, rectangle, colour and maths
// types that the project's scripts call.
using System;

namespace UnityEngine {
    /// <summary>
    /// Unity defines == and != on Vector3 as a near-equality; this stub defines neither, so
    /// positions compare through the default Equals, which needs every component exactly equal.
    /// </summary>
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0) {
        }

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b) {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        /// <summary>
        /// Unity prints each component to a fixed number of decimals; this prints the float's
        /// default text, as in (0, 2, -10).
        /// </summary>
        public override string ToString() {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        /// <summary>A turn of angle degrees about the axis.</summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis) {
            double half = angle * Math.PI / 360;
            float length = Vector3.Distance(axis, Vector3.zero), s = (float)Math.Sin(half) / length;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        /// <summary>Degrees about z, then x, then y.</summary>
        public static Quaternion Euler(Vector3 euler) {
            return AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, new Vector3(1, 0, 0)) * AngleAxis(euler.z, new Vector3(0, 0, 1));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            Quaternion turned = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(turned.x, turned.y, turned.z);
        }
    }

    /// <summary>A translation, rotation and scale, kept as the three parts it is made of.</summary>
    public struct Matrix4x4 {
        public Vector3 translation, scale;
        public Quaternion rotation;

        public static Matrix4x4 TRS(Vector3 translation, Quaternion rotation, Vector3 scale) {
            return new Matrix4x4 { translation = translation, rotation = rotation, scale = scale };
        }
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b) {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color blue { get { return new Color(0, 0, 1); } }
    }

    public static class Mathf {
        public static float Clamp(float value, float min, float max) {
            return value < min ? min : value > max ? max : value;
        }
    }
}
