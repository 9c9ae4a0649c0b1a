using Station.AR;
using UnityEngine;
using Xunit;

public class ArVisualsTests : SceneTest
{
	[Fact]
	public void SwivelTurnsTowardTheHeadOnlyOnceThePlayerComesNear()
	{
		GameObject head = new GameObject("Head") { tag = "Head" };
		head.transform.position = new Vector3(0f, 0f, 20f);
		Transform look = new GameObject("Look").transform;
		Swivel swivel = Make<Swivel>("Card", s =>
		{
			s.cameraLook = look;
			s.upperPivotRangeY = 90f;
			s.lowerPivotRangeY = 0f;
		});
		look.SetParent(swivel.transform, false);
		head.transform.position = new Vector3(20f, 0f, 0f);

		Seconds(1f);
		Assert.Equal(head.transform, swivel.playerGuy);
		Assert.Equal(0f, swivel.transform.localEulerAngles.y, 3);

		// Near enough now; the out-of-range wait of 2 s ends and the card turns toward the head.
		head.transform.position = new Vector3(1.5f, 0f, 0f);
		Seconds(1.5f);
		Assert.True(swivel.cameraTurnY > 80f);
		Assert.True(swivel.transform.localEulerAngles.y > 0f);
		AssertNoErrors();
	}
}
