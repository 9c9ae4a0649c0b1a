// Engine stand-in: Resources and TextAsset. LoadAll returns what the host registered under a path.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;
		readonly byte[] m_Bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text)
		{
			m_Text = text;
			m_Bytes = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
			m_Text = Encoding.UTF8.GetString(bytes);
		}

		public string text { get { return m_Text; } }
		public byte[] bytes { get { return m_Bytes; } }

		public override string ToString() { return m_Text; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, List<Object>> registered = new Dictionary<string, List<Object>>();

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> assets;
			if (!registered.TryGetValue(path, out assets))
				return new Object[0];
			return assets.Where(a => a && systemTypeInstance.IsInstanceOfType(a)).ToArray();
		}

		/// <summary>
		/// This does nothing here, while Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		/// <summary>
		/// This operation is finished before it is returned, while Unity's completes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}
}
