// Stand-in for the Unity engine: Mesh, holding vertices, sub-mesh triangles and UVs (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		// Containers are replaced, never changed in place, so a memberwise copy of a mesh stays independent.
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };
		List<List<Vector3>> uvChannels = new List<List<Vector3>>();
		Bounds m_Bounds;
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
				RecalculateBounds();
				Changed();
			}
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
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

		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			subMeshes = new List<int[]> { new int[0] };
			uvChannels = new List<List<Vector3>>();
			m_Bounds = new Bounds();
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

		public void SetTriangles(List<int> triangles, int submesh)
		{
			SetTriangles(triangles.ToArray(), submesh);
		}

		public int[] GetTriangles(int submesh)
		{
			return (int[])subMeshes[submesh].Clone();
		}

		public void SetVertices(List<Vector3> inVertices)
		{
			vertices = inVertices.ToArray();
		}

		public void SetUVs(int channel, List<Vector3> uvs)
		{
			uvChannels = new List<List<Vector3>>(uvChannels);
			while (uvChannels.Count <= channel)
				uvChannels.Add(null);
			uvChannels[channel] = new List<Vector3>(uvs);
		}

		public void GetUVs(int channel, List<Vector3> uvs)
		{
			uvs.Clear();
			if (channel < uvChannels.Count && uvChannels[channel] != null)
				uvs.AddRange(uvChannels[channel]);
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			for (int i = 1; i < m_Vertices.Length; i++)
				b.Encapsulate(m_Vertices[i]);
			m_Bounds = b;
		}

		// Area-weighted vertex normals over every sub-mesh.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			int[] tris = GetAllTriangles();
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = m_Vertices[tris[i]], b = m_Vertices[tris[i + 1]], c = m_Vertices[tris[i + 2]];
				Vector3 face = Vector3.Cross(b - a, c - a);
				n[tris[i]] += face;
				n[tris[i + 1]] += face;
				n[tris[i + 2]] += face;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			m_Normals = n;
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
