using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game run from the start's own scene, fed input lines as the program is.
public class Game
{
	public Scene scene;
	public StringWriter output = new StringWriter();

	// Player 0 (white pawn b2) takes b4, b5, b6, the pawn c7 of player 8, then the king d8.
	public static string[] KingHunt = {
		"Vertical=-1", "1", "Vertical=-1", "z",
		"Vertical=-1", "z",
		"Vertical=-1", "z",
		"Horizontal=1,Vertical=-1", "z",
		"Horizontal=1,Vertical=-1", "z" };

	public Game(params string[] lines)
	{
		scene = new Scene(1, output);
		Feed(lines);
	}

	public GameLogic logic => scene.logic;

	public void Feed(params string[] lines)
	{
		foreach (string line in lines)
			scene.Feed(line);
	}

	public void Until(uint state)
	{
		for (int i = 0; i < 3000 && logic.state != state; i++)
			scene.Feed("1");
		Assert.Equal(state, logic.state);
	}

	// Autoplay off, player 0 joins white, player 8 black, and the game starts.
	public static Game Started()
	{
		Game game = new Game("a", "z", "/");
		game.Until(GameLogic.STATE_GAME_IN_PROGRESS);
		return game;
	}

	public Piece At(int x, int y) => logic.map[x, y].occupant;

	public Ghost Ghost(int player) => ((Ghost[])typeof(GameLogic).GetField("ghosts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(logic))[player];

	public string Text => logic.waitingText.GetComponent<UnityEngine.TextMesh>().text;
}
