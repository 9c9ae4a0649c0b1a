// Engine stand-in: UnityEngine.MonoBehaviour, the base of every script, with coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;
		[EngineState] internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Messages.Find(GetType(), methodName);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			return EngineHost.StartCoroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
		}

		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
	}

	/// <summary>Finds and calls the engine's messages (Awake, Update, OnTriggerEnter...) by name, at any visibility.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(System.Type, string), MethodInfo> cache = new Dictionary<(System.Type, string), MethodInfo>();

		internal static MethodInfo Find(System.Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo found))
				return found;
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				if (found != null)
					break;
			}
			cache[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the message if the script has it; false if it has none.</summary>
		internal static bool Send(MonoBehaviour target, string name, object value)
		{
			MethodInfo method = Find(target.GetType(), name);
			if (method == null)
				return false;
			Call(target, method, value);
			return true;
		}

		internal static void Call(MonoBehaviour target, MethodInfo method, object value)
		{
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = null;
			if (parameters.Length == 1)
			{
				System.Type p = parameters[0].ParameterType;
				if (value == null && parameters[0].HasDefaultValue)
					value = parameters[0].DefaultValue;
				if (value != null ? !p.IsInstanceOfType(value) : p.IsValueType)
				{
					Debug.LogError("Failed to call function " + method.Name + " of class " + target.GetType().Name + ": the argument doesn't fit");
					return;
				}
				args = new[] { value };
			}
			object result;
			try
			{
				result = method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return;
			}
			if (result is IEnumerator routine)
				target.StartCoroutine(routine);
		}
	}
}
