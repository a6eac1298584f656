using UnityEngine;
using Xunit;

public class HelperTests : Fresh
{
	[Fact]
	public void SpinObjectTurnsEachFrame()
	{
		var spinner = new GameObject("Spinner").AddComponent<CWSpinObject>();
		EngineHost.RunFrames(50);
		Assert.Equal(360f - 3.6f, spinner.transform.eulerAngles.y, 2);
		spinner.toggleSpin();
		EngineHost.RunFrames(50);
		Assert.Equal(360f - 3.6f, spinner.transform.eulerAngles.y, 2);
	}
}
