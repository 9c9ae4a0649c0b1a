// Engine stand-in: UnityEngine.Object, the base of everything the engine owns. A destroyed object equals null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceID;

		int instanceID = ++nextInstanceID;
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName() { return objectName; }
		internal virtual void SetObjectName(string value) { objectName = value; }

		public int GetInstanceID() { return instanceID; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return instanceID; }
		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsNull(go))
				SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
		}

		/// <summary>Called on the object that is destroyed, after its components and children are gone.</summary>
		internal virtual void OnEngineDestroy() { }

		/// <summary>A copy of an object that is neither a GameObject nor a Component.</summary>
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceID = ++nextInstanceID;
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			Object copy = original is GameObject || original is Component ? Cloner.Clone(original, null) : original.CloneAsset();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			Object copy = Instantiate(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if (go != null && parent != null)
				go.transform.SetParent(parent, false);
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if (go != null)
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			}
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		/// <summary>Every live component (or GameObject) of the type on an active GameObject, in creation order.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.LiveGameObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed)
						found.Add(c);
			}
			return found.ToArray();
		}
	}
}
