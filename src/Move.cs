/*
 * Value type recording one chess move: source and target squares, a time, the moving and captured
 * piece codes, a move index and type, and two ghost values, all assigned field by field by the
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public struct Move
{
    public uint fromx;
    public uint fromy;
    public uint tox;
    public uint toy;
    public float time;
    public uint victim;
    public uint piece;
    public int index;
    public uint type;
    public uint ghost;
    public uint victimGhost;

    public Move(int index, uint fromx, uint fromy, uint tox, uint toy, float time, uint piece, uint victim, uint type, uint ghost, uint victimGhost)
    {
        this.index = index;
        this.fromx = fromx;
        this.tox = tox;
        this.fromy = fromy;
        this.toy = toy;
        this.time = time;
        this.victim = victim;
        this.piece = piece;
        this.type = type;
        this.ghost = ghost;
        this.victimGhost = victimGhost;
    }
}
