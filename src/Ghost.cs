using UnityEngine;

[System.Serializable]
public class Ghost {
	//Directions, clockwise from north. North is +y (toward black), east is +x
	public static uint NOMOVE = 0;
	public static uint NORTH = 1;
	public static uint NORTHEAST = 2;
	public static uint EAST = 3;
	public static uint SOUTHEAST = 4;
	public static uint SOUTH = 5;
	public static uint SOUTHWEST = 6;
	public static uint WEST = 7;
	public static uint NORTHWEST = 8;
	
	//Arrows of the selector
	public static uint ARROW_NONE = 0;
	public static uint ARROW_STRAIGHT = 1;
	public static uint ARROW_LEFT = 2;
	public static uint ARROW_RIGHT = 3;
	public static uint ARROW_TWIN = 4;
	
	// One board step in each direction, indexed by the constants above.
	private static int[] stepX = new int[] {0, 0, 1, 1, 1, 0, -1, -1, -1};
	private static int[] stepY = new int[] {0, 1, 1, 0, -1, -1, -1, 0, 1};
	// Colour names as PieceVisual.SetColor reads them, indexed by GameLogic.RED..PINK.
	private static string[] colourNames = new string[] {"red", "orange", "yellow", "green", "blue", "indigo", "purple", "pink"};
	
	//Prefab
	public GameObject prefab;
	public uint playerNum;
	//Piece inhabited
	public Piece piece;
	public uint team;
	public int score;
	public bool alive;
	public bool autoMove;
	
	//Parent
	public GameLogic parent;
	
	//Selector: a direction, a length in squares and the arrow shown. A knight goes two squares
	//that way, then one square to the side its arrow names
	public uint direction;
	public int extent;
	public uint arrow;
	
	public Ghost (uint _playerNum, uint colour, GameObject _prefab, GameLogic _parent) {
		playerNum = _playerNum;
		prefab = _prefab;
		parent = _parent;
		alive = true;
		// Negative until the ghost joins, which keeps it out of the goat search.
		score = -1;
		prefab.SendMessage("SetColor", colourNames[colour]);
	}
	
	public virtual void MoveTo(uint x, uint y) {
		prefab.SendMessage("MoveTo", new Vector2(x*GameLogic.squareWidth, y*GameLogic.squareWidth));
	}
	
	public virtual void Flash(bool on) {
		prefab.SendMessage("Flash", on);
	}
	
	public virtual void resetInput() {
		direction = NOMOVE;
		extent = 0;
		arrow = ARROW_NONE;
		prefab.SendMessage("enableArrow", ARROW_NONE);
	}
	
	/// <summary>
	/// A stick push: the same way lengthens the selection, the opposite way shortens it. A knight's
	/// push across its direction picks the side, as seen facing that direction.
	/// </summary>
	public virtual void MoveSelector(int dx, int dy) {
		uint pushed = NOMOVE;
		for (uint d=1; d<9; d++) {
			if (stepX[d] == dx && stepY[d] == dy)
				pushed = d;
		}
		if (pushed == NOMOVE)
			return;
		
		if (piece.type == GameLogic.KNIGHT) {
			// Diagonals are the even directions; a knight takes only straight pushes
			if (pushed % 2 == 0)
				return;
			if (direction != NOMOVE && pushed != direction && pushed != Turn(direction, 4)) {
				if (pushed == Turn(direction, 6))
					arrow = ARROW_LEFT;
				else
					arrow = ARROW_RIGHT;
			} else {
				direction = pushed;
				extent = 2;
				arrow = ARROW_TWIN;
			}
		} else if (direction == NOMOVE) {
			if (!MayTake(pushed))
				return;
			direction = pushed;
			extent = 1;
			arrow = ARROW_STRAIGHT;
		} else if (pushed == direction) {
			// A king goes one square; a pawn two, straight ahead only
			if (piece.type == GameLogic.KING || (piece.type == GameLogic.PAWN && (stepX[direction] != 0 || extent == 2)))
				return;
			extent++;
		} else if (pushed == Turn(direction, 4)) {
			extent--;
			if (extent == 0)
				Clear();
		} else {
			return;
		}
		Trim();
		ShowArrow();
	}
	
	// Rook: straight; bishop: diagonal; pawn: straight ahead and the forward diagonals; queen and king: all
	private bool MayTake(uint d) {
		if (piece.type == GameLogic.ROOK)
			return d % 2 == 1;
		if (piece.type == GameLogic.BISHOP)
			return d % 2 == 0;
		if (piece.type == GameLogic.PAWN)
			return stepY[d] == Forward();
		return true;
	}
	
	/// <summary>
	/// Others move meanwhile, so this runs every frame and sends the arrow again only when it
	/// changed the selection.
	/// </summary>
	public virtual void TrimSelectorExtent() {
		if (Trim())
			ShowArrow();
	}
	
	public virtual void UpdatePawnSelector() {
		if (direction == NOMOVE)
			return;
		int x;
		int y;
		Target(out x, out y);
		bool allowed;
		if (!OnBoard(x, y))
			allowed = false;
		else if (stepX[direction] != 0)
			allowed = parent.map[x, y].occupied && parent.map[x, y].occupant.team != team;
		else if (extent == 1)
			allowed = !parent.map[x, y].occupied;
		else
			allowed = piece.y == (team == GameLogic.WHITE ? 1 : 6) && !parent.map[x, y].occupied && !parent.map[x, y - Forward()].occupied;
		if (!allowed) {
			Clear();
			ShowArrow();
		}
	}
	
	public virtual void ExecuteMove() {
		if (!alive || piece == null || piece.captured || direction == NOMOVE)
			return;
		// The board may have changed since the selection was made, so it is checked again
		TrimSelectorExtent();
		if (piece.type == GameLogic.PAWN)
			UpdatePawnSelector();
		if (direction == NOMOVE || arrow == ARROW_TWIN)
			return;
		
		int tx;
		int ty;
		Target(out tx, out ty);
		uint x = (uint)tx;
		uint y = (uint)ty;
		if (parent.map[x, y].occupied) {
			Piece taken = parent.map[x, y].occupant;
			taken.prefab.SendMessage("Die");
			parent.PunchCamera();
			piece.voice.SendMessage("TakePiece", new UnityScript.Lang.Array(new object[] {piece.type, taken.type}));
			score += 10;
		} else {
			piece.voice.SendMessage("MovePiece", new UnityScript.Lang.Array(new object[] {piece.type, x, y}));
		}
		piece.MoveTo(x, y);
		resetInput();
	}
	
	/// <summary>
	/// A copy of the ghost plays its death where the piece stood, then destroys itself. A final
	/// death takes the ghost out of the game; its piece is kept for the results screen.
	/// </summary>
	public virtual void DieAnim(bool final, Vector3 lastPosition) {
		PlayCopy("DieAnim", lastPosition);
		if (final) {
			alive = false;
			prefab.SendMessage("Die");
		}
	}
	
	public virtual void MateAnim(Vector3 lastPosition) {
		PlayCopy("MateAnim", lastPosition);
	}
	
	private void PlayCopy(string animation, Vector3 lastPosition) {
		GameObject copy = (GameObject)UnityEngine.Object.Instantiate(prefab, lastPosition, prefab.transform.rotation);
		copy.transform.parent = parent.PieceContainer;
		copy.SendMessage(animation);
	}
	
	// Stops the selection at the board's edge and at the first piece on its way: on an enemy, before
	// a friend. A knight's target off the board or on a friend loses its side. Returns whether it changed.
	private bool Trim() {
		if (direction == NOMOVE || arrow == ARROW_TWIN)
			return false;
		if (piece.type == GameLogic.KNIGHT) {
			int tx;
			int ty;
			Target(out tx, out ty);
			if (OnBoard(tx, ty) && !Friend(tx, ty))
				return false;
			arrow = ARROW_TWIN;
			return true;
		}
		int reach = 0;
		while (reach < extent) {
			int x = (int)piece.x + stepX[direction]*(reach+1);
			int y = (int)piece.y + stepY[direction]*(reach+1);
			if (!OnBoard(x, y))
				break;
			if (parent.map[x, y].occupied) {
				if (!Friend(x, y))
					reach++;
				break;
			}
			reach++;
		}
		if (reach == extent)
			return false;
		extent = reach;
		if (extent == 0)
			Clear();
		return true;
	}
	
	private void ShowArrow() {
		prefab.SendMessage("enableArrow", arrow);
		prefab.SendMessage("orientArrow", direction);
		prefab.SendMessage("stretchArrow", (float)extent);
	}
	
	private void Clear() {
		direction = NOMOVE;
		extent = 0;
		arrow = ARROW_NONE;
	}
	
	// The square the selection names
	private void Target(out int x, out int y) {
		x = (int)piece.x + stepX[direction]*extent;
		y = (int)piece.y + stepY[direction]*extent;
		if (arrow == ARROW_LEFT || arrow == ARROW_RIGHT) {
			uint side = Turn(direction, arrow == ARROW_LEFT ? 6 : 2);
			x += stepX[side];
			y += stepY[side];
		}
	}
	
	// Turns a direction clockwise by eighths: 2 is a right angle to the right, 4 the opposite, 6 left
	private static uint Turn(uint d, int eighths) {
		return (uint)(((int)d - 1 + eighths) % 8 + 1);
	}
	
	// White goes toward +y, black toward -y
	private int Forward() {
		if (team == GameLogic.WHITE)
			return 1;
		return -1;
	}
	
	private bool OnBoard(int x, int y) {
		return x >= 0 && x < 8 && y >= 0 && y < 8;
	}
	
	private bool Friend(int x, int y) {
		return parent.map[x, y].occupied && parent.map[x, y].occupant.team == team;
	}
}
