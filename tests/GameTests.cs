/*
 * Each test builds a Game from input lines, feeds it more lines, and then reads the board, the
 * ghosts' prefabs, GameLogic's state and texts, and the commentators' clips. The Game constructor
 * already runs the scene on its lines, so the joined ghosts and the waiting text are set before
 * the first assertion. A wait for a state goes through Game.Until, which feeds "1" up to 3000
 * times and fails if the state never comes. The set-up test and the reset checks share the Opening
 * string.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The jobs of the game, each run from the start's scene as a player would.
public class GameTests
{
	/// <summary>
	/// Rows run from y = 7 down to y = 0, with white in upper case: index 3 of the last row is the
	/// 'K' that At(3, 0) returns as the white king, and index 4 of the first row is the 'q' at
	/// At(4, 7).
	/// </summary>
	static string Opening = "rnbkqbnr\npppppppp\n........\n........\n........\n........\nPPPPPPPP\nRNBKQBNR\n";

	[Fact]
	public void BoardIsSetUpAndPlayersJoinTheirTeams()
	{
		Game game = new Game("a");
		Assert.Equal(Opening, game.scene.Board());
		Assert.Equal("whiteKing", game.At(3, 0).prefab.GetComponent<PieceVisual2>().decal.renderer.material.name);
		Assert.Equal("blackQueen", game.At(4, 7).prefab.GetComponent<PieceVisual2>().decal.renderer.material.name);
		Assert.Equal("pinkBase", game.Ghost(7).prefab.GetComponent<PieceVisual>().disc.renderer.material.name);
		Assert.Equal("redBase", game.Ghost(15).prefab.GetComponent<PieceVisual>().disc.renderer.material.name);
		Assert.Equal(57.8f, game.Ghost(15).prefab.transform.position.x);
		Assert.Equal("PRESS BUTTON TO JOIN", game.Text);

		// Pressing z joins player 0 on b2, and its ghost's x is then one squareWidth, which is
		// column 1 times squareWidth.
		game.Feed("z");
		Assert.Same(game.Ghost(0), game.At(1, 1).ghost);
		Assert.Equal(GameLogic.squareWidth, game.Ghost(0).prefab.transform.position.x);
		Assert.Equal(GameLogic.STATE_AWAIT_PLAYERS, game.logic.state);
		// Once player 8 has also joined on c7, the state has moved on from AWAIT_PLAYERS to
		// FILL_TEAMS.
		game.Feed("/", "1");
		Assert.Same(game.Ghost(8), game.At(2, 6).ghost);
		Assert.Equal(GameLogic.STATE_FILL_TEAMS, game.logic.state);
		Assert.StartsWith("WAITING FOR PLAYERS", game.Text);
	}

	[Fact]
	public void LateJoinerSwitchesPiecesAndButtonsPlayTheTune()
	{
		// The pad is given to player 15, one step back from player 0.
		Game game = new Game("pads=1", "a", "c", "joystick 1 button 4", "joystick 1 button 0");
		game.Feed("z", "/", "joystick 1 button 0");
		Assert.Same(game.Ghost(15), game.At(6, 6).ghost);
		Assert.Equal("WAITING FOR PLAYERS\n3", game.Text);

		// Button 5 of the pad moves player 15 from g7 to the next file, h7, and leaves g7 without
		// a ghost.
		game.Feed("joystick 1 button 5");
		Assert.Same(game.Ghost(15), game.At(7, 6).ghost);
		Assert.False(game.At(6, 6).hasGhost);

		PieceVisual look = game.Ghost(8).prefab.GetComponent<PieceVisual>();
		game.Feed("/");
		// The first press of player 8's button plays at pitch 0.8, and the second plays five
		// semitones higher, at 0.8 × 2^(5/12) ≈ 1.068.
		Assert.Equal(0.8f, look.sfx.pitch);
		Assert.Equal("GlowPulse", look.glow.animation.playing.clip.name);
		Assert.Equal("PiecePulse", game.At(2, 6).prefab.animation.playing.clip.name);
		game.Feed("/");
		Assert.Equal(0.8f * Mathf.Pow(2, 5 / 12f), look.sfx.pitch);
	}

	[Fact]
	public void StartSequenceCallsTheMarksThenStartsTheGame()
	{
		Game game = Game.Started();
		string output = game.output.ToString();
		// IndexOf finds the first occurrence of each line in the logged output, so these checks
		// fix the order of the state changes and the texts.
		Assert.True(output.IndexOf("state GAME_STARTING") < output.IndexOf("waitingText: ON YOUR MARKS"));
		Assert.True(output.IndexOf("ON YOUR MARKS") < output.IndexOf("GET SET"));
		Assert.True(output.IndexOf("GET SET") < output.IndexOf("state GAME_IN_PROGRESS"));
		game.Feed("90");
		Assert.Equal("Chess", game.scene.leftVoice.lastClipPlayed);
		Assert.Equal("GetSet", game.scene.rightVoice.lastClipPlayed);
		// The right voice's clip is 1.632 − 0.905 = 0.727 seconds long, and the last argument
		// compares it to three decimal places.
		Assert.Equal(1.632f - 0.905f, game.scene.rightVoice.voice.clip.length, 3);
	}

	[Fact]
	public void CommentatorSpeaksQueuedCallsInOrderFasterWhenManyWait()
	{
		Game game = new Game("a");
		Commentary voice = game.scene.leftVoice;
		// A square is named with x as the file (0 is a) and y + 1 as the rank, so (4, 3) is E4,
		// (5, 2) is F3 and (3, 4) is D5.
		voice.MovePiece(new UnityScript.Lang.Array(GameLogic.PAWN, 4u, 3u));
		voice.MovePiece(new UnityScript.Lang.Array(GameLogic.KNIGHT, 5u, 2u));
		voice.MovePiece(new UnityScript.Lang.Array(GameLogic.QUEEN, 3u, 4u));
		string spoken = "";
		float pitch = 0;
		for (int i = 0; i < 600; i++) {
			game.Feed("1");
			// A clip is added only when it differs from the last one added, so each call is kept
			// once, in the order it was heard.
			if (!spoken.EndsWith(" " + voice.lastClipPlayed))
				spoken += " " + voice.lastClipPlayed;
			pitch = System.Math.Max(pitch, voice.voice.pitch);
		}
		// The expected F marks match the number of calls still queued behind each one: two behind
		// the pawn, one behind the knight and none behind the queen.
		Assert.Equal(" PawnFF ToE4FF KnightF ToF3F Queen ToD5", spoken);
		Assert.True(pitch > 1.2f);
	}

	[Fact]
	public void KingCaptureEndsTheGameWithRewindReplayAndResults()
	{
		Game game = Game.Started();
		Ghost player0 = game.Ghost(0);
		Piece pawn = game.At(1, 1);
		Piece taken = game.At(2, 6);
		GameObject camera = game.scene.camera;
		// The first ten lines move the pawn to b4, b5 and b6 and then capture on c7; the last two
		// lines take the king on d8.
		game.Feed(Game.KingHunt[..10]);
		Assert.Same(pawn, game.At(2, 6));
		Assert.True(taken.captured);
		Assert.Same(pawn.prefab.transform, taken.prefab.transform.parent);
		// With its pawn taken, player 8's ghost has moved on to g7.
		Assert.Same(game.Ghost(8), game.At(6, 6).ghost);
		Assert.Equal(510, player0.score);
		Assert.Contains("PawnTakesPawn", game.scene.leftVoice.clipBuffer.Cast<object>());
		Assert.Equal("punchAnim", camera.animation.clip.name);

		game.Feed(Game.KingHunt[10..]);
		Assert.Equal(GameLogic.STATE_CHECKMATE, game.logic.state);
		Assert.Equal(GameLogic.WHITE, game.logic.winner);
		game.Until(GameLogic.STATE_REWIND);
		Assert.True(game.logic.videoNoise.activeSelf);
		game.Until(GameLogic.STATE_REPLAY);
		// Positions are the square index times squareWidth: when the replay starts, the pawn is
		// back on rank index 1 and player 0's ghost is on file index 1.
		Assert.Equal(GameLogic.squareWidth, pawn.prefab.transform.position.z);
		Assert.Equal(GameLogic.squareWidth, player0.prefab.transform.position.x);
		game.Until(GameLogic.STATE_GAME_OVER);
		// When the replay ends, the pawn stands on d8, so its z is 7 × squareWidth and the ghost's
		// x is 3 × squareWidth; the third argument is the precision.
		Assert.Equal(GameLogic.squareWidth * 7, pawn.prefab.transform.position.z, 3);
		Assert.Equal(GameLogic.squareWidth * 3, player0.prefab.transform.position.x, 3);
		Assert.Equal("upAnim", camera.animation.clip.name);
		Assert.True(game.logic.bannerTop.GetComponent<WaveAnimator>().animating);

		game.Feed("330");
		Assert.Equal("WINNING TEAM: WHITE", game.logic.winnerText.text);
		Assert.Equal("STREAK: 0", game.logic.streakText.text);
		Assert.True(game.logic.CheckMater.activeSelf);
		Assert.False(game.logic.Goat.activeSelf);
		game.Feed("240");
		Assert.True(game.logic.Goat.activeSelf);
		game.Until(GameLogic.STATE_AWAIT_PLAYERS);
		Assert.Equal("downAnim", camera.animation.clip.name);
		// The board is set up afresh once the game is awaiting players again.
		Assert.Equal(Opening, game.scene.Board());
	}

	[Fact]
	public void ButtonPressesSkipTheReplayAndTheResults()
	{
		Game game = Game.Started();
		game.Feed(Game.KingHunt);
		game.Until(GameLogic.STATE_REPLAY);
		// Thirteen "o" lines and one "1" are enough to leave the replay, and the same again leave
		// the results.
		game.Feed(Enumerable.Repeat("o", 13).Append("1").ToArray());
		Assert.Equal(GameLogic.STATE_GAME_OVER, game.logic.state);
		game.Feed(Enumerable.Repeat("o", 13).Append("1").ToArray());
		Assert.Equal(GameLogic.STATE_AWAIT_PLAYERS, game.logic.state);
	}

	[Fact]
	public void IdleGameWarnsOfStalemateThenResets()
	{
		Game game = Game.Started();
		game.Feed("630");
		Assert.Equal("STALEMATE IN 3 SECONDS", game.Text);
		game.Feed("240");
		Assert.Equal(GameLogic.STATE_AWAIT_PLAYERS, game.logic.state);
		// The reset also removes player 0's ghost from b2.
		Assert.Null(game.At(1, 1).ghost);
	}

	[Fact]
	public void AutoplayMovesEveryJoinedPlayerUntilResetAndToggledOff()
	{
		// Player 0 stays human; every other player that joined has moved.
		Game game = new Game("z", "2000");
		// The test counts a ghost as joined when its score is zero or more; player 0 is left out
		// because it stays human.
		uint[] joined = Enumerable.Range(1, 15).Where(i => game.Ghost(i).score >= 0).Select(i => (uint)i).ToArray();
		Assert.True(joined.Length > 8);
		// The distinct ghost numbers of all recorded moves, sorted, must equal the joined players,
		// so every joined player has moved and no other player has.
		Assert.Equal(joined, game.logic.moveList.Cast<Move>().Select(m => m.ghost).Distinct().OrderBy(g => g));

		game.Feed("r");
		Assert.Equal(GameLogic.STATE_AWAIT_PLAYERS, game.logic.state);
		Assert.Equal(0, game.logic.whitePiecesInhabited + game.logic.blackPiecesInhabited);
		// After "a" turns autoplay off, 600 more lines pass and still no piece is inhabited.
		game.Feed("a", "600");
		Assert.False(game.logic.autoPlay);
		Assert.Equal(0, game.logic.whitePiecesInhabited + game.logic.blackPiecesInhabited);
	}

	[Fact]
	public void CalibrationGivesEachPadAPlayerInTurn()
	{
		Game game = new Game("pads=2", "a", "c");
		Assert.Equal(GameLogic.STATE_CONTROLLER_CALIBRATION, game.logic.state);
		game.Feed("joystick 2 button 0", "joystick 2 button 0");
		// Two presses on pad 2 fill only slot 0, with pad index 1; slot 1 holds 16 until a
		// different pad is pressed.
		Assert.Equal(new uint[] { 1, 16 }, game.logic.inputmanager.controllerIndex[..2]);
		game.Feed("joystick 1 button 0");
		// Pad 1 then takes slot 1 as index 0, the 16 moves on to slot 2, and with both pads given,
		// calibration ends.
		Assert.Equal(new uint[] { 1, 0, 16 }, game.logic.inputmanager.controllerIndex[..3]);
		Assert.Equal(GameLogic.STATE_AWAIT_PLAYERS, game.logic.state);
		game.Feed("joystick 1 button 0");
		Assert.Same(game.Ghost(1), game.At(1, 1).ghost);

		// Without "a" or a pads line, calibration gives way to AWAIT_PLAYERS after one more line.
		game = new Game("c", "1");
		Assert.Equal(GameLogic.STATE_AWAIT_PLAYERS, game.logic.state);
	}

	[Fact]
	public void CameraTurnsTowardThePiecesDuringPlay()
	{
		Game game = Game.Started();
		game.Feed("120");
		Vector3 turn = game.scene.camera.transform.eulerAngles;
		Assert.InRange(turn.x, 40, 60);
		// eulerAngles runs from 0 to 360, so a yaw just left of straight ahead reads close to 360,
		// which is why two ranges are allowed.
		Assert.True(turn.y < 10 || turn.y > 350);
	}

	[Fact]
	public void DebugTextShowsPlayer0sStickAndButton()
	{
		Game game = new Game("a", "z,Horizontal=1,Vertical=-1");
		// The stick's Vertical of -1 shows as Y: 1, the same flip that InputTests finds in
		// InputDelegate.
		Assert.Equal(" Pad 0 X:1 Y: 1 B1: True", game.logic.debugText.text);
	}
}
