// Engine stand-in: UnityEngine.Component, Behaviour and the lookups every component offers.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;
		[EngineState] internal bool awoken, live;

		internal void AttachTo(GameObject go) { owner = go; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		internal override string GetObjectName() { return owner.name; }
		internal override void SetObjectName(string value) { owner.name = value; }

		/// <summary>
		/// The tag is compared as given: a tag that is not defined simply gives false here, where
		/// Unity reports an error.
		/// </summary>
		public bool CompareTag(string tag) { return owner.tag == tag; }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }

		// The engine's own hooks for stand-in components; scripts use the named messages instead.
		internal virtual void EngineAwake() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
		internal virtual void EngineFrame() { }
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				EngineHost.RefreshComponent(this);
			}
		}

		public bool isActiveAndEnabled { get { return enabledFlag && gameObject.activeInHierarchy; } }
	}
}
