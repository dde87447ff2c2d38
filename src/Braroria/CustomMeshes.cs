/*
 * Names collider kinds and holds serializable custom mesh vertices, UVs and face indices.
 */
using System;
using UnityEngine;
namespace Braroria
{
    public enum ColliderType
    {
        None = -1, // No collider
        /// <summary>
        /// Cube is zero, so an unset ColliderType means Cube, not None.
        /// </summary>
        Cube = 0,
        Mesh,
    }

    [Serializable]
    public struct CustomMeshData
    {
        public Vector3[] customMeshVertices;
        public Vector3[] customMeshUVs;
        public int[] customMeshFaces;
        public int customMeshVerticeCount;
        public bool ignoreUVData;
    }
}
