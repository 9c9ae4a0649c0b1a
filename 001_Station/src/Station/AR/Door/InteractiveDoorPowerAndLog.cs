/*
 * Sets a door's power indicator from a starting fraction when the component wakes, and shows or
 * hides its display canvases as the component is enabled or disabled. With ExecuteInEditMode these
 * callbacks also run in the editor. If a conversation text asset is assigned, it is parsed as XML
 * after the power is set.
 */
using System;
using System.Xml;
using UnityEngine;
using Random = System.Random;

namespace Station.AR.Door
{
	[ExecuteInEditMode]
	public class InteractiveDoorPowerAndLog : MonoBehaviour
	{
		[SerializeField] private TextAsset conversationData;
		[SerializeField] private Canvas[] displays;
		[SerializeField,Range(0,1)] private float startingPower;
		[SerializeField] private DoorPowerLevel powerLevelObject;

		public float PowerPercentage
		{
			// Write-only: without a power level object the value is dropped.
			set { if (powerLevelObject != null) powerLevelObject.Percetange = value; }
		}

		private void OnEnable()
		{
			if(displays!=null&&displays.Length>0)
				foreach (var display in displays){
					if(display)
						display.gameObject.SetActive(true);
				}
		}
		
		private void OnDisable()
		{
			if(displays!=null&&displays.Length>0)
				foreach (var display in displays){
					if(display)
						display.gameObject.SetActive(false);
				}
		}

		private void Awake()
		{
			PowerPercentage = startingPower;
			// Returning here still leaves the power set from startingPower.
			if (!conversationData) return;
            var doc = new XmlDocument();
			// LoadXml throws XmlException if the asset text is not well-formed XML.
			doc.LoadXml(conversationData.text);
			var nodes = doc.GetElementsByTagName("doorlog").Item(0).ChildNodes;
		}
	}
}
