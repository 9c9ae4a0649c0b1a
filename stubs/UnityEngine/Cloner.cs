// Engine stand-in: how Instantiate copies a GameObject, its children and its components. Serialized values are copied
// (arrays, lists and serializable classes too) and references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Marks the engine's own bookkeeping fields, which a copy doesn't take over.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class EngineStateAttribute : Attribute { }

	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			EngineHost.Build(() =>
			{
				CopyTree(source, parent, map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component)
						CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			});
			return (Object)map[original];
		}

		static void CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform.GetType());
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (!source.activeSelf)
				copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
				copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.AttachTo(copy);
				copy.components.Add(n);
				map[c] = n;
				EngineHost.ComponentAdded(n);
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
		}

		static void CopyFields(object source, object target, Type type, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!f.IsDefined(typeof(EngineStateAttribute)) && !f.IsInitOnly)
						f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
		}

		static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Delegate)
				return value;
			object mapped;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			if (value is Object)
				return value;
			if (depth > 6)
				return value;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			// A UnityEvent, or anything else not handled above such as a Dictionary, ends up
			// shared by the original and the copy, whereas Unity gives the copy its own UnityEvent
			// and does not copy a Dictionary.
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Events.UnityEventBase))
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				CopyFields(value, copy, type, map, depth + 1);
				return copy;
			}
			return value;
		}
	}
}
