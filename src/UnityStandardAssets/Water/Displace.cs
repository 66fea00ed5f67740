/*
 * Sets the global water shader keywords so that vertex displacement is on while this component is
 * enabled and off while it is disabled, with exactly one of the ON and OFF keywords active.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode] // Make mirror live-update even when not in play mode
    [RequireComponent(typeof(WaterBase))]
    public class Displace : MonoBehaviour
    {
        /// <summary>
        /// Applies the state at load even when the component is disabled, a case in which OnEnable
        /// would not run.
        /// </summary>
        public void Awake()
        {
            if (enabled)
            {
                OnEnable();
            }
            else
            {
                OnDisable();
            }
        }

        public void OnEnable()
        {
            Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
            Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
        }

        public void OnDisable()
        {
            Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
            Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
        }
    }

    // Quick container to reuse mesh data without generating garbage
    public class MeshContainer
    {
        public Mesh mesh;
        public Vector3[] vertices; // Vertices
        public Vector3[] normals; // Normals

        public MeshContainer(Mesh m)
        {
            mesh = m;
            vertices = m.vertices;
            normals = m.normals;
        }

        /// <summary>
        /// Changes to the arrays reach the mesh only here, since Mesh.vertices and Mesh.normals
        /// return copies.
        /// </summary>
        public void Update()
        {
            mesh.vertices = vertices;
            mesh.normals = normals;
        }
    }
}
