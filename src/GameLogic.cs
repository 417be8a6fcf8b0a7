/*
 * Runs a 32-piece chess game for up to 16 players as a state machine driven by Unity's per-frame
 * Update. Each frame it polls input, may fake input for autoplay ghosts, then acts on the current
 * state: joining, filling teams, countdown, play, checkmate, rewind, replay and game over, until
 * ResetBoard tears everything down and SetupBoard rebuilds it. Each ghost is tied to one input
 * slot and inhabits a piece. Pieces and ghosts point at each other through Piece.ghost and
 * Ghost.piece, and the two inhabitOrder queues decide which piece a joining or displaced ghost
 * takes. Moves go into a capped ledger through LogMove; after Checkmate, coroutines undo it
 * newest-first and then replay it, and flags such as readyToUndo let only one such coroutine run
 * at a time.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class GameLogic : MonoBehaviour
{
	/// <summary>
	/// Next position in weasel read by GetNote; it wraps at the array length and SetupBoard puts it
	/// back to 0.
	/// </summary>
	public int weaselIndex = 0;
	/// <summary>
	/// Semitone offsets played in order by GetNote; an entry n becomes the pitch factor 0.8 *
	/// 2^(n/12), so 12 gives twice the pitch of 0.
	/// </summary>
	public static int[] weasel = new int[] { 0, 5, 5, 7, 7, 9, 12, 9, 5, 0, 5, 5, 7, 10, 9, 5, 0, 5, 5, 7, 7, 9, 12, 9, 5, 14, 7, 10, 9, 5 };
	/// <summary>
	/// When true, every ghost with autoMove set gets random button and stick input written into
	/// inputmanager each frame.
	/// </summary>
	public bool autoPlay = true;
	/// <summary>
	/// Values of state; Update switches on them.
	/// </summary>
	public const uint STATE_AWAIT_PLAYERS = 0;
	public const uint STATE_FILL_TEAMS = 1;
	public const uint STATE_GAME_STARTING = 2;
	public const uint STATE_GAME_IN_PROGRESS = 3;
	public const uint STATE_CHECKMATE = 4;
	public const uint STATE_GAME_OVER = 5;
	public const uint STATE_CONTROLLER_CALIBRATION = 6;
	public const uint STATE_REWIND = 7;
	public const uint STATE_REPLAY = 8;
	/// <summary>
	/// Directions passed to SwitchPiece.
	/// </summary>
	public static uint LEFT = 0;
	public static uint RIGHT = 1;
	/// <summary>
	/// Piece types; SetupBoard assigns them by row and column.
	/// </summary>
	public static uint PAWN = 0;
	public static uint KNIGHT = 1;
	public static uint BISHOP = 2;
	public static uint ROOK = 3;
	public static uint QUEEN = 4;
	public static uint KING = 5;
	/// <summary>
	/// Pieces 0 to 15 are WHITE and 16 to 31 BLACK; ghosts 0 to 7 join white and 8 to 15 join
	/// black.
	/// </summary>
	public static uint WHITE = 0;
	public static uint BLACK = 1;
	public static uint RED = 0;
	public static uint ORANGE = 1;
	public static uint YELLOW = 2;
	public static uint GREEN = 3;
	public static uint BLUE = 4;
	public static uint INDIGO = 5;
	public static uint PURPLE = 6;
	public static uint PINK = 7;
	/// <summary>
	/// Most entries LogMove keeps, so a replay covers at most the last 48 moves.
	/// </summary>
	public static int MAX_MOVES = 48;
	/// <summary>
	/// Seconds on the team-fill countdown once both teams have a player; also the base length of
	/// the start countdown.
	/// </summary>
	float startDelay = 2.0F;
	public InputDelegate inputmanager;
	public UnityEngine.GameObject videoNoise;
	public GameObject board;
	/// <summary>
	/// One board cell; map holds 8x8 of these.
	/// </summary>
	[System.Serializable]
	public class Square
	{
		public bool occupied;
		public Piece occupant;
	}
	/// <summary>
	/// Indexed as map[col, row], each from 0 to 7; SetupBoard fills it.
	/// </summary>
	public Square[,] map;
	/// <summary>
	/// All 32 pieces, indexed by Piece.index; rebuilt by SetupBoard and set to null in ResetBoard.
	/// </summary>
	private Piece[] pieces;
	/// <summary>
	/// Sixteen ghosts, where ghost i reads inputmanager slot i.
	/// </summary>
	private Ghost[] ghosts;
	/// <summary>
	/// Seconds since any ghost last pressed its move button in play; above 10 a stalemate warning
	/// shows, above 14 the board resets.
	/// </summary>
	float timeSinceLastMove = 0;
	public UnityEngine.GameObject piecePrefab;
	public UnityEngine.GameObject ghostPrefab;
	public UnityEngine.GameObject leftVoice;
	public UnityEngine.GameObject rightVoice;
	public UnityEngine.GameObject mainCamera;
	/// <summary>
	/// One of the STATE_ constants.
	/// </summary>
	public uint state;
	/// <summary>
	/// Piece indices in the order they are handed to joining ghosts; RemovePieceFromLineup and
	/// Promote change them during a game.
	/// </summary>
	public UnityScript.Lang.Array inhabitOrderWhite;
	public UnityScript.Lang.Array inhabitOrderBlack;
	/// <summary>
	/// How many pieces of each team hold a ghost; AWAIT_PLAYERS also uses them as the next position
	/// in the order queues.
	/// </summary>
	public int whitePiecesInhabited = 0;
	public int blackPiecesInhabited = 0;
	/// <summary>
	/// Counts down in FILL_TEAMS, then is set again as the GAME_STARTING countdown.
	/// </summary>
	float startCountdown;
	float getSetCountdown;
	/// <summary>
	/// Counts down to REWIND in CHECKMATE and to ResetBoard in GAME_OVER.
	/// </summary>
	float restartCountdown;
	bool getSetSaid = false;
	/// <summary>
	/// World units between square centres, used for piece and ghost placement.
	/// </summary>
	public static float squareWidth = 6.8f;
	public UnityEngine.GameObject waitingText;

	//Use this for debug text
	public UnityEngine.GUIText debugText;
	public UnityEngine.Transform debugTextContainer;

	/// <summary>
	/// Ghost index being bound to a controller in calibration.
	/// </summary>
	public uint currentlyCalibrating;

	// array which holds a key to specify which player is holding a particular controller
	// if controllersAssigned[6] = 13, player 13 is now assigned to that controller
	public int[] controllersAssigned;

	//This part of the engine stores the game's move ledger
	public UnityScript.Lang.Array moveList;
	/// <summary>
	/// Running count of logged moves; unlike moveList it is not trimmed.
	/// </summary>
	public int moveNum = 0;
	/// <summary>
	/// Index into pieces of the piece that took the king.
	/// </summary>
	public uint kingCapturerIndex;
	public uint capturedKingIndex;
	/// <summary>
	/// Cleared by UndoMove and RedoMove until their wait ends, so REWIND and REPLAY start one step
	/// at a time.
	/// </summary>
	bool readyToUndo;
	/// <summary>
	/// In REWIND it counts moves undone; it is reset to 0 and then counts moves redone in REPLAY.
	/// </summary>
	int movesUndone = 0;


	public UnityEngine.GameObject replayIndicator;
	/// <summary>
	/// playerNum of the ghost on the king-taking piece; only this ghost follows moves during rewind
	/// and replay.
	/// </summary>
	uint kingCapturerGhost;
	/// <summary>
	/// Counts frames in which any raw button is down during REPLAY or GAME_OVER; above 12 the
	/// current stage ends.
	/// </summary>
	uint buttonsPressed;
	/// <summary>
	/// Team that won the last game, or uint.MaxValue before any win, so the first win gives streak
	/// 0.
	/// </summary>
	public uint winner;
	public int streak = 0;
	public UnityEngine.GameObject MVP;
	public UnityEngine.GameObject MVPGhost;
	public UnityEngine.GameObject CheckMater;
	public UnityEngine.GameObject CheckGhost;
	public UnityEngine.GameObject Goat;
	public UnityEngine.GameObject GoatGhost;
	public UnityEngine.Transform PieceContainer;
	public UnityEngine.AudioSource sfx;
	/// <summary>
	/// Cleared while a ShowEndgameContent coroutine runs and set when it finishes, so Update starts
	/// at most one at a time.
	/// </summary>
	bool readyToShowEndgameContent = false;
	/// <summary>
	/// Next endgame step, 0 to 4, shown by ShowEndgameContent.
	/// </summary>
	int endgameContentShown = 0;
	public TextMesh streakText; // Contains the text mesh for endgame winning team and streak
	public TextMesh winnerText;
	public TextMesh goatText;
	public TextMesh streakTextShadow; // Contains the text mesh for endgame winning team and streak
	public TextMesh winnerTextShadow;
	public TextMesh goatTextShadow;
	bool goatSet = false;
	public UnityEngine.GameObject bannerTop;
	public UnityEngine.GameObject bannerBottom;
	public AudioClip endGameSound;
	public AudioClip cheer;
	public AudioClip augh;


	/// <summary>
	/// Cleared while showStalemateWarning runs, so the warning refreshes at most once a second.
	/// </summary>
	public bool readyToShowWarning;
	/// <summary>
	/// True after the waiting text has played "TextZoomAway", false after "TextZoomIn".
	/// </summary>
	public bool textUp = false;
	/// <summary>
	/// winner is set to uint.MaxValue so no streak carries into the first game; SetupBoard must run
	/// before the first Update, which reads ghosts and pieces.
	/// </summary>
	public virtual void Start ()
	{
		streak = 0;
		winner = uint.MaxValue;
		state = STATE_AWAIT_PLAYERS;
		SetupBoard ();
		debugText = debugTextContainer.guiText;
		Screen.showCursor = false;
	}

	/// <summary>
	/// Input is queried first so the autoplay block can overwrite buttons and axes before any state
	/// logic reads them.
	/// </summary>
	public virtual void Update ()
	{
		inputmanager.Query ();

		int i;
		int j;
		int k;
		string debugLine = " ";
		// Only pad 0's axes and button are shown in the debug text.
		debugLine += "Pad " + 0 + " X:" + inputmanager.axes[0].x + " Y: " + inputmanager.axes[0].y + " B1: " + inputmanager.buttons[0];
		debugText.text = debugLine;

		// check for A key to toggle autoplay
		if (Input.GetKeyDown ("a")) {
			autoPlay = !autoPlay;
			if (autoPlay) {
				// Turning autoplay on marks all 16 ghosts for autoMove, including ghost 0, which
				// SetupBoard leaves manual.
				for (j=0; j<16; j++) {
					if (autoPlay)
						ghosts [j].autoMove = true;
				}
			}
		}

		// autoplay logic. Occasional button presses, occasional joystick pushes. Very naive
		float r;
		float r2;
		if (autoPlay) {
			for (i=0; i<ghosts.Length; i++) {
				if (ghosts [i].autoMove) {
					// About 0.8% of frames press the button for each auto ghost.
					if (Random.value < 0.008f)
						inputmanager.buttons [i] = true;
					else
						inputmanager.buttons [i] = false;

					// r mostly picks x and r2 mostly picks y: below 0.02 gives -1, above 0.98
					// gives +1, else 0, so each axis is pushed in roughly 4% of frames.
					r = Random.value;
					r2 = Random.value;
					if (r < 0.02f) {
						inputmanager.axes [i].x = -1;				
						if ( r2 < 0.2f)
							inputmanager.axes [i].y = -1;
						else if (r2 > 0.8f)
							inputmanager.axes [i].y = 1;
					} else if (r > 0.98f) {
						inputmanager.axes [i].x = 1;					
						if ( r2 < 0.2f)
							inputmanager.axes [i].y = -1;
						else if (r2 > 0.8f)
							inputmanager.axes [i].y = 1;
					} else {
						inputmanager.axes [i].x = 0;
					}

					// This block runs after the x block, so it sets the final y and may also
					// change x when r is near either end.
					if (r2 < 0.02f) {
						inputmanager.axes [i].y = -1;				
						if ( r < 0.2f)
							inputmanager.axes [i].x = -1;
						else if (r > 0.8f)
							inputmanager.axes [i].x = 1;
					} else if (r2 > 0.98f) {
						inputmanager.axes [i].y = 1;					
						if ( r < 0.2f)
							inputmanager.axes [i].x = -1;
						else if (r > 0.8f)
							inputmanager.axes [i].x = 1;
					} else {
						inputmanager.axes [i].y = 0;
					}
				}
			}
		}

		switch (state) {
		case STATE_CONTROLLER_CALIBRATION:
			// controller calibration
			// check for bumper presses
			int h;
			int l;
			// With no joysticks there is nothing to calibrate, so the state falls back to joining.
			if (inputmanager.numJoysticks == 0) {
				state = STATE_AWAIT_PLAYERS;
			} else {
				for (h=0; h<inputmanager.numJoysticks; h++) {
					if (inputmanager.rawLeftBumpers [h]) {
						ghosts [currentlyCalibrating].Flash (false);
						// Adding 15 mod 16 steps back one and wraps, e.g. ghost 0 goes to 15; the
						// right bumper below steps forward, 15 to 0.
						currentlyCalibrating = (currentlyCalibrating + 15) % 16;
						l = (int)currentlyCalibrating;
						ghosts [l].Flash (true);
						waitingText.GetComponent<TextMesh> ().text = "PRESS BUTTON FOR\n PLAYER" + l;
					} else if (inputmanager.rawRightBumpers [h]) {
						ghosts [currentlyCalibrating].Flash (false);
						currentlyCalibrating = (currentlyCalibrating + 1) % 16;
						l = (int)currentlyCalibrating;
						ghosts [l].Flash (true);
						waitingText.GetComponent<TextMesh> ().text = "PRESS BUTTON FOR\n PLAYER" + l;
					}
					// controller being assigned to specific ghost
					if ((controllersAssigned [h] == -1) && (inputmanager.rawButtons [h])) {
						l = (int)currentlyCalibrating;
						// The binding is stored both ways: ghost l reads controller h, and
						// controllersAssigned stops h from being bound again.
						inputmanager.controllerIndex [l] = (uint)h;
						controllersAssigned [h] = l;

						ghosts [l].Flash (false);

						currentlyCalibrating++;
						// if we aren't at the last ghost, move onto the next one
						if ((int)currentlyCalibrating < Mathf.Min (inputmanager.numJoysticks, 16)) {
							l = (int)currentlyCalibrating;
							ghosts [l].Flash (true);
							waitingText.GetComponent<TextMesh> ().text = "PRESS BUTTON FOR\n PLAYER" + l;
						} else {
							// l still names the ghost just bound; ResetBoard returns to
							// AWAIT_PLAYERS with the new bindings in inputmanager.
							ghosts [l].Flash (false);
							ResetBoard ();
						}
					}


				}
			}
			break;
	        
		case STATE_AWAIT_PLAYERS:
			// show the "press any button to join" screen
			waitingText.GetComponent<TextMesh> ().text = "PRESS BUTTON TO JOIN";

			for (i=0; i<ghosts.Length; i++) {
				// A ghost without a piece that presses its button takes the next piece in its
				// team's order, using the inhabited count as the position.
				if (ghosts [i].piece == null && inputmanager.buttons [i]) {			
					// ghost i wishes to join, inhabit the next piece in the inhabitOrder list.
					if (i<8) {
						InhabitPiece (pieces [((int)(inhabitOrderWhite [whitePiecesInhabited]))], ghosts [i]);
						whitePiecesInhabited++;
					} else {
						InhabitPiece (pieces [((int)(inhabitOrderBlack [blackPiecesInhabited]))], ghosts [i]);
						blackPiecesInhabited++;
					}
				}
			}
			// when a white and black piece are both inhabited, begin a countdown until the game starts
			if (whitePiecesInhabited > 0 && blackPiecesInhabited > 0) {
				state = STATE_FILL_TEAMS;
				// Later joiners in FILL_TEAMS extend this countdown.
				startCountdown = startDelay;
			}
			// The C key starts calibration, which clears all controller bindings and begins at
			// ghost 0.
			if (Input.GetKeyDown ("c")) {
				state = STATE_CONTROLLER_CALIBRATION;
				inputmanager.ClearControllerIndex ();
				currentlyCalibrating = 0;
				ghosts [0].Flash (true);
				// -1 marks a controller not yet bound to any ghost.
				controllersAssigned = new int[16];
				for (k=0; k<16; k++) {
					controllersAssigned [k] = -1;
				}
				waitingText.GetComponent<TextMesh> ().text = "PRESS BUTTON FOR\nPLAYER 0";
			}
			break;

		case STATE_FILL_TEAMS:
			// allow players to select between different pieces on the left or right			
			for (i=0; i<ghosts.Length; i++) {
				// Players who already hold a piece can cycle with the bumpers or press the button
				// to hear a note and make both models pulsate.
				if (ghosts [i].piece != null) {
					if (inputmanager.leftBumpers [i])
						SwitchPiece ((uint)i, LEFT);
					else if (inputmanager.rightBumpers [i])
						SwitchPiece ((uint)i, RIGHT);
					else if (inputmanager.buttons [i]) {
						// GetNote advances the weasel sequence, so each press plays the next note.
						ghosts [i].piece.prefab.SendMessage ("Pulsate");
						ghosts [i].prefab.SendMessage ("Pulsate", GetNote ());
					}
				}
			}
			// check for ghosts who wish to join
			bool free = false;
			// Unlike AWAIT_PLAYERS, joiners here scan the queue for the first piece without a
			// ghost, because SwitchPiece may have freed earlier entries.
			for (i=0; i<ghosts.Length; i++) {
				if (ghosts [i].piece == null && inputmanager.buttons [i]) {			
					// ghost i wishes to join, inhabit the next piece in the inhabitOrder list.
					if (i<8) {
						free = true;
						// search through all of the white pieces to find one that isn't inhabited already
						for (j=0; j<inhabitOrderWhite.length; j++) {	
							if (!pieces [((int)(inhabitOrderWhite [j]))].hasGhost) {
								// free lets only the first free piece be taken on this scan.
								if (free) {
									InhabitPiece (pieces [((int)(inhabitOrderWhite [j]))], ghosts [i]);
									whitePiecesInhabited++;
									// Each join adds a second but caps the countdown at 3, e.g.
									// 0.5 s left becomes 1.5 s.
									startCountdown = Mathf.Clamp (startCountdown + 1, 0, 3);
									free = false;
								}
							}
						}
					} else {
						free = true;
						for (j=0; j<inhabitOrderBlack.length; j++) {	
							if (!pieces [((int)(inhabitOrderBlack [j]))].hasGhost) {
								if (free) {
									InhabitPiece (pieces [((int)(inhabitOrderBlack [j]))], ghosts [i]);
									blackPiecesInhabited++;
									startCountdown = Mathf.Clamp (startCountdown + 1, 0, 3);
									free = false;
								}
							}
						}
					}
				}
			}
			
			//print the start countdown
			startCountdown -= Time.deltaTime;
			// The remaining time is rounded for display, so 1.4 shows as 1.
			waitingText.GetComponent<TextMesh> ().text = "WAITING FOR PLAYERS\n" + Mathf.RoundToInt (startCountdown);
			//when we get 16 pieces or the timer hits 0, we move on to the start countdown
			if (startCountdown <= 0 || (blackPiecesInhabited == 8 && whitePiecesInhabited == 8)) {
				// Start countdown is 2 to 3 s; the "get set" time is half of it plus or minus 0.5,
				// e.g. 2.4 gives 0.7 to 1.7.
				startCountdown = startDelay + Random.Range (0, startDelay / 2);
				getSetCountdown = startCountdown / 2 + Random.Range (-.5F, .5F);
				leftVoice.SendMessage ("OnYourMarks");
				waitingText.GetComponent<TextMesh> ().text = "ON YOUR MARKS";

				// Ghosts that never joined are switched off for the game.
				for (i=0; i<ghosts.Length; i++) {
					if (ghosts [i].piece == null)
						ghosts [i].prefab.SendMessage ("SwitchOff");
				}
				state = STATE_GAME_STARTING;
			}
			break;
	
		case STATE_GAME_STARTING:
			//count down, move to next state when done
			startCountdown -= Time.deltaTime;

			//tell the handler to show the "get set" graphic and sound when the timer reaches "getsetcountdown"
			if (startCountdown < getSetCountdown && !getSetSaid) {
				rightVoice.SendMessage ("GetSet");
				waitingText.GetComponent<TextMesh> ().text = "GET SET";
				// getSetSaid makes "get set" play once per countdown; SetupBoard clears it.
				getSetSaid = true;
			}

			// The voice cue and zoom-away happen in the frame the countdown ends, and play starts
			// next frame.
			if (startCountdown <= 0) {
				leftVoice.SendMessage ("Chess");
				// zoom the waiting text away
				waitingText.animation.Play ("TextZoomAway", PlayMode.StopAll);
				textUp = true;
				state = STATE_GAME_IN_PROGRESS;
			}
			break;

		case STATE_GAME_IN_PROGRESS:
			// The timer grows every frame and is reset only by a ghost pressing its move button
			// below.
			timeSinceLastMove += Time.deltaTime;

			// if players haven't moved in 10 seconds, show the countdown. If they haven't moved in 14 seconds, reset the game
			if (timeSinceLastMove > 10) {
				// The coroutine updates the warning text and clears readyToShowWarning for a
				// second, so it does not start every frame.
				if (readyToShowWarning) {
					StartCoroutine (showStalemateWarning ());
				}
				if (timeSinceLastMove > 14) {
					ResetBoard ();
				}
			} else if (!textUp) {
				waitingText.animation.Play ("TextZoomAway", PlayMode.StopAll);
				textUp = true;
			}

			//Create a randomized list of active ghosts
			int[] ghostOrder = new int[ghosts.Length];
			for (i=0; i<ghosts.Length; i++) {
				ghostOrder [i] = i;
			}
			//Randomize Order
			for (i=ghosts.Length-1; i>=1; i--) {
				// Random.Range with int arguments excludes the top, so i + 1 lets j equal i, as
				// the Fisher–Yates shuffle requires.
				j = Random.Range (0, i + 1);

				k = (ghostOrder [j]);
				ghostOrder [j] = ghostOrder [i];
				ghostOrder [i] = k;
			}
			// actually activate ghost list (created above)
			for (i=0; i<ghosts.Length; i++) {			
				if (ghosts [ghostOrder [i]].piece != null) {
					// Shuffling each frame means no fixed ghost index always acts first when two
					// players act in the same frame; stick values are cast to int before
					// MoveSelector, so a fraction such as 0.6 does not move the selector.
					ghosts [ghostOrder [i]].TrimSelectorExtent ();
					if (ghosts [ghostOrder [i]].piece.type == PAWN) {
						ghosts [ghostOrder [i]].UpdatePawnSelector ();
					}			
					// move piece
					if (inputmanager.axes [ghostOrder [i]].x != 0 || inputmanager.axes [ghostOrder [i]].y != 0)
						ghosts [ghostOrder [i]].MoveSelector ((int)inputmanager.axes [ghostOrder [i]].x, (int)inputmanager.axes [ghostOrder [i]].y);

					// switch piece
					if (inputmanager.leftBumpers [ghostOrder [i]])
						SwitchPiece ((uint)(ghostOrder [i]), LEFT);
					else if (inputmanager.rightBumpers [ghostOrder [i]])
						SwitchPiece ((uint)(ghostOrder [i]), RIGHT);
										
					else if (inputmanager.buttons [ghostOrder [i]]) {
						// Bumpers are checked before the button, so a frame with both switches
						// pieces and makes no move; only a move resets the stalemate timer.
						ghosts [ghostOrder [i]].ExecuteMove ();
						timeSinceLastMove = 0;
					}
				}
			}		
			// The camera gets piece positions each frame while play runs, and in the rewind and
			// replay states as well.
			CameraControl ();
			break;
	
		case STATE_CHECKMATE:
			// Checkmate has set this from SetupBoard's 3.8 s, giving time for the cheer before the
			// rewind.
			restartCountdown -= Time.deltaTime;

			// if restart timer elapses, move to state where video noise begins to play
			if (restartCountdown <= 0) {
				state = STATE_REWIND;
				videoNoise.SetActive (true);
				videoNoise.SendMessage ("PlayMovie");	
				// Stores the capturing ghost's playerNum before the ledger is undone, since the
				// undo and replay steps compare against it.
				kingCapturerGhost = pieces [kingCapturerIndex].ghost.playerNum;
				Debug.Log ( moveList.length);
			}
			break;

		case STATE_REWIND:
			// undo each move in turn, waiting 0.01 seconds after each
			if (readyToUndo) {
				// Moves are undone newest first: with 48 logged moves, the first call undoes index
				// 47 and the last undoes 0.
				if ( movesUndone < moveList.length) {
					movesUndone++;
					StartCoroutine (UndoMove (moveList.length-movesUndone));						
				} else {
					// Once all moves are undone the board is in the first logged position, and
					// replay redoes the ledger forwards.
					state = STATE_REPLAY;
					buttonsPressed = 0;
					videoNoise.SendMessage ("StopMovie");	
					videoNoise.SetActive (false);
					replayIndicator.renderer.enabled = true;
					replayIndicator.animation.Play ();
					// The counter is reused by REPLAY as the index of the next move to redo.
					movesUndone = 0;
				}
			}
			CameraControl ();
			break;

		case STATE_REPLAY:
			// redo each move, slowing down towards the end of the replay
			if (readyToUndo) {
				if ( movesUndone < moveList.length) {
					// The wait after each redo grows linearly, e.g. move 30 of 40 waits 0.4 * 30 /
					// 40 = 0.3 s, so the replay slows near the end.
					float delay = 0.4F * ((1.0F * movesUndone) / (moveList.length));
					StartCoroutine( RedoMove (movesUndone,delay));
					movesUndone++;
				} else {
					// End of replay: camera up, banners wave, and GAME_OVER gets 12 seconds.
					mainCamera.SendMessage ("Up");
					state = STATE_GAME_OVER;
					bannerTop.SendMessage ("Wave", true);
					bannerBottom.SendMessage ("Wave", true);
					replayIndicator.animation.Stop ();
					replayIndicator.renderer.enabled = false;
					restartCountdown = 12;
				}
			}

			// let players skip the replay by pressing buttons
			if (!autoPlay) {
				// Skipping is not possible in autoplay; counting is per frame, so holding one
				// button for 13 frames is enough.
				for (i=0; i<16; i++) {
					if (inputmanager.rawButtons [i])
						buttonsPressed++;
				}
			}
			// Same transition as the end of replay above.
			if (buttonsPressed > 12) {
				buttonsPressed = 0;
				mainCamera.SendMessage ("Up");
				state = STATE_GAME_OVER;
				bannerTop.SendMessage ("Wave", true);
				bannerBottom.SendMessage ("Wave", true);
				replayIndicator.animation.Stop ();
				replayIndicator.renderer.enabled = false;
				restartCountdown = 12;
			}
			CameraControl ();
			break;

		case STATE_GAME_OVER:
			restartCountdown -= Time.deltaTime;
			// Starts the next endgame step whenever the previous step's coroutine has finished.
			if (readyToShowEndgameContent)
				StartCoroutine (ShowEndgameContent ());
			if (!autoPlay) {
				for (i=0; i<16; i++) {
					if (inputmanager.rawButtons [i])
						buttonsPressed++;
				}
			}

			// if timer elapses OR buttonpresses reach a certain count, reset the board
			if (restartCountdown <= 0 || buttonsPressed > 12) {
				// The endgame steps are done about 9 s in, so the 12-second timer shows them all
				// unless players skip with buttons.
				ResetBoard ();
			}
			break;
		}

		// R resets in any state; O adds one button count, to test skipping from the keyboard.
		if (Input.GetKeyDown ("r")) { 
			ResetBoard ();
		}
		if (Input.GetKeyDown ("o")) {
			buttonsPressed++;
		}
	}

	/// <summary>
	/// Sends every piece position to the camera; pieces with a ghost are added twice, e.g. 32
	/// pieces with 10 inhabited give 42 entries.
	/// </summary>
	public virtual void CameraControl ()
	{
		UnityScript.Lang.Array s = new UnityScript.Lang.Array ();
		
		//Remember Vector3 is a struct
		foreach (Piece p in pieces) {
			s.push (p.prefab.transform.position);
			if (p.hasGhost)
				s.push (p.prefab.transform.position);

		}
		mainCamera.SendMessage ("UpdatePositions", s);
	}

	/// <summary>
	/// Only forwards "Punch" to the camera.
	/// </summary>
	public virtual void PunchCamera ()
	{
		Debug.Log ("Punchng Camera");
		mainCamera.SendMessage ("Punch");
	}
	
	/// <summary>
	/// Returns a pitch factor for the next weasel entry and advances the index, e.g. entry 12 gives
	/// 0.8 * 2 = 1.6, and after the last entry it wraps to 0.
	/// </summary>
	public virtual float GetNote ()
	{
		float note = 0.8F * Mathf.Pow (2, weasel [weaselIndex] / 12.0F);
		weaselIndex = (weaselIndex + 1) % weasel.Length;
		return note;
	}

	/// <summary>
	/// Destroys every piece and ghost model and unlinks them, empties this object's children, then
	/// SetupBoard builds fresh arrays and state; the camera goes back down.
	/// </summary>
	public virtual void ResetBoard ()
	{		
		foreach (Piece p in pieces) {
			DestroyImmediate (p.prefab);
			p.ghost = null;
		}

		foreach (Ghost g in ghosts) {
			DestroyImmediate (g.prefab);
			g.piece = null;
		}
		//Destroy all gameobject children
		foreach (UnityEngine.Transform t in transform) {
			DestroyImmediate (t.gameObject);
		}
		// The old arrays are dropped only after their models are destroyed, since the loops above
		// read them.
		pieces = null;
		ghosts = null;
	
		state = STATE_AWAIT_PLAYERS;
		SetupBoard ();
		mainCamera.SendMessage ("Down");
	}

	public virtual IEnumerator ShowEndgameContent ()
	{
		// The flag is cleared at once so Update does not start a second copy; it is set again
		// after the 2 s wait at the end.
		readyToShowEndgameContent = false;
		sfx.clip = endGameSound;
		// One step per call: team after a 1 s wait, then streak, capturing piece, MVP and goat at
		// about 2 s intervals; once the count passes 4, calls only wait.
		switch (endgameContentShown) {
		case 0:
			yield return new WaitForSeconds (1.0F);
			// show the winning team
			if (winner == WHITE)
				winnerText.text = "WINNING TEAM: WHITE";
			else
				winnerText.text = "WINNING TEAM: BLACK";
			winnerTextShadow.text = winnerText.text;
			sfx.Play ();
			endgameContentShown++;
			break;
		case 1:
			// show the streak
			streakText.text = "STREAK: " + streak;
			streakTextShadow.text = streakText.text;
			sfx.Play ();
			endgameContentShown++;
			break;
		case 2:
			// show the winning piece : CheckMate
			CheckMater.SetActive (true);
			sfx.Play ();
			endgameContentShown++;			
			break;
		case 3:
			// show the player rewarded with MVP			
			MVP.SetActive (true);
			sfx.Play ();
			endgameContentShown++;
			break;
		case 4:

			// show the player held responsible for the loss
			Goat.SetActive (true);
			// Goat plays its own clip in place of the endgame sound.
			sfx.clip = augh;
			sfx.Play ();
			endgameContentShown++;
			break;

		}

		// This wait spaces the steps; with the step-0 delay the steps come at about 1, 3, 5, 7 and
		// 9 seconds.
		yield return new WaitForSeconds (2.0F);
		readyToShowEndgameContent = true;
	}

	/// <summary>
	/// Called with the index of the piece that took a king; it sets the streak, builds hidden
	/// clones for the results screen, mutes the losing team's voice and leaves only the capturing
	/// ghost active for the replay.
	/// </summary>
	public virtual void Checkmate (uint takerIndex)
	{
		Debug.Log ("Checkmate!");
		state = STATE_CHECKMATE;
		kingCapturerIndex = takerIndex;
		goatSet = false;
		// cue the sound
		sfx.clip = cheer;
		sfx.Play ();
		// increment streak if applicable (did the person who won this time win last time?)
		uint thisWinner;
		// Piece indices below 16 are white, so the capturing piece decides the winning team.
		if (takerIndex < 16)
			thisWinner = WHITE;
		else
			thisWinner = BLACK;

		// A repeat winner adds one to streak; a new winner starts it again at 0.
		if (thisWinner == winner) // if someone won two times in a row
			streak++;
		else {
			winner = thisWinner;
			streak = 0;
		}
	
		// create 3d models for visual results screen
		CheckMater = (GameObject)UnityEngine.Object.Instantiate (pieces [takerIndex].prefab, pieces [takerIndex].prefab.transform.position, pieces [takerIndex].prefab.transform.rotation);
		CheckGhost = (GameObject)UnityEngine.Object.Instantiate (pieces [takerIndex].ghost.prefab, pieces [takerIndex].ghost.prefab.transform.position, pieces [takerIndex].ghost.prefab.transform.rotation);
		CheckMater.transform.parent = PieceContainer;
		CheckGhost.transform.parent = CheckMater.transform;
		CheckGhost.SendMessage ("enableArrow", Ghost.ARROW_NONE);
		CheckMater.transform.position = new Vector3 (42, 9, 86.1F);
		CheckMater.SetActive (false);


		// iterate through all the ghosts to find out who has the highest and lowest piece
		int maxScore = 0;
		int minScore = 1000000000;
		uint goatIndex = 0;
		uint mvpIndex = 0;
		for (int i=0; i<ghosts.Length; i++) {
			if (ghosts [i].score > maxScore && ghosts [i].alive) {
				mvpIndex = (uint)i;
				maxScore = ghosts [i].score;
			}
			if (ghosts [i].score < minScore && ghosts [i].score >= 0) {
				goatIndex = (uint)i;
				minScore = ghosts [i].score;
			}
		}

		// set game objects for MVP
		MVP = (GameObject)UnityEngine.Object.Instantiate (ghosts [mvpIndex].piece.prefab, ghosts [mvpIndex].piece.prefab.transform.position, ghosts [mvpIndex].piece.prefab.transform.rotation);
		MVP.transform.parent = PieceContainer;
		MVPGhost = (GameObject)UnityEngine.Object.Instantiate (ghosts [mvpIndex].prefab, ghosts [mvpIndex].prefab.transform.position, ghosts [mvpIndex].prefab.transform.rotation);
		MVPGhost.transform.parent = MVP.transform;
		MVPGhost.SendMessage ("enableArrow", Ghost.ARROW_NONE);
		MVP.transform.position = new Vector3 (42, 9, 79F);
		MVP.SetActive (false);


		// set game objects for GOAT
		Goat = (GameObject)UnityEngine.Object.Instantiate (ghosts [goatIndex].piece.prefab, ghosts [goatIndex].piece.prefab.transform.position, ghosts [goatIndex].piece.prefab.transform.rotation);
		Goat.transform.parent = PieceContainer;
		GoatGhost = (GameObject)UnityEngine.Object.Instantiate (ghosts [goatIndex].prefab, ghosts [goatIndex].prefab.transform.position, ghosts [goatIndex].prefab.transform.rotation);
		GoatGhost.transform.parent = Goat.transform;
		GoatGhost.SendMessage ("enableArrow", Ghost.ARROW_NONE);
		// The goat's ghost clone has its lights on and stays active under the hidden Goat clone,
		// so it shows when Goat is turned on.
		GoatGhost.SendMessage ("LightsOn");
		GoatGhost.SetActive (true);
		Goat.transform.position = new Vector3 (42, 9, 72F);
		Goat.SetActive (false);

		// handle various graphical changes for the king capture
		if (pieces [3].captured) {
			// Pieces 3 and 27 are the kings, at column 3 of rows 0 and 7; the team whose king fell
			// has its voice muted.
			capturedKingIndex = 3;
			leftVoice.SendMessage ("Mute", true);	
		} else if (pieces [27].captured) {
			capturedKingIndex = 27;
			rightVoice.SendMessage ("Mute", true);
		}
		
		// Every ghost but the capturing one is switched off; the capturing piece must have a
		// ghost, as it is sent SetReplaying.
		foreach (Piece p in pieces) {
			if (p.index != kingCapturerIndex) {
				if (p.hasGhost)
					p.ghost.prefab.SendMessage ("SwitchOff");
			} else {
				p.ghost.prefab.SendMessage ("SetReplaying");
			}
		}

	}

	/// <summary>
	/// Removes a piece from its team's join queue so no ghost is handed it again, and reduces the
	/// team count if a ghost held it.
	/// </summary>
	public virtual void RemovePieceFromLineup (Piece p)
	{
		int k;
		int indx=0;

		Debug.Log (p.index);
		if (p.team == WHITE) {
			// Finds the queue position holding p.index.
			for (k=0; k<inhabitOrderWhite.length; k++) {
				if ((int)inhabitOrderWhite [k] == p.index) {
					indx = k;
					break;
				}
			}
			inhabitOrderWhite.RemoveAt (indx);

			// The count drops only when a ghost held the piece, so it keeps matching inhabited
			// pieces.
			if (p.hasGhost)
				whitePiecesInhabited--;		
			Debug.Log ("removing piece: " + indx + " new Array length=" + inhabitOrderWhite.length + "\ninhabited pieces: " + whitePiecesInhabited);
		} else if (p.team == BLACK) {			
			for (k=0; k<inhabitOrderBlack.length; k++) {
				if ((int)inhabitOrderBlack [k] == p.index) {
					indx = k;
					break;
				}
			}
			inhabitOrderBlack.RemoveAt (indx);

			if (p.hasGhost)
				blackPiecesInhabited--;
			Debug.Log ("removing piece: " + indx + " new Array length=" + inhabitOrderBlack.length + "\ninhabited pieces: " + blackPiecesInhabited);
		}
	}

	/// <summary>
	/// Moves a ghost to the nearest free, uncaptured piece of its team in the chosen direction,
	/// wrapping within the team's 16 indices; if none is free the ghost stays where it is.
	/// </summary>
	public virtual void SwitchPiece (uint ghostIndex, uint direction)
	{
		
		Ghost g = ghosts [ghostIndex];

		if (g.piece != null) {
			if (direction == LEFT) {
				bool free = true;
				uint localindex;

				if (g.team == WHITE) {
					for (int i=0; i<16; i++) {
						// Stepping left from the current piece: for white piece 2, i = 1, 2, 3
						// give 1, 0, 15; adding 32 keeps the value positive; i = 0 is the ghost's
						// own piece, which is skipped as it has a ghost.
						localindex = (uint)((32 + g.piece.index - i) % 16);
						if (!pieces [localindex].hasGhost && !pieces [localindex].captured) {
							// free makes the first match win, so the rest of the loop changes
							// nothing.
							if (free && g.team == pieces [localindex].team) {
								// The old piece is released before InhabitPiece so it can be
								// picked by others; the team count stays the same.
								g.piece.hasGhost = false;
								g.piece.ghost = null;
								InhabitPiece (pieces [localindex], g);					
								free = false;
							}
						}
					}
				} else if (g.team == BLACK) {
					for (int i=0; i<16; i++) {
						// Black uses the same step within 16 to 31, e.g. piece 18 with i = 1 gives
						// (49 % 16) + 16 = 17.
						localindex = (uint)((32 + g.piece.index - i) % 16 + 16);
						if (!pieces [localindex].hasGhost && !pieces [localindex].captured) {
							if (free && g.team == pieces [localindex].team) {
								g.piece.hasGhost = false;
								g.piece.ghost = null;
								InhabitPiece (pieces [localindex], g);					
								free = false;
							}
						}
					}
				}
			} else if (direction == RIGHT) {
				bool free = true;
				uint localindex;
				if (g.team == WHITE) {
					for (int i=0; i<16; i++) {
						// Stepping right: white piece 14 with i = 3 gives 17 % 16 = 1.
						localindex = (uint)((i + g.piece.index) % 16);
						if (!pieces [localindex].hasGhost && !pieces [localindex].captured) {
							if (free && g.team == pieces [localindex].team) {
								g.piece.hasGhost = false;
								g.piece.ghost = null;
								InhabitPiece (pieces [localindex], g);
								free = false;
							}
						}
					}
				} else if (g.team == BLACK) {
					for (int i=0; i<16; i++) {
						// Black right step, e.g. piece 31 with i = 1 gives 0 + 16 = 16.
						localindex = (uint)((i + g.piece.index) % 16 + 16);
						if (!pieces [localindex].hasGhost && !pieces [localindex].captured) {
							if (free && g.team == pieces [localindex].team) {
								g.piece.hasGhost = false;
								g.piece.ghost = null;
								InhabitPiece (pieces [localindex], g);
								free = false;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Links ghost and piece both ways, clears the piece's captured flag, copies the piece's team
	/// to the ghost and moves the ghost model onto the piece; callers must clear hasGhost on any
	/// piece the ghost leaves.
	/// </summary>
	public virtual void InhabitPiece (Piece p, Ghost g)
	{
		// The back-reference from the ghost's old piece is dropped here; its hasGhost flag is not.
		if (g.piece != null)
			g.piece.ghost = null;
		p.ghost = g;
		p.hasGhost = true;
		p.captured = false;
		g.piece = p;
		g.team = p.team;
		g.resetInput ();
		// A negative score means the ghost is joining for the first time, so it starts at 500.
		if (g.score < 0)
			g.score = 500;

		// The ghost is raised to the piece model's height before moving to the piece's square.
		p.ghost.prefab.SendMessage ("ElevatePiece", p.prefab.transform.localPosition.y);
		g.MoveTo (p.x, p.y);
	}

	/// <summary>
	/// Gives a ghost the first uncaptured, uninhabited piece in its team's queue and adds to that
	/// team's count; when the count is above 7 it then takes 16 minus the count from the ghost's
	/// score, e.g. 8 gives -8 and 12 gives -4.
	/// </summary>
	public virtual void InhabitNextPiece (Ghost g, float delay)
	{
		bool free = true;
		uint localindex;
		if (g.team == WHITE) {
			// free stops the scan from handing out more than one piece.
			for (localindex=0; localindex < inhabitOrderWhite.length; localindex++) {
				Debug.Log (" " + pieces.Length + " " + inhabitOrderWhite [(int)localindex] + " " + localindex);
				if (!pieces [((int)(inhabitOrderWhite [(int)localindex]))].captured && !pieces [((int)(inhabitOrderWhite [(int)localindex]))].hasGhost) {
					if (free) {
						InhabitPiece (pieces [((int)(inhabitOrderWhite [(int)localindex]))], g);	
						whitePiecesInhabited++;
						free = false;
					}
				}
			}
			if (whitePiecesInhabited > 7)
				g.score -= 16 - whitePiecesInhabited;
		} else if (g.team == BLACK) {
			for (localindex=0; localindex < inhabitOrderBlack.length; localindex++) {
				if (!pieces [((int)(inhabitOrderBlack [(int)localindex]))].captured && !pieces [((int)(inhabitOrderBlack [(int)localindex]))].hasGhost) {
					
					if (free) {
						InhabitPiece (pieces [((int)(inhabitOrderBlack [(int)localindex]))], g);
						blackPiecesInhabited++;
						free = false;
					}
				}
			}
			if (blackPiecesInhabited > 7)
				g.score -= 16 - blackPiecesInhabited;
		}
	}


	/// <summary>
	/// Moves a promoted piece's index to the end of its team queue, frees it and sends its ghost to
	/// the next free piece, so the promoted piece is handed out only when earlier entries are used.
	/// </summary>
	public virtual void Promote (uint pieceIndex)
	{
		int j;
		// Indices below 16 are white.
		if (pieceIndex < 16) {
			for (j=0; j<inhabitOrderWhite.length; j++) {	
				if ((int)inhabitOrderWhite [j] == pieceIndex)
					inhabitOrderWhite.splice (j, 1);
			}
			// splice removes the old entry and push appends it at the end.
			inhabitOrderWhite.push ((int)pieceIndex);
		
		} else {
			for (j=0; j<inhabitOrderBlack.length; j++) {	
				if ((int)inhabitOrderBlack [j] == pieceIndex)
					inhabitOrderBlack.splice (j, 1);
			}
						
			inhabitOrderBlack.push ((int)pieceIndex);
		}
		// hasGhost is cleared first so the piece is free again and the ghost, still read through
		// pieces[pieceIndex].ghost, can move on.
		pieces [pieceIndex].hasGhost = false;
		InhabitNextPiece (pieces [pieceIndex].ghost, 0);
	}


	/// <summary>
	/// Shows a stalemate warning chosen from the idle time and plays the endgame sound; Update
	/// starts it again after each 1 s wait, so the text counts down.
	/// </summary>
	public virtual IEnumerator showStalemateWarning ()
	{
		readyToShowWarning = false;
		// The text is zoomed in only if it was away, and textUp lets Update zoom it out again
		// after a move.
		if (textUp) {
			waitingText.animation.Play ("TextZoomIn", PlayMode.StopAll);
			textUp = false;
		}
		// the text which actually appears at different time increments
		if (timeSinceLastMove < (11)) {
			waitingText.GetComponent<TextMesh> ().text = "STALEMATE IN 3 SECONDS";
		} else if (timeSinceLastMove < (12)) {
			waitingText.GetComponent<TextMesh> ().text = "STALEMATE IN 2 SECONDS";
		} else if (timeSinceLastMove < (13)) {
			waitingText.GetComponent<TextMesh> ().text = "STALEMATE IN 1 SECONDS";
		} else if (timeSinceLastMove < (14)) {
			waitingText.GetComponent<TextMesh> ().text = "STALEMATE";
		}
		sfx.clip = endGameSound;
		sfx.Play ();
		// After this wait the flag is set again, letting Update refresh the warning.
		yield return new WaitForSeconds (1);
		readyToShowWarning = true;
	}

	/// <summary>
	/// Adds a move to the ledger with the running move number and drops the oldest entries above
	/// MAX_MOVES, so the 49th move removes the first.
	/// </summary>
	public virtual void LogMove (uint oldx, uint oldy, uint newx, uint newy, float time, uint pieceIndex, uint victimIndex, uint type, uint ghostIndex, uint victimGhostIndex)
	{
		moveList.push (new Move (moveNum, oldx, oldy, newx, newy, time, pieceIndex, victimIndex, type, ghostIndex, victimGhostIndex));
		while (moveList.length > MAX_MOVES) {
			moveList.shift ();
		}
		moveNum++;
	}

	/// <summary>
	/// Undoes one logged move, restoring any victim piece, and moves the king-capturing ghost with
	/// it; it clears readyToUndo for 0.01 s so REWIND waits for it.
	/// </summary>
	public virtual IEnumerator UndoMove (int moveIndex)
	{
		readyToUndo = false;
		Move move = (Move)moveList [moveIndex];

		// if there was no victim, don't apply victim changes
		if (move.victim == 64)
			pieces [move.piece].UndoMove (move.fromx, move.fromy, null, move.type);
		else {
			// The victim piece is passed so Piece.UndoMove can put it back.
			pieces [move.piece].UndoMove (move.fromx,
			                              move.fromy, 
           			                      pieces [move.victim],
			                              move.type);
			// If the capturing ghost was itself the victim, it is raised back onto the restored
			// piece.
			if (move.victimGhost == kingCapturerGhost) {
				Debug.Log ("kingKiller unkilled");
				ghosts [kingCapturerGhost].prefab.SendMessage ("ElevatePiece", pieces [move.victim].height - 0.6F);
			}
		}
		// Only the capturing ghost follows the pieces; the others were switched off in Checkmate.
		if (move.ghost == kingCapturerGhost) {
			ghosts [move.ghost].MoveTo (move.fromx, move.fromy);
			ghosts [move.ghost].prefab.SendMessage ("ElevatePiece", pieces [move.piece].height - 0.6F);
		}
		yield return new WaitForSeconds (0.01F);		
		readyToUndo = true;
	}

	/// <summary>
	/// Redoes one logged move and moves the king-capturing ghost along, then waits the given delay
	/// before REPLAY may start the next.
	/// </summary>
	public virtual IEnumerator RedoMove (int moveIndex, float delay)
	{

		readyToUndo = false;
		Move move = (Move)moveList [moveIndex];
		// lower volume of the goat only if it dies
		if (move.piece == kingCapturerIndex)
			pieces [move.piece].prefab.SendMessage ("SetVolume", 1.0F * moveIndex / (1.0F * moveList.length));
		
		// The same no-victim value as in UndoMove.
		if (move.victim == 64)
			pieces [move.piece].RedoMove (move.tox, move.toy, null, move.type);
		else {
			pieces [move.piece].RedoMove (move.tox,
                              move.toy,
                              pieces [move.victim],
			                             move.type);
		}		

		// Height minus 0.6 places the ghost on the piece model, as in UndoMove.
		if (move.ghost == kingCapturerGhost) {
			ghosts [move.ghost].MoveTo (move.tox, move.toy);
			ghosts [move.ghost].prefab.SendMessage ("ElevatePiece", pieces [move.piece].height - 0.6F);
		}
		yield return new WaitForSeconds (delay);
		readyToUndo = true;
	}

	/// <summary>
	/// Puts every field back to its start value and builds a fresh board: the 8x8 map, 32 pieces in
	/// their home squares and 16 ghosts beside the board, then enters no state itself; callers set
	/// state.
	/// </summary>
	public virtual void SetupBoard ()
	{
		bannerTop.SendMessage ("Wave", false);
		bannerBottom.SendMessage ("Wave", false);
		weaselIndex = 0;
		timeSinceLastMove = 0;
		readyToShowWarning = true;
		textUp = false;
		// Endgame clones from the last game are destroyed.
		if (CheckMater != null)
			Destroy (CheckMater);
		if (MVP != null)
			Destroy (MVP);
		if (Goat != null)
			Destroy (Goat);
		readyToShowEndgameContent = true;
		endgameContentShown = 0;
		videoNoise.SetActive (false);
		replayIndicator.animation.Stop ();
		replayIndicator.renderer.enabled = false;
		buttonsPressed = 0;
		leftVoice.SendMessage ("Mute", false);
		rightVoice.SendMessage ("Mute", false);	
		// Start values: a 3 s fill countdown and 3.8 s from checkmate to rewind.
		startCountdown = 3.0F;
		restartCountdown = 3.8F;
		getSetSaid = false;
		whitePiecesInhabited = 0;
		blackPiecesInhabited = 0;
		waitingText.animation.Play ("TextZoomIn", PlayMode.StopAll);
		// Undo and warning flags start ready so the first coroutine can run.
		readyToUndo = true;
		movesUndone = 0;

		// Pawns, indices 8 to 15, are given out before the back rank, and king 3 comes last.
		inhabitOrderWhite = new int[]
		{
			9, 13, 10, 14, 8, 15, 11, 12, 1, 6, 2, 5, 0, 7, 4, 3
		}; 
		// Black follows the same pattern: pawns 16 to 23 first, back rank 24 to 31 after, king 27
		// last.
		inhabitOrderBlack = new int[]
		{
			18, 22, 17, 21, 16, 23, 19, 20, 25, 30, 26, 29, 24, 31, 28, 27
		};

		int i;
		int j;
		GameObject g = null;
		Vector3 v;
		uint col;

		// The move ledger is emptied, so a replay covers only this game.
		moveList = new UnityScript.Lang.Array ();
		moveNum = 0;

		map = new Square[8, 8];
		for (i=0; i<8; i++)
			for (j=0; j<8; j++)
				map [i, j] = new Square ();
	
		// Placeholder pieces are replaced below once their row and column are known.
		pieces = new Piece[32];
		for (i=0; i<32; i++)
			pieces [i] = new Piece ();
	
		ghosts = new Ghost[16];
		for (i=0; i<16; i++) {		
			//create ghost
			v = new Vector3 (0, 0, squareWidth * (i % 8));
			//put team 1 ghosts on the left, 2 on the right			
			if (i < 8) {				
				// White ghosts sit left of the board and black ghosts right, one per square along
				// z.
				v.x = -10;
			} else {
				v.x = 57.8f;				
			}
			g = (GameObject)UnityEngine.Object.Instantiate (ghostPrefab, v, Quaternion.identity);
			g.transform.parent = PieceContainer;
			// The second value is i for white and 15 - i for black, so ghost 8 gets 7 and ghost 15
			// gets 0.
			if (i < 8) {
				ghosts [i] = new Ghost ((uint)i, (uint)i, g, this);
			} else {
				ghosts [i] = new Ghost ((uint)i, (uint)(15 - i), g, this);				
			}
			// Ghost 0 stays manual when autoplay is on; every other ghost moves by itself.
			if (i != 0 && autoPlay) {
				ghosts [i].autoMove = true;
			}
		}
		//Create pieces
		for (i=0; i<pieces.Length; i++) {
			// For white, i / 8 gives rows 0 and 1; black adds 4, giving rows 6 and 7, e.g. piece
			// 27 is at column 3, row 7.
			col = (uint)(i % 8);
			uint row;
			if (i >= 16)
				row = (uint)Mathf.Floor (i / 8) + 4;
			else
				row = (uint)Mathf.Floor (i / 8);
	
			
			uint type;
			// Only rows 0 and 7 hold back-rank pieces; column 3 is the king and column 4 the
			// queen. The final PAWN branch is never reached, because col is always 0..7.
			if (row == 0 || row == 7) {
				if (col == 0 || col == 7)
					type = GameLogic.ROOK;
				else if (col == 1 || col == 6)
					type = GameLogic.KNIGHT;
				else if (col == 2 || col == 5)
					type = GameLogic.BISHOP;
				else if (col == 3)
					type = GameLogic.KING;
				else if (col == 4)
					type = GameLogic.QUEEN;
				else
					type = GameLogic.PAWN;
			} else
				type = GameLogic.PAWN;
	
			//white
			uint team;
			// The first 16 pieces are white; each team's voice object is passed to its pieces.
			if (i < 16)
				team = GameLogic.WHITE;
			else
				team = GameLogic.BLACK;
			
			// Squares are squareWidth apart, so piece 27 stands at (20.4, 0, 47.6).
			v = new Vector3 (squareWidth * col, 0, squareWidth * row);
			g = (GameObject)UnityEngine.Object.Instantiate (piecePrefab, v, Quaternion.identity);
			g.transform.parent = PieceContainer;
			if (team == GameLogic.WHITE)
				pieces [i] = new Piece (col, row, type, team, g, (uint)i, this, leftVoice);
			else
				pieces [i] = new Piece (col, row, type, team, g, (uint)i, this, rightVoice);
			// The map is filled as [col, row], in the same order as the map field.
			map [col, row].occupant = pieces [i];
			map [col, row].occupied = true;
		}
	}
}
