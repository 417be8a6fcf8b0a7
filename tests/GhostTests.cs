using System.Linq;
using UnityEngine;
using Xunit;

// The ghost's selector and moves, on the board of GameLogic's own set-up.
public class GhostTests
{
	// Player 0's ghost takes the piece on (x, y), pushes its stick each way named (N, NE, E ...)
	// and presses its button.
	static Piece Play(Game game, int x, int y, string pushes)
	{
		Ghost ghost = game.Ghost(0);
		Piece piece = game.At(x, y);
		ghost.piece.hasGhost = false;
		game.logic.InhabitPiece(piece, ghost);
		foreach (string push in pushes.Split(' ')) {
			int dx = push.Contains('E') ? 1 : push.Contains('W') ? -1 : 0;
			int dy = push.Contains('N') ? 1 : push.Contains('S') ? -1 : 0;
			ghost.MoveSelector(dx, dy);
		}
		ghost.ExecuteMove();
		return piece;
	}

	static void Moves(Game game, int x, int y, string pushes, int toX, int toY)
	{
		Piece piece = Play(game, x, y, pushes);
		Assert.Equal((toX, toY), ((int)piece.x, (int)piece.y));
		Assert.Same(piece, game.At(toX, toY));
	}

	[Fact]
	public void EachPieceMovesByItsRules()
	{
		Game game = new Game("a", "z");
		Moves(game, 0, 0, "N", 0, 0);                  // rook: its own pawn is in the way
		Moves(game, 0, 1, "N N", 0, 3);                // pawn: two from its start rank
		Moves(game, 0, 3, "N N", 0, 3);                // pawn: two, but not from the start rank
		Moves(game, 1, 1, "NE", 1, 1);                 // pawn: forward diagonal onto an empty square
		Moves(game, 1, 1, "E", 1, 1);                  // pawn: sideways
		Moves(game, 0, 0, "N N N N", 0, 2);            // rook: stops before its own pawn
		Moves(game, 1, 0, "E N", 1, 0);                // knight: two east, one north is its own pawn
		Moves(game, 1, 0, "N E", 2, 2);                // knight: two north, one east
		Moves(game, 2, 0, "N NE", 2, 0);               // bishop: not straight, and its own pawn
		Moves(game, 1, 1, "N", 1, 2);
		Moves(game, 2, 0, "NW NW NW", 1, 1);           // bishop: stops before its own rook
		Moves(game, 4, 1, "N N", 4, 3);
		Moves(game, 4, 0, "N N N N", 4, 2);            // queen: stops before its own pawn
		Moves(game, 4, 2, "SW", 4, 2);                 // queen: its own pawn
		Moves(game, 3, 0, "NE NE", 4, 1);              // king: one square only
		Moves(game, 4, 1, "N", 4, 1);                  // king: its own queen

		Piece taken = game.At(0, 6);
		Moves(game, 4, 2, "NW NW NW NW NW NW", 0, 6);  // queen: onto the enemy pawn, taking it
		Assert.True(taken.captured);
		Assert.Same(game.At(0, 6).prefab.transform, taken.prefab.transform.parent);
		Assert.Equal(510, game.Ghost(0).score);
		Assert.Contains("QueenTakesPawn", game.scene.leftVoice.clipBuffer.Cast<object>());
	}

	[Fact]
	public void SelectorIsTrimmedAsOthersMove()
	{
		Game game = new Game("a", "z", "/");
		Ghost ghost = game.Ghost(0);
		PieceVisual look = ghost.prefab.GetComponent<PieceVisual>();
		ghost.MoveSelector(0, 1);
		ghost.MoveSelector(0, 1);
		Assert.Equal(2f, look.straightArrow.localScale.y);
		game.At(2, 6).MoveTo(1, 2);                    // player 8's pawn comes onto b3
		ghost.TrimSelectorExtent();
		Assert.Equal(1, ghost.extent);
		Assert.Equal(1f, look.straightArrow.localScale.y);
		ghost.UpdatePawnSelector();                     // but a pawn takes only diagonally
		Assert.Equal(Ghost.NOMOVE, ghost.direction);
		Assert.False(look.straightArrow.gameObject.activeSelf);

		ghost.piece.hasGhost = false;
		game.logic.InhabitPiece(game.At(1, 0), ghost);  // a knight's arrow is stretched, not the hidden straight one
		ghost.MoveSelector(0, 1);
		Assert.Equal(2f, look.twinArrow.localScale.y);
	}

	[Fact]
	public void GhostWithNoFreePieceLeftDiesForGood()
	{
		Game game = new Game("a", "z", "/");
		Ghost player8 = game.Ghost(8);
		Piece c7 = game.At(2, 6);
		for (int x = 0; x < 8; x++)
			for (int y = 6; y < 8; y++)
				if (game.At(x, y) != c7)
					game.logic.RemovePieceFromLineup(game.At(x, y));
		game.At(1, 1).MoveTo(1, 5);
		Play(game, 1, 5, "NE");
		Assert.False(player8.alive);
		Assert.Same(c7, player8.piece);
		Assert.Same(game.At(2, 6).prefab.transform, player8.prefab.transform.parent);
		Assert.True(player8.prefab.GetComponent<PieceVisual>().off);
	}

	[Fact]
	public void PawnReachingTheLastRankBecomesAQueenAndItsPlayerMovesOn()
	{
		Game game = new Game("a", "z");
		Piece pawn = game.At(1, 1);
		pawn.MoveTo(1, 6);
		Play(game, 1, 6, "NE");
		Assert.Same(pawn, game.At(2, 7));
		Assert.Equal(GameLogic.QUEEN, pawn.type);
		Assert.Equal("whiteQueen", pawn.prefab.GetComponent<PieceVisual2>().decal.renderer.material.name);
		Assert.False(pawn.hasGhost);
		Assert.Same(game.At(5, 1), game.Ghost(0).piece);
	}
}
