// Stand-in for the Unity engine: UnityEngine.Object (null after destroy, Instantiate with re-pointed references, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		static readonly Dictionary<Type, FieldInfo[]> referenceFields = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal int id = ++lastId;
		internal bool destroyed, destroyQueued;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

		public override int GetHashCode() { return id; }

		static bool IsNull(Object o) { return o is null || o.destroyed; }

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.destroyQueued)
				return;
			obj.destroyQueued = true;
			Host.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				obj.DestroyNow();
		}

		internal virtual void DestroyNow() { destroyed = true; }

		internal virtual void OnCloned(GameObject owner)
		{
			id = ++lastId;
			destroyed = destroyQueued = false;
		}

		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, default(Vector3), default(Quaternion)); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Host.all)
			{
				if (go.destroyed)
					continue;
				if (go is T g)
				{
					if (go.activeInHierarchy)
						found.Add(g);
					continue;
				}
				bool? active = null;
				foreach (Component c in go.components)
					if (c is T t && !c.destroyed && (active ?? (active = go.activeInHierarchy)).Value)
						found.Add(t);
			}
			return found.ToArray();
		}

		// Clones a GameObject with its children and components (or the GameObject of a component); references
		// inside the clone to objects of the original tree are pointed at their copies, arrays and lists are copied,
		// other references are shared.
		static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source is null && original is Component component)
				source = component.gameObject;
			if (source is null)
				return CloneAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = source.CloneTree(null, map);
			root.name = source.name + "(Clone)";
			foreach (Object copy in map.Values)
				if (copy is Component c && !(c is Transform))
					foreach (FieldInfo f in ReferenceFields(c.GetType()))
						f.SetValue(c, Repoint(f.GetValue(c), map));
			if (parent is object)
				root.transform.SetParent(parent, false);
			if (place)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			Host.Activated(root);
			return map[original];
		}

		// A mesh, material or other asset: a copy whose arrays and collections are its own.
		static Object CloneAsset(Object original)
		{
			// The memberwise clone gives the copy every field of the original, private and
			// non-serialized ones included. Unity instantiates a script asset such as a
			// ScriptableObject through serialization, so only its serialized fields are copied.
			Object copy = original.Copy();
			copy.OnCloned(null);
			copy.name = original.name + "(Clone)";
			for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					object value = f.GetValue(copy);
					if (value is Array array)
						f.SetValue(copy, array.Clone());
					else if (value is IEnumerable && !(value is string) && value.GetType().IsGenericType)
						f.SetValue(copy, Activator.CreateInstance(value.GetType(), value));
				}
			return copy;
		}

		static bool IsReference(Type t)
		{
			return typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t);
		}

		static bool NeedsRepoint(Type t)
		{
			// Arrays and lists are the clone's own, as Unity copies serialized fields.
			if (IsReference(t) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
				return true;
			for (; t != null && t.IsClass; t = t.BaseType)
				if (t.Namespace == "UnityEngine.Events")
					return true;
			return false;
		}

		// Fields of a component type (below the engine base classes) that can hold references into the clone.
		static FieldInfo[] ReferenceFields(Type type)
		{
			FieldInfo[] fields;
			if (referenceFields.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if (NeedsRepoint(f.FieldType))
						list.Add(f);
			fields = list.ToArray();
			referenceFields[type] = fields;
			return fields;
		}

		static object Repoint(object value, Dictionary<Object, Object> map)
		{
			if (value is null || !NeedsRepoint(value.GetType()))
				return value;
			if (value is Object o)
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			// Delegate fields are kept, and any target inside the cloned tree is moved to its
			// copy. Unity does not serialize delegates, so its clones do not get them copied.
			if (value is Delegate d)
				return Retarget(d, map);
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; NeedsRepoint(array.GetType().GetElementType()) && i < copy.Length; i++)
					copy.SetValue(Repoint(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Repoint(item, map));
				return copy;
			}
			// An event object (a UnityEvent or a subclass such as Button.ButtonClickedEvent): its own copy, with listeners on cloned components re-pointed.
			object eventCopy = memberwiseClone.Invoke(value, null);
			for (Type t = eventCopy.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if (NeedsRepoint(f.FieldType))
						f.SetValue(eventCopy, Repoint(f.GetValue(eventCopy), map));
			return eventCopy;
		}

		static Delegate Retarget(Delegate d, Dictionary<Object, Object> map)
		{
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				Object copy;
				Delegate next = part;
				if (part.Target is Object target && map.TryGetValue(target, out copy))
					next = Delegate.CreateDelegate(part.GetType(), copy, part.Method);
				result = Delegate.Combine(result, next);
			}
			return result;
		}
	}
}
