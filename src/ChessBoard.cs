/*
 * Holds two board width settings, 6.8 and 6.74, which are set in the constructor; its other
 * methods have empty bodies.
 */
using UnityEngine;

[System.Serializable]
public class ChessBoard : MonoBehaviour
{
	private float squareWidth;
	private float highlightWidth;
	public ChessBoard()
	{
		squareWidth = 6.8f;
		highlightWidth = 6.74f;
	}
	public virtual void Start()
	{
	}
	public virtual void Update()
	{
	}
	public virtual void SetupBoard( int numPlayers )
	{
	}
	public virtual void Main()
	{
	}
}
