using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchTests : PuzzleTest
{
	readonly ITestOutputHelper o; public ScratchTests(ITestOutputHelper o) { this.o = o; }
	[Fact] public void S()
	{
		var p = Rigs.Player(Vector3.zero);
		GameObject pad = null;
		EngineHost.Build(() => { pad = Obj("K", new Vector3(0,0.8f,1)); pad.transform.localScale = Vector3.one*0.1f; pad.AddComponent<BoxCollider>().size = new Vector3(10,10,1); });
		Frames(1);
		RaycastHit hit;
		bool b = Station.Player.CrosshairTarget(out hit, 7f);
		o.WriteLine(b + " " + hit.distance + " " + Station.Player.Camera?.transform.position + " " + Station.Player.Camera?.transform.forward);
		foreach (var l in EngineHost.Log) o.WriteLine(l);
	}
}
