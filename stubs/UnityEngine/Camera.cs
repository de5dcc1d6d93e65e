// Stand-in of Unity's Camera, Light, Renderer and MeshRenderer (UnityEngine), written for this project's scripts; not Unity's code.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }

        public float fieldOfView { get; } = 60f;

        public int pixelWidth => targetTexture != null ? targetTexture.width : 800;

        public int pixelHeight => targetTexture != null ? targetTexture.height : 450;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            return new Vector3(
                (local.x / halfWidth * 0.5f + 0.5f) * pixelWidth,
                (local.y / halfHeight * 0.5f + 0.5f) * pixelHeight,
                local.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;
    }

    public class Renderer : Component
    {
        // Replaced, never written into, so a clone sharing the array cannot change this renderer's slots.
        private Material[] materials = new Material[0];

        public Material[] sharedMaterials => (Material[])materials.Clone();

        public Material sharedMaterial
        {
            get => materials.Length > 0 ? materials[0] : null;
            set
            {
                Material[] copy = materials.Length > 0 ? (Material[])materials.Clone() : new Material[1];
                copy[0] = value;
                materials = copy;
            }
        }

        public Material material
        {
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
