/*
 * At startup, gives each SoundZone in the scene a visible debug volume. Start finds the zones, and
 * AddMaterial attaches a SoundZoneMaterial to each one, choosing parameters by what the zone
 * plays. A zone with no clip and a track number of 0 or more is matched against
 * audioTrackMaterials. A zone with a clip is matched against audioClipMaterials. Both fall back to
 * the ambience or music default when nothing matches. ZoneMaterialParameters turns a parameter set
 * into a material on the debug trigger-zone shader.
 */
using UnityEngine;

namespace Station.Audio
{
	public class SoundZoneMaterialSpawner : MonoBehaviour
	{
		[SerializeField]
		Mesh cubeMesh;
		[SerializeField]
		ZoneMaterialParameters defaultMusicMaterial;
		[SerializeField]
		ZoneMaterialParameters defaultAmbienceMaterial;
		[SerializeField]
		AudioClipMaterial[] audioClipMaterials;
		[SerializeField]
		AudioTrackMaterial[] audioTrackMaterials;

		void Start()
		{
			// FindObjectsOfType returns only active objects, so zones that are inactive at Start
			// get no material.
			var zones = FindObjectsOfType<SoundZone>();
			foreach (var zone in zones)
			{
				AddMaterial(zone);
			}
		}

		void AddMaterial(SoundZone zone)
		{
			ZoneMaterialParameters paramsToCreate = null;
			var zoneProperties = zone.properties;
			var zoneMat = zone.gameObject.AddComponent<SoundZoneMaterial>();

			if (zoneProperties.clip == null && zoneProperties.trackNumber >= 0)
			{
				foreach (var trackMat in audioTrackMaterials)
				{
					// The first entry whose type and track both match wins. For example, an
					// Ambience zone on track 2 needs an entry with type Ambience and track 2.
					if (trackMat.type == zoneProperties.type && trackMat.track == zoneProperties.trackNumber)
					{
						zoneMat.SetMaterial(cubeMesh, trackMat.CreateMaterial());
						return;
					}
				}

				// Any type other than Ambience takes the music default.
				zoneMat.SetMaterial(cubeMesh, ( zoneProperties.type == SoundType.Ambience ? defaultAmbienceMaterial : defaultMusicMaterial ).CreateMaterial());
				return;
			}
			else if (zoneProperties.clip != null)
			{
				foreach (var clipMat in audioClipMaterials)
				{
					if ( clipMat.type == zoneProperties.type && clipMat.clip == zoneProperties.clip)
					{
						zoneMat.SetMaterial(cubeMesh, clipMat.CreateMaterial());
						return;
					}
				}

				zoneMat.SetMaterial(cubeMesh, ( zoneProperties.type == SoundType.Ambience ? defaultAmbienceMaterial : defaultMusicMaterial ).CreateMaterial());
				return;
			}
			else
			{
				// Reached only when there is no clip and the track number is negative. The zone
				// then gets fixed black parameters.
				paramsToCreate = new ZoneMaterialParameters(Color.black, 16, 0.16f, 10);
			}
			
			zoneMat.SetMaterial(cubeMesh, paramsToCreate.CreateMaterial());
		}

		[System.Serializable]
		class ZoneMaterialParameters
		{
			public Color color = Color.cyan;
			public float lineSize = 8;
			public float activatedSpeed = -0.07f;
			public float alphaDistance = 10;

			public ZoneMaterialParameters(Color c, float lineSize, float speed, float alphaDistance)
			{
				this.color = c;
				this.lineSize = lineSize;
				this.activatedSpeed = speed;
				this.alphaDistance = alphaDistance;
			}

			/// <summary>
			/// Each call builds a new Material, so zones that share a parameter set still get
			/// separate materials. Each zone's _Activated can then be set on its own.
			/// </summary>
			public Material CreateMaterial()
			{
				var mat = new Material(Shader.Find("Debug/TriggerZoneDebugShader"));
				mat.SetColor("_color", color);
				mat.SetFloat("_Activated", 0);
				mat.SetFloat("_LineSize", lineSize);
				mat.SetFloat("_ActivatedSpeed", activatedSpeed);
				mat.SetFloat("_AlphaDistance", alphaDistance);
				return mat;
			}
		}

		[System.Serializable]
		class AudioClipMaterial : ZoneMaterialParameters
		{
			public AudioClip clip;
			public SoundType type = SoundType.Ambience;
			
			public AudioClipMaterial(Color c, float lineSize, float speed, float alphaDistance) : base(c, lineSize, speed, alphaDistance) { }
		}

		[System.Serializable]
		class AudioTrackMaterial : ZoneMaterialParameters
		{
			public int track;
			public SoundType type = SoundType.Ambience;
			
			public AudioTrackMaterial(Color c, float lineSize, float speed, float alphaDistance) : base(c, lineSize, speed, alphaDistance) { }
		}
	}
}
