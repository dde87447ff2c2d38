// Stand-in for the Unity engine: Collider, BoxCollider and MeshCollider, with the shape queries the plain physics uses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>
		/// Only a Rigidbody on this same object is found here, whereas Unity also returns one on a
		/// parent that the collider is attached to.
		/// </summary>
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

		// World-space box around the collider.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// The nearest hit of the ray within maxDistance; rays starting inside a box do not hit it, as in Unity.
		internal virtual bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}

		// Adds the world-space boxes of this collider's solid parts that overlap the region.
		internal virtual void CollectBoxes(Bounds region, List<Bounds> boxes)
		{
		}

		internal Matrix4x4 LocalToWorld()
		{
			Transform t = transform;
			return Matrix4x4.TRS(t.position, t.rotation, t.lossyScale);
		}

		// Ray against a box given in the space of the matrix: slab test in local space, hit reported in world space.
		internal bool RaycastLocalBox(Matrix4x4 toWorld, Bounds localBox, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Matrix4x4 toLocal = toWorld.inverse;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			if (localBox.Contains(o))
				return false;
			float t;
			if (!localBox.IntersectRay(new Ray(o, d), out t))
				return false;
			Vector3 localPoint = o + d.normalized * t;
			Vector3 world = toWorld.MultiplyPoint3x4(localPoint);
			float distance = (world - ray.origin).magnitude;
			if (distance > maxDistance)
				return false;
			// The face hit is the one the local point lies on.
			Vector3 rel = localPoint - localBox.center;
			Vector3 ext = localBox.extents;
			int axis = 0;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float f = ext[i] > 0f ? Math.Abs(rel[i]) / ext[i] : 1f;
				if (f > best)
				{
					best = f;
					axis = i;
				}
			}
			Vector3 n = Vector3.zero;
			n[axis] = rel[axis] >= 0f ? 1f : -1f;
			hit.point = world;
			hit.normal = toWorld.MultiplyVector(n).normalized;
			hit.distance = distance;
			hit.collider = this;
			return true;
		}

		internal static Bounds WorldBox(Matrix4x4 toWorld, Bounds local)
		{
			Vector3 e = local.extents;
			Bounds b = new Bounds(toWorld.MultiplyPoint3x4(local.center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(toWorld.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds { get { return WorldBox(LocalToWorld(), new Bounds(center, size)); } }

		internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
		{
			return RaycastLocalBox(LocalToWorld(), new Bounds(center, size), ray, maxDistance, out hit);
		}

		internal override void CollectBoxes(Bounds region, List<Bounds> boxes)
		{
			Bounds b = bounds;
			if (b.Intersects(region))
				boxes.Add(b);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		// World-space copy of the mesh, rebuilt when the mesh or the transform changes. Arrays are
		// replaced, never changed in place, so a memberwise clone does not share a cache it then alters.
		Mesh cachedMesh;
		int cachedVersion;
		Matrix4x4 cachedMatrix;
		Vector3[] worldVertices;
		int[] worldTriangles;
		Bounds worldBounds;

		bool UpdateCache()
		{
			Mesh mesh = sharedMesh;
			if (mesh == null)
				return false;
			Matrix4x4 m = LocalToWorld();
			if (worldVertices != null && ReferenceEquals(mesh, cachedMesh) && mesh.version == cachedVersion && SameMatrix(m, cachedMatrix))
				return worldTriangles.Length > 0;
			Vector3[] local = mesh.GetVerticesNoCopy();
			Vector3[] world = new Vector3[local.Length];
			for (int i = 0; i < local.Length; i++)
				world[i] = m.MultiplyPoint3x4(local[i]);
			Bounds b = new Bounds(world.Length > 0 ? world[0] : m.MultiplyPoint3x4(Vector3.zero), Vector3.zero);
			for (int i = 1; i < world.Length; i++)
				b.Encapsulate(world[i]);
			cachedMesh = mesh;
			cachedVersion = mesh.version;
			cachedMatrix = m;
			worldVertices = world;
			worldTriangles = mesh.GetAllTriangles();
			worldBounds = b;
			return worldTriangles.Length > 0;
		}

		static bool SameMatrix(Matrix4x4 a, Matrix4x4 b)
		{
			for (int i = 0; i < 16; i++)
				if (a[i / 4, i % 4] != b[i / 4, i % 4])
					return false;
			return true;
		}

		public override Bounds bounds
		{
			get
			{
				UpdateCache();
				return sharedMesh != null ? worldBounds : base.bounds;
			}
		}

		internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (!UpdateCache())
				return false;
			float entry;
			if (!worldBounds.IntersectRay(ray, out entry) || entry > maxDistance)
				return false;
			Vector3 o = ray.origin, d = ray.direction;
			float best = maxDistance;
			int bestTriangle = -1;
			Vector3 bestNormal = Vector3.zero;
			Vector3[] v = worldVertices;
			int[] tris = worldTriangles;
			// Moller-Trumbore; both faces count, and the normal is turned to face the ray.
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = v[tris[i]], e1 = v[tris[i + 1]] - a, e2 = v[tris[i + 2]] - a;
				Vector3 p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				if (det > -1e-9f && det < 1e-9f)
					continue;
				float inv = 1f / det;
				Vector3 s = o - a;
				float u = Vector3.Dot(s, p) * inv;
				if (u < 0f || u > 1f)
					continue;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(d, q) * inv;
				if (w < 0f || u + w > 1f)
					continue;
				float t = Vector3.Dot(e2, q) * inv;
				if (t < 0f || t > best)
					continue;
				best = t;
				bestTriangle = i / 3;
				bestNormal = Vector3.Cross(e1, e2).normalized;
			}
			if (bestTriangle < 0)
				return false;
			// Unity's physics queries skip back faces of a mesh collider unless
			// Physics.queriesHitBackfaces is turned on, while here a back face is hit and its
			// normal is flipped.
			if (Vector3.Dot(bestNormal, d) > 0f)
				bestNormal = -bestNormal;
			hit.point = o + d * best;
			hit.normal = bestNormal;
			hit.distance = best;
			hit.collider = this;
			return true;
		}

		internal override void CollectBoxes(Bounds region, List<Bounds> boxes)
		{
			if (!UpdateCache() || !worldBounds.Intersects(region))
				return;
			Vector3[] v = worldVertices;
			int[] tris = worldTriangles;
			Vector3 rMin = region.min, rMax = region.max;
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = v[tris[i]], b = v[tris[i + 1]], c = v[tris[i + 2]];
				float minX = Math.Min(a.x, Math.Min(b.x, c.x)), maxX = Math.Max(a.x, Math.Max(b.x, c.x));
				if (minX > rMax.x || maxX < rMin.x)
					continue;
				float minY = Math.Min(a.y, Math.Min(b.y, c.y)), maxY = Math.Max(a.y, Math.Max(b.y, c.y));
				if (minY > rMax.y || maxY < rMin.y)
					continue;
				float minZ = Math.Min(a.z, Math.Min(b.z, c.z)), maxZ = Math.Max(a.z, Math.Max(b.z, c.z));
				if (minZ > rMax.z || maxZ < rMin.z)
					continue;
				Bounds box = new Bounds();
				box.SetMinMax(new Vector3(minX, minY, minZ), new Vector3(maxX, maxY, maxZ));
				boxes.Add(box);
			}
		}
	}
}
