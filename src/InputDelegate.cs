using UnityEngine;

[System.Serializable]
public class InputDelegate {
	//Number of connected controllers
	public uint numJoysticks;
	//Array of left sticks
	public Vector2[] axes;
	public Vector2[] oldAxes;
	//Array of buttons
	public bool[] buttons;
	private int oldY;
	private int oldX;
	//Stores d-pad axes
	public uint[] dPadAxisX;
	public uint[] dPadAxisY;
	//The main array to store controller indices
	public uint[] controllerIndex;
	//Raw pad buttons and bumpers, per pad
	public bool[] rawButtons;
	public bool[] rawLeftBumpers;
	public bool[] rawRightBumpers;
	//Bumpers, per player
	public bool[] leftBumpers;
	public bool[] rightBumpers;
	//Last stick value read from each pad
	public Vector2[] padAxes;
	
	public InputDelegate() {
		numJoysticks = 0;
		// All arrays hold 16 slots; keyboard input uses slot 8 and the stick uses slot 0.
		dPadAxisX = new uint[16];
		dPadAxisY = new uint[16];
		controllerIndex = new uint[16];
		
		axes = new Vector2[16];
		oldAxes = new Vector2[16];
		
		buttons = new bool[16];
		rawButtons = new bool[16];
		rawLeftBumpers = new bool[16];
		rawRightBumpers = new bool[16];
		leftBumpers = new bool[16];
		rightBumpers = new bool[16];
		padAxes = new Vector2[16];
		
		// No pad plays anyone until calibrated
		ClearControllerIndex();
		
		//Initialize arrays
		for (int i=0; i<16; i++) {
			axes[i] = new Vector2(0f,0f);
			oldAxes[i] = new Vector2(0f,0f);
			buttons[i] = false;
		}
	}
	
	// 16 names no pad
	public virtual void ClearControllerIndex() {
		for (int i=0; i<16; i++) {
			controllerIndex[i] = 16;
		}
	}
	
	public virtual void CalibrationQuery() {
		for (uint i=0; i<numJoysticks; i++) {
			rawButtons[i] = Input.GetKeyDown("joystick " + (i+1) + " button 0");
			rawLeftBumpers[i] = Input.GetKeyDown("joystick " + (i+1) + " button 4");
			rawRightBumpers[i] = Input.GetKeyDown("joystick " + (i+1) + " button 5");
		}
		
	}
	
	//Update the input arrays every frame based on InputDelegate preferences
	public virtual void Query () {
		numJoysticks = (uint)Input.GetJoystickNames().Length;
		CalibrationQuery();
		
		//Test keyboard input
		if (Input.GetKeyDown(KeyCode.Z)) {
			buttons[0] = true;
		} else {
			buttons[0] = false;
		}
		
		if (Input.GetKeyDown(KeyCode.Slash)) {
			buttons[8] = true;
		} else {
			buttons[8] = false;
		}
		
		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			axes[8].x = -1;
		} else if (Input.GetKeyDown(KeyCode.RightArrow)) {
			axes[8].x = 1;
		} else {
			axes[8].x = 0;
		}
		
		if (Input.GetKeyDown(KeyCode.UpArrow)) {
			axes[8].y = 1;
		} else if (Input.GetKeyDown(KeyCode.DownArrow)) {
			axes[8].y = -1;
		} else {
			axes[8].y = 0;
		}
		
		//Test mouse input
		if (Input.GetButtonDown("Fire1") ) {
			buttons[0] = true;
		}
		
		//Report axis changes only once per press
		int horizontal = Mathf.RoundToInt(Input.GetAxisRaw("Horizontal"));
		// Screen-space down is positive, so the vertical axis is negated; a stick held up gives
		// -1.
		int vertical = -Mathf.RoundToInt(Input.GetAxisRaw("Vertical"));
		
		// A held direction is reported on the first frame only; it reads 0 until the value
		// changes, including back to 0.
		if (vertical != oldAxes[0].y) {
			axes[0].y = vertical;
			oldAxes[0].y = axes[0].y;
		} else {
			axes[0].y = 0;
		}
		
		if (horizontal != oldAxes[0].x) {
			axes[0].x = horizontal;
			oldAxes[0].x = axes[0].x;
		} else {
			axes[0].x = 0;
		}
		
		//Every player reads its pad, if it has one; only the keyboard slots 0 and 8 read anything else
		for (int i=0; i<16; i++) {
			if (i != 0 && i != 8) {
				buttons[i] = false;
				axes[i] = new Vector2(0f,0f);
			}
			leftBumpers[i] = false;
			rightBumpers[i] = false;
			uint pad = controllerIndex[i];
			if (pad < numJoysticks) {
				buttons[i] = buttons[i] || rawButtons[pad];
				leftBumpers[i] = rawLeftBumpers[pad];
				rightBumpers[i] = rawRightBumpers[pad];
				
				// Read like the stick of slot 0: a held direction is reported on its first frame only
				int padX = Mathf.RoundToInt(Input.GetAxisRaw("joystick " + (pad+1) + " X"));
				int padY = -Mathf.RoundToInt(Input.GetAxisRaw("joystick " + (pad+1) + " Y"));
				if (padX != padAxes[pad].x) {
					padAxes[pad].x = padX;
					if (padX != 0)
						axes[i].x = padX;
				}
				if (padY != padAxes[pad].y) {
					padAxes[pad].y = padY;
					if (padY != 0)
						axes[i].y = padY;
				}
			}
		}
	}
}
