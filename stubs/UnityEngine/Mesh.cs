// Stand-in for the Unity engine: Mesh, holding vertices, sub-mesh triangles and UVs (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		// Containers are replaced, never changed in place, so a memberwise copy of a mesh stays independent.
		Vector3[] m_Vertices = new Vector3[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };
		List<List<Vector3>> uvChannels = new List<List<Vector3>>();
		int[] allTriangles;

		// Bumped on every geometry change, so colliders know when to rebuild their cached world triangles.
		internal int version;

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
				Changed();
			}
		}

		public int vertexCount { get { return m_Vertices.Length; } }

		// Setting the triangles makes a single sub-mesh, as in Unity.
		public int[] triangles
		{
			get { return (int[])GetAllTriangles().Clone(); }
			set
			{
				subMeshes = new List<int[]> { CheckedCopy(value) };
				Changed();
			}
		}

		public int subMeshCount
		{
			get { return subMeshes.Count; }
			set
			{
				subMeshes = new List<int[]>(subMeshes);
				while (subMeshes.Count < value)
					subMeshes.Add(new int[0]);
				if (value >= 0 && subMeshes.Count > value)
					subMeshes.RemoveRange(value, subMeshes.Count - value);
				Changed();
			}
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			subMeshes = new List<int[]> { new int[0] };
			uvChannels = new List<List<Vector3>>();
			Changed();
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Count)
				throw new ArgumentOutOfRangeException("submesh", "Failed setting triangles. Submesh index is out of bounds.");
			subMeshes = new List<int[]>(subMeshes);
			subMeshes[submesh] = CheckedCopy(triangles);
			Changed();
		}

		public void SetUVs(int channel, List<Vector3> uvs)
		{
			uvChannels = new List<List<Vector3>>(uvChannels);
			while (uvChannels.Count <= channel)
				uvChannels.Add(null);
			uvChannels[channel] = new List<Vector3>(uvs);
		}

		// Nothing here reads normals: they matter only for drawing.
		public void RecalculateNormals()
		{
		}

		// Every sub-mesh's triangles in one array, without copying; the colliders read this.
		internal int[] GetAllTriangles()
		{
			if (allTriangles == null)
			{
				List<int> all = new List<int>();
				foreach (int[] s in subMeshes)
					all.AddRange(s);
				allTriangles = all.ToArray();
			}
			return allTriangles;
		}

		internal Vector3[] GetVerticesNoCopy()
		{
			return m_Vertices;
		}

		int[] CheckedCopy(int[] triangles)
		{
			if (triangles == null)
				return new int[0];
			foreach (int index in triangles)
				if (index < 0 || index >= m_Vertices.Length)
					throw new ArgumentException("Failed setting triangles. Some indices are referencing out of bounds vertices.");
			if (triangles.Length % 3 != 0)
				throw new ArgumentException("Failed setting triangles. Triangles array size must be a multiple of 3.");
			return (int[])triangles.Clone();
		}

		void Changed()
		{
			allTriangles = null;
			version++;
		}
	}
}
