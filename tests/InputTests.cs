/*
 * Each test calls Host.Reset(0), sets keys and axes on the static Input, and reads what
 * InputDelegate.Query leaves in its arrays.
 */
using UnityEngine;
using Xunit;

// The input delegate as GameLogic reads it each frame.
public class InputTests
{
	static InputDelegate Query(InputDelegate input, params string[] keys)
	{
		// Clearing first leaves exactly the given keys down for this query.
		Input.keysDown.Clear();
		Input.keysDown.UnionWith(keys);
		input.Query();
		return input;
	}

	[Fact]
	public void ZOrFire1AlonePressesPlayer0sButton()
	{
		Host.Reset(0);
		InputDelegate input = new InputDelegate();
		Assert.True(Query(input, "z").buttons[0]);
		Assert.True(Query(input, "left ctrl").buttons[0]);
		Assert.False(Query(input).buttons[0]);
	}

	[Fact]
	public void HeldStickIsReportedOncePerPush()
	{
		Host.Reset(0);
		InputDelegate input = new InputDelegate();
		Input.axes["Vertical"] = -1;
		// A Vertical of -1 reads as y = 1 on the first query only; it counts again after the stick
		// returns to 0.
		Assert.Equal(1, Query(input).axes[0].y);
		Assert.Equal(0, Query(input).axes[0].y);
		Input.axes["Vertical"] = 0;
		Assert.Equal(0, Query(input).axes[0].y);
		Input.axes["Vertical"] = -1;
		Assert.Equal(1, Query(input).axes[0].y);
	}

	[Fact]
	public void PadReachesOnlyThePlayerItWasGiven()
	{
		Host.Reset(0);
		InputDelegate input = new InputDelegate();
		Input.pads = 2;
		Input.axes["joystick 2 X"] = -1;
		Assert.Equal(0, Query(input, "joystick 2 button 0").axes[5].x);
		input.controllerIndex[5] = 1;
		// The next query clears this button, which the loop checks for player 3.
		input.buttons[3] = true;                      // as autoplay left it
		Query(input, "joystick 2 button 0", "joystick 2 button 4");
		for (int i = 0; i < 16; i++) {
			Assert.Equal(i == 5, input.buttons[i]);
			Assert.Equal(i == 5, input.leftBumpers[i]);
			Assert.Equal(i == 5 ? -1 : 0, input.axes[i].x);
		}
		Assert.Equal(0, Query(input).axes[5].x);
	}
}
