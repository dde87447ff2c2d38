// Stand-in for the Unity engine: Renderer, MeshRenderer, SpriteRenderer, MeshFilter, Material, Sprite and Texture (blank, named placeholders).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] materialArray = new Material[0];

		public bool enabled = true;

		public Material[] materials { get { return materialArray; } set { materialArray = value ?? new Material[0]; } }

		public Material material
		{
			get { return materialArray.Length > 0 ? materialArray[0] : null; }
			set { materials = new Material[] { value }; }
		}

		// Visible when its position is inside the main camera's view.
		public bool isVisible
		{
			get
			{
				Camera camera = Camera.main;
				if (!enabled || camera == null || !gameObject.activeInHierarchy)
					return false;
				Vector3 v = camera.WorldToViewportPoint(transform.position);
				return v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh meshField;
		bool ownMesh;

		// Its own copy of the shared mesh on first use (an empty one if there is none), as in Unity.
		public Mesh mesh
		{
			get
			{
				if (!ownMesh || meshField == null)
				{
					meshField = meshField == null ? new Mesh() : Instantiate(meshField);
					ownMesh = true;
				}
				return meshField;
			}
			set { meshField = value; ownMesh = true; }
		}

		internal override void OnCloned(GameObject owner)
		{
			base.OnCloned(owner);
			ownMesh = false;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		readonly HashSet<string> keywords = new HashSet<string>();

		public Material() { }

		public int renderQueue { get; set; } = 2000;

		public void SetFloat(string name, float value) { values[name] = value; }

		public void SetInt(string name, int value) { values[name] = value; }

		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
	}

	public sealed class Sprite : Object
	{
	}
}
