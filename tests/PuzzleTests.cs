using System.Linq;
using Station.Audio;
using Station.Interaction;
using UnityEngine;
using Xunit;

/// <summary>Shared rig of the puzzle tests: plain objects, pickupables and cues whose playing can be seen.</summary>
public abstract class PuzzleTest : SceneTest
{
	AudioSource[] pool;

	protected static GameObject Obj(string name, Vector3 position = default, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.position = position;
		return go;
	}

	/// <summary>An AR card that opens by its Animator's "Open" bool.</summary>
	protected static ArTrigger ArCard(string name)
	{
		ArTrigger card = Obj(name).AddComponent<ArTrigger>();
		card.animatedObject = card.gameObject;
		card.gameObject.AddComponent<Animator>();
		return card;
	}

	/// <summary>A mesh renderer with its own material, as a scene's renderers have.</summary>
	protected static MeshRenderer Lit(GameObject go)
	{
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Standard"));
		return renderer;
	}

	/// <summary>Gives target's SoundCue field a cue of one clip named after the field, and (for the source field named) a source.</summary>
	protected void Cue(object target, string cueField, string sourceField = null)
	{
		if (pool == null)
			pool = Rigs.OneShotPool(8);
		AudioClip clip = AudioClip.Create(cueField, 44100, 1, 44100, false);
		Rigs.Set(target, cueField, new SoundCue(new[] { clip }));
		if (sourceField != null)
			Rigs.Set(target, sourceField, ((Component)target).gameObject.AddComponent<AudioSource>());
	}

	/// <summary>Whether the cue named after its field is playing as a one-shot (or on its own source, delayed).</summary>
	protected bool Played(string cueField)
	{
		return Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip != null && a.clip.name == cueField);
	}

	/// <summary>A loose prop the player can carry, as the game's pickupable prefabs hold it (the player must exist).</summary>
	protected static Pickupable Item(string name, Vector3 position, string tag = "Untagged")
	{
		Pickupable item = null;
		EngineHost.Build(() =>
		{
			GameObject go = Obj(name, position);
			go.tag = tag;
			go.AddComponent<Rigidbody>();
			go.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
			go.AddComponent<AudioSource>();
			go.AddComponent<PhysicalObject>();
			item = go.AddComponent<Pickupable>();
		});
		return item;
	}

	/// <summary>The player walks up to the item, looks at it and takes it in hand (keeping the interact button held), and brings it to the given place.</summary>
	protected static void Carry(Pickupable item, Vector3? to = null)
	{
		Vector3 reach = new Vector3(0f, -0.8f, -1f);
		Station.Player.ThePlayer.transform.position = item.transform.position + reach;
		EngineHost.SetButton(MenuControl.interactInput, true);
		Frames(1);
		Assert.Equal(item, Pickupable.CarriedObject);
		if (to != null)
		{
			item.transform.position = to.Value;
			Station.Player.ThePlayer.transform.position = to.Value + reach;
		}
	}

	/// <summary>The player lets go of the interact button, dropping what is carried.</summary>
	protected static void LetGo()
	{
		EngineHost.SetButton(MenuControl.interactInput, false);
		Frames(1);
	}
}
