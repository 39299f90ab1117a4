// Stand-in for the Unity engine: the orthographic camera and the screen, and the renderers and
// particle systems, which keep their state and draw nothing.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    /// <summary>An orthographic camera looking along z, showing orthographicSize units above and below its centre.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>The live camera of the object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject o in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    if (o.GetComponent<Camera>() != null) return o.GetComponent<Camera>();
                }
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 point)
        {
            Vector3 c = transform.position;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(c.x + (2 * point.x - 1) * orthographicSize * aspect, c.y + (2 * point.y - 1) * orthographicSize, c.z + point.z);
        }

        public Ray ScreenPointToRay(Vector3 pixel) =>
            new Ray(ViewportToWorldPoint(new Vector3(pixel.x / Screen.width, pixel.y / Screen.height, 0)), new Vector3(0, 0, 1));
    }

    public class Shader : Object { }

    /// <summary>A unit sprite, scaled by its transform.</summary>
    public class SpriteRenderer : Component
    {
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.localScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class LineRenderer : Component
    {
        public string sortingLayerName;
        public int sortingOrder;
        public float startWidth, endWidth;
        Vector3[] positions = new Vector3[0];

        public int positionCount => positions.Length;

        public void SetVertexCount(int count) => Array.Resize(ref positions, count);

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        bool emitting;

        public bool isPlaying { get; private set; }

        public EmissionModule emission => new EmissionModule(this);

        public void Play() => isPlaying = true;

        /// <summary>A handle on the system's emission: setting enabled sets it on the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public bool enabled
            {
                get => system.emitting;
                set => system.emitting = value;
            }
        }
    }
}
