// Engine stand-in: what the engine's serializer gives a script before it wakes. A serialized field (public or
// [SerializeField]) that holds null gets the value a scene would give it: an empty string, an empty array or list, or
// a new instance of a [Serializable] class (filled the same way). References to engine objects stay null.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void FillDefaults(MonoBehaviour script)
		{
			Fill(script, script.GetType(), typeof(MonoBehaviour), 0);
		}

		static void Fill(object target, Type type, Type stopAt, int depth)
		{
			for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (IsSerialized(f) && f.GetValue(target) == null)
					{
						object value = DefaultFor(f.FieldType, depth);
						if (value != null)
							f.SetValue(target, value);
					}
		}

		static bool IsSerialized(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly;
		}

		static object DefaultFor(Type type, int depth)
		{
			if (type == typeof(string))
				return "";
			if (type.IsArray && type.GetArrayRank() == 1)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			if (depth >= 7 || !type.IsClass || type.IsAbstract || type.IsGenericTypeDefinition || typeof(Object).IsAssignableFrom(type)
				|| !type.IsDefined(typeof(SerializableAttribute), false) || type.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null)
				return null;
			object instance = Activator.CreateInstance(type, true);
			Fill(instance, type, typeof(object), depth + 1);
			return instance;
		}
	}
}
