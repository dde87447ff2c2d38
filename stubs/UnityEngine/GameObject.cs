// Stand-in for the Unity engine: GameObject (components, active state, layer, tag, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		Transform transformField;

		public int layer;
		/// <summary>
		/// This is a plain field that keeps any string, while Unity rejects a tag that is not
		/// defined in its tag manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) : this(name, null) { }

		// A GameObject made with typeof(RectTransform) gets a RectTransform as its transform.
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = components is object && Array.IndexOf(components, typeof(RectTransform)) >= 0;
			Transform t = rect ? new RectTransform() : new Transform();
			t.owner = this;
			this.components.Add(t);
			transformField = t;
			Host.roots.Add(t);
			Host.all.Add(this);
			if (components is object)
				foreach (Type type in components)
					if (!typeof(Transform).IsAssignableFrom(type))
						AddComponent(type);
		}

		GameObject(GameObject original)
		{
			name = original.name;
			layer = original.layer;
			tag = original.tag;
			activeSelfField = original.activeSelfField;
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return transformField; } }

		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformField; t is object; t = t.parentTransform)
					if (!t.owner.activeSelfField)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value)
				return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			if (value)
				Host.Activated(this);
			else if (was)
				Host.Deactivated(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(transformField is RectTransform))
			{
				RectTransform rect = new RectTransform();
				transformField.MoveTo(rect);
				components[0] = rect;
				transformField = rect;
				return rect;
			}
			if (typeof(Transform).IsAssignableFrom(type))
				return null;
			foreach (Type required in Host.RequiredComponents(type))
				if (GetComponent(required) is null)
					AddComponent(required);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			Host.RegisterComponent(c);
			Host.Activated(c as Behaviour);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T t)
					found.Add(t);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		// Depth first, this object first; inactive objects are skipped unless asked for.
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (includeInactive || activeInHierarchy)
			{
				T found = GetComponent<T>();
				if (found is object)
					return found;
			}
			foreach (Transform child in transformField.children)
			{
				T found = child.owner.GetComponentInChildren<T>(includeInactive);
				if (found is object)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy)
				found.AddRange(GetComponents<T>());
			foreach (Transform child in transformField.children)
				child.owner.CollectInChildren(found, includeInactive);
		}

		public void SendMessage(string methodName) { Send(methodName, null, false); }

		public void SendMessage(string methodName, object value) { Send(methodName, value, true); }

		// Every MonoBehaviour on an active object receives it, enabled or not, private methods too.
		void Send(string methodName, object value, bool hasValue)
		{
			// If no script has the method, nothing happens here, while Unity's default
			// RequireReceiver option logs an error.
			if (destroyed || !activeInHierarchy)
				return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed)
					Host.SendTo(b, methodName, value, hasValue);
		}

		internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(this);
			map[this] = copy;
			foreach (Component c in components)
			{
				Component cc = (Component)c.Copy();
				cc.OnCloned(copy);
				copy.components.Add(cc);
				map[c] = cc;
			}
			Transform t = (Transform)copy.components[0];
			copy.transformField = t;
			t.children = new List<Transform>();
			t.parentTransform = parent;
			(parent is null ? Host.roots : parent.children).Add(t);
			Host.all.Add(copy);
			foreach (Component cc in copy.components)
				Host.RegisterComponent(cc);
			foreach (Transform child in transformField.children)
				child.owner.CloneTree(t, map);
			return copy;
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			if (activeInHierarchy)
				Host.Deactivated(this);
			DestroyTree();
			transformField.Siblings().Remove(transformField);
		}

		void DestroyTree()
		{
			foreach (Transform child in transformField.children.ToArray())
				child.owner.DestroyTree();
			foreach (Component c in components)
				c.Destroyed();
			destroyed = true;
			Host.compact = true;
		}
	}
}
