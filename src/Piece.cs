/*
 * Holds one chess piece's square, team, type and stacked height, and keeps its GameLogic owner's
 * map, its ghost and its visual object in step as it moves. MoveTo makes a live move in a fixed
 * order. First it settles any capture: the taken piece is stacked under this one, the taken
 * piece's ghost is passed on or finished, the move is logged and a king capture is flagged. Then
 * it updates the map squares and coordinates, and last it promotes a pawn that reaches the far
 * rank. UndoMove and RedoMove replay a logged move in either direction without touching the map.
 * Visual changes go out as SendMessage calls to the prefab, the ghost and the parent.
 */
using UnityEngine;

[System.Serializable]
public class Piece {
	//Prefab
	public GameObject prefab;
	//Ghost
	public Ghost ghost;
	public bool hasGhost;
	
	//Type
	//NONE, PAWN, KNIGHT, BISHOP, ROOK, KING, QUEEN
	public uint index;
	public uint x;
	public uint y;
	public uint team;
	public uint type;
	
	//Parent
	public GameLogic parent;
	//Voice Object
	public GameObject voice;
	public bool captured;
	/// <summary>
	/// Stack height in world units: it starts at 0.6 and grows by each captured piece's height, so
	/// a 0.6 piece taking another 0.6 piece becomes 1.2.
	/// </summary>
	public float height;
	
	[System.NonSerialized]
	public static float[] pitchArray = new float[] {0.5f, 0.563f, 0.625f, 0.666f, 0.75f, 0.833f, 0.938f, 1, 1.125f, 1.25f, 1.333f, 1.5f, 1.667f, 1.875f, 2, 2.25f, 1, 1.125f, 1.266f, 1.333f, 1.5f, 1.688f, 1.898f, 2, 0.5f, 0.563f, 0.633f, 0.666f, 0.75f, 0.844f, 0.949f, 1};
	public float pitch;
	
	public Piece () {
	}
	
	public Piece (uint _x, uint _y, uint _type, uint _team, GameObject _object, uint _index, GameLogic _parent, GameObject _voice) {
		x = _x;
		y = _y;
		prefab = _object;
		index = _index;
		height = 0.6f;
		
		team = _team;
		type = _type;
		parent = _parent;
		voice = _voice;
		hasGhost = false;
		captured = false;
		// UpdateType runs after team and prefab are set because it picks the decal by team and
		// sends it to the prefab.
		UpdateType(_type);
		// pitchArray holds 32 entries, so index must be 0 to 31 or this lookup throws.
		pitch = pitchArray[index];
		
	}
	
	/// <summary>
	/// Reverses a capture by lifting the taken piece out of this piece's stack and lowering this
	/// piece by its height, then restores the type and square; the map is left unchanged.
	/// </summary>
	public virtual void UndoMove(uint newx, uint newy, Piece capturedPiece, uint newType) {
		if (capturedPiece != null) {
			//Offset the position of the captured piece
			capturedPiece.prefab.transform.parent = null;
			Vector3 capturedPosition = capturedPiece.prefab.transform.localPosition;
			capturedPosition.y = capturedPiece.height - 0.6f;
			capturedPiece.prefab.transform.localPosition = capturedPosition;
			Vector3 position = prefab.transform.localPosition;
			position.y -= capturedPiece.height;
			prefab.transform.localPosition = position;
			height -= capturedPiece.height;
			Debug.Log("height: " + height + " capturedPiece.height: " + capturedPiece.height);
		}
		
		UpdateType(newType);
		x = newx;
		y = newy;
		prefab.SendMessage("MoveTo", new Vector2(x*GameLogic.squareWidth, y*GameLogic.squareWidth));
		
	}
	
	/// <summary>
	/// Moves first, then restacks the captured piece under this one the way MoveTo does, adding its
	/// height.
	/// </summary>
	public virtual void RedoMove(uint newx, uint newy, Piece capturedPiece, uint newType) {
		x = newx;
		y = newy;
		prefab.SendMessage("MoveTo", new Vector2(x*GameLogic.squareWidth, y*GameLogic.squareWidth));
		
		//Update piece type
		UpdateType(newType);
		
		if (capturedPiece != null) {
			//Offset the position of the captured piece
			capturedPiece.prefab.transform.parent = prefab.transform;
			capturedPiece.prefab.transform.localPosition = new Vector3(0, -prefab.transform.localPosition.y - 0.6f, 0);
			Vector3 position = prefab.transform.localPosition;
			position.y += capturedPiece.height;
			prefab.transform.localPosition = position;
			height += capturedPiece.height;
		}
		
		// A thud plays when this replayed piece is the one GameLogic recorded as
		// kingCapturerIndex.
		if (index == parent.kingCapturerIndex) {
			prefab.SendMessage("Thud");
		}
	}
	
	
	/// <summary>
	/// A type with no branch, such as NONE, is still stored but leaves the current decal in place;
	/// any team other than WHITE gets the black decal.
	/// </summary>
	public virtual void UpdateType(uint newType) {
		type = newType;
		//Update rendered decals
		//NONE, PAWN, KNIGHT, BISHOP, ROOK, KING, QUEEN
		if (newType == GameLogic.PAWN) {
			if (team == GameLogic.WHITE) {
				prefab.SendMessage("SetDecal", "whitePawn");
			} else {
				prefab.SendMessage("SetDecal", "blackPawn");
			}
		} else if (newType == GameLogic.KNIGHT) {
			if (team == GameLogic.WHITE) {
				prefab.SendMessage("SetDecal", "whiteKnight");
			} else {
				prefab.SendMessage("SetDecal", "blackKnight");
			}
		} else if (newType == GameLogic.BISHOP) {
			if (team == GameLogic.WHITE) {
				prefab.SendMessage("SetDecal", "whiteBishop");
			} else {
				prefab.SendMessage("SetDecal", "blackBishop");
			}
		} else if (newType == GameLogic.ROOK) {
			if (team == GameLogic.WHITE) {
				prefab.SendMessage("SetDecal", "whiteRook");
			} else {
				prefab.SendMessage("SetDecal", "blackRook");
			}
		} else if (newType == GameLogic.KING) {
			if (team == GameLogic.WHITE) {
				prefab.SendMessage("SetDecal", "whiteKing");
			} else {
				prefab.SendMessage("SetDecal", "blackKing");
			}
		} else if (newType == GameLogic.QUEEN) {
			if (team == GameLogic.WHITE) {
				prefab.SendMessage("SetDecal", "whiteQueen");
			} else {
				prefab.SendMessage("SetDecal", "blackQueen");
			}
		}
	}
	
	
	
	
	/// <summary>
	/// The capture branch must run before the map is updated, because it reads the target square's
	/// occupant and passes the old x,y to LogMove.
	/// </summary>
	public virtual void MoveTo(uint newx, uint newy) {
		
		bool mated = false;
		
		//Handles cleaning up a captured piece
		if (parent.map[newx, newy].occupied) {
				
				Vector3 lastPosition = parent.map[newx,newy].occupant.prefab.transform.position;
				
				//Parent the captured object to this object
				parent.map[newx,newy].occupant.prefab.transform.parent = prefab.transform;
				
				//Offset the position of the captured piece
				parent.map[newx,newy].occupant.prefab.transform.localPosition = new Vector3(0, -prefab.transform.localPosition.y - 0.6f, 0);
				
				Vector3 position = prefab.transform.localPosition;
				position.y += parent.map[newx,newy].occupant.height;
				prefab.transform.localPosition = position;
				ghost.prefab.SendMessage("ElevatePiece", prefab.transform.localPosition.y);
				height += parent.map[newx,newy].occupant.height;
				
				// Stays 64 unless the taken piece carried a ghost, in which case it holds that
				// ghost's playerNum.
				uint playerWhoCaptured = 64; 		//Keep track of the player ID who captured the piece
				
				
				//Invoke player's die or mate animations
				if (parent.map[newx,newy].occupant.hasGhost) {
					playerWhoCaptured = parent.map[newx, newy].occupant.ghost.playerNum;
					// Black taking a white piece checks white's count. While whitePiecesInhabited
					// is below inhabitOrderWhite's length, the ghost gets DieAnim(false) and goes
					// to InhabitNextPiece. Otherwise it is parented under this stack at -height
					// and gets DieAnim(true).
					if (this.team == GameLogic.BLACK) {
						if (parent.whitePiecesInhabited < parent.inhabitOrderWhite.length) {
							parent.map[newx,newy].occupant.ghost.DieAnim(false, lastPosition);
							parent.InhabitNextPiece(parent.map[newx,newy].occupant.ghost, 0.5f);
						} else {
							//If no more pieces left to inhabit...
							parent.map[newx,newy].occupant.ghost.prefab.transform.parent = prefab.transform;
							parent.map[newx,newy].occupant.ghost.prefab.transform.localPosition = new Vector3(0, -height, 0);
							parent.map[newx,newy].occupant.ghost.DieAnim(true, lastPosition);
						}	
					} else if (this.team == GameLogic.WHITE) {
						if (parent.blackPiecesInhabited < parent.inhabitOrderBlack.length) {
							parent.map[newx,newy].occupant.ghost.DieAnim(false, lastPosition);
							parent.InhabitNextPiece (parent.map[newx,newy].occupant.ghost, 0.5f);
						} else {
							//If no more pieces left to inhabit...
							parent.map[newx,newy].occupant.ghost.prefab.transform.parent = prefab.transform;
							parent.map[newx,newy].occupant.ghost.prefab.transform.localPosition = new Vector3(0, -height, 0);
							parent.map[newx,newy].occupant.ghost.DieAnim (true, lastPosition);
						}
					}
					
				} else {
					Debug.Log ("BOOM");
					//White captured the black king, game over
					if (this.team == GameLogic.WHITE && parent.map[newx,newy].occupant.index == 27) {
						ghost.MateAnim(lastPosition);
					//Black captured the white king, game over
					} else if (this.team == GameLogic.BLACK && parent.map[newx,newy].occupant.index == 3) {
						ghost.MateAnim(lastPosition);
					}
				}
				
				
				parent.map[newx,newy].occupant.captured = true;
				
				//Remove captured piece from linked list
				parent.RemovePieceFromLineup(parent.map[newx,newy].occupant);
				
				//Remove a captured piece's ghost from assignment queue if exists
				if (parent.map[newx,newy].occupant.hasGhost) {
					parent.map[newx,newy].occupant.hasGhost = false;
				}
				
				parent.LogMove(x, y, newx, newy, Time.time, index, parent.map[newx,newy].occupant.index, type, ghost.playerNum, playerWhoCaptured);
				
				// mated blocks the pawn promotion below when this move took a king.
				if (parent.map[newx,newy].occupant.type == GameLogic.KING) {
					parent.SendMessage("Checkmate", index);
					mated = true;
				}
		} else {
			// With no capture, 64 is logged in both the captured-index and capturer slots.
			parent.LogMove(x, y, newx, newy, Time.time, index, 64, type, ghost.playerNum, 64);
		}
		
		
		
		//MOVE THE PIECE
		//Clear this square
		parent.map[x,y].occupied = false;
		parent.map[x,y].occupant = null;
		//Occupy new square
		parent.map[newx,newy].occupied = true;
		parent.map[newx,newy].occupant = this;
		
		//Update local position of piece
		x = newx;
		y = newy;
		
		//Update local position of ghost
		if (ghost != null) {
			ghost.MoveTo(x,y);
		}
		
		
		
		// Board coordinates scale by squareWidth, so square (3,5) is sent as (3*squareWidth,
		// 5*squareWidth).
		prefab.SendMessage("MoveTo", new Vector2(x*GameLogic.squareWidth, y*GameLogic.squareWidth));
		
		//Handle piece promotions
		if (type == GameLogic.PAWN && !mated) {
			if (team == GameLogic.BLACK && newy == 0) {
				prefab.SendMessage("SetDecal", "blackQueen");
				ghost.prefab.SendMessage("Promote");
				type = GameLogic.QUEEN;
				parent.SendMessage("Promote", index);
			} else if (team == GameLogic.WHITE && newy == 7) {
				prefab.SendMessage("SetDecal", "whiteQueen");
				ghost.prefab.SendMessage("Promote");
				type = GameLogic.QUEEN;
				parent.SendMessage("Promote", index);
			}
		} 
	}
}
