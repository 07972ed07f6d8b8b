using UnityEngine;
using Xunit;

public class PlatformTests
{
	[Fact]
	public void TurnerReversedFromDisappearToAppearContinuesFromItsAngle()
	{
		Engine.Reset();
		SimpleTurnerGeneral turner = null;
		Engine.Build(() => turner = new GameObject("turner").AddComponent<SimpleTurnerGeneral>());
		turner.visibleAngles = new Vector3(0, 0, 90);
		turner.setAppearedImmediately();
		Engine.Step();
		turner.sheduleDisappear();
		Engine.Step();
		Engine.Step();
		float before = turner.transform.localEulerAngles.z;
		turner.sheduleAppear();
		Engine.Step();
		Assert.InRange(turner.transform.localEulerAngles.z, before, before + 5f);
	}
}
