/*
 * Cuts one long recording into short spoken phrases and voices chess events through them in queue
 * order. Start slices sourceClip into the clips array using the start times in PlayList, while the
 * event methods (OnYourMarks, GetSet, Chess, MovePiece, TakePiece) only append phrase names to
 * clipBuffer. Update runs each frame: it plays the front name whenever the voice is idle, switches
 * to shorter F or FF takes when the queue backs up, and raises pitch for a long backlog.
 * findClipIndex turns a name back into a position in clips. Start creates a fresh clipBuffer, so
 * names queued before Start runs are discarded.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Commentary : MonoBehaviour
{
	/// <summary>
	/// Single output for every phrase; Start sets its stereo pan, and Update swaps in each clip and
	/// eases its pitch.
	/// </summary>
	public AudioSource voice;
	/// <summary>
	/// Holds one cut clip per PlayList entry except the final End marker, in PlayList order, so a
	/// findClipIndex result indexes it directly.
	/// </summary>
	private AudioClip[] clips;
	/// <summary>
	/// Recording that holds all phrases back to back; each PlayList time is an offset in seconds
	/// into it.
	/// </summary>
	public AudioClip sourceClip;
	/// <summary>
	/// A value of 0 pans the voice right to 0.66; any other value pans it left to -0.66.
	/// </summary>
	public int team;
	/// <summary>
	/// Name actually played last, including any F or FF suffix; Update reads it so that a square
	/// phrase keeps the speed chosen for the piece phrase before it.
	/// </summary>
	public string lastClipPlayed;
	/// <summary>
	/// First-in, first-out queue of bare phrase names; the event methods append at the end, and
	/// Update removes from the front after starting playback.
	/// </summary>
	public UnityScript.Lang.Array clipBuffer;
	/// <summary>
	/// Pitch that Update eases the voice toward, recomputed from the backlog every frame.
	/// </summary>
	private float targetPitch;
	/// <summary>
	/// Flat table of triples: a running number, a start time in seconds and a phrase name, so entry
	/// i sits in slots 3i, 3i+1 and 3i+2. Each phrase lasts until the next entry's start time,
	/// which is why the closing End triple only marks where the last phrase stops. Names ending in
	/// F and FF are shorter recordings under the same base name: ToA1 runs 51.133 - 50.379 = 0.754
	/// s, ToA1F runs 0.565 s and ToA1FF runs 0.340 s.
	/// </summary>
	[System.NonSerialized]
	public static UnityScript.Lang.Array PlayList = new UnityScript.Lang.Array(new object[]{
		1,
		0f,
		"OnYourMarks",
		2,
		0.905f,
		"GetSet",
		3,
		1.632f,
		"Chess",
		4,
		2.423f,
		"PawnTakesPawn",
		5,
		3.559f,
		"PawnTakesKnight",
		6,
		4.631f,
		"PawnTakesBishop",
		7,
		5.779f,
		"PawnTakesRook",
		8,
		6.805f,
		"PawnTakesQueen",
		9,
		7.896f,
		"PawnTakesKing",
		10,
		9.642f,
		"KnightTakesPawn",
		11,
		10.765f,
		"KnightTakesKnight",
		12,
		11.827f,
		"KnightTakesBishop",
		13,
		12.943f,
		"KnightTakesRook",
		14,
		13.937f,
		"KnightTakesQueen",
		15,
		15.094f,
		"KnightTakesKing",
		16,
		16.92f,
		"BishopTakesPawn",
		17,
		18.14f,
		"BishopTakesKnight",
		18,
		19.18f,
		"BishopTakesBishop",
		19,
		20.329f,
		"BishopTakesRook",
		20,
		21.327f,
		"BishopTakesQueen",
		21,
		22.501f,
		"BishopTakesKing",
		22,
		24.572f,
		"RookTakesPawn",
		23,
		25.811f,
		"RookTakesKnight",
		24,
		26.821f,
		"RookTakesBishop",
		25,
		27.942f,
		"RookTakesRook",
		26,
		29.007f,
		"RookTakesQueen",
		27,
		30.220f,
		"RookTakesKing",
		28,
		32.170f,
		"QueenTakesPawn",
		29,
		33.424f,
		"QueenTakesKnight",
		30,
		34.573f,
		"QueenTakesBishop",
		31,
		35.754f,
		"QueenTakesRook",
		32,
		36.865f,
		"QueenTakesQueen",
		33,
		38.083f,
		"QueenTakesKing",
		34,
		39.957f,
		"KingTakesPawn",
		35,
		41.096f,
		"KingTakesKnight",
		36,
		42.174f,
		"KingTakesBishop",
		37,
		43.285f,
		"KingTakesRook",
		38,
		44.267f,
		"KingTakesQueen",
		39,
		45.431f,
		"KingTakesKing",
		40,
		47.347f,
		"Pawn",
		41,
		47.759f,
		"Knight",
		42,
		48.232f,
		"Bishop",
		43,
		48.714f,
		"Rook",
		44,
		49.239f,
		"Queen",
		45,
		49.891f,
		"King",
		46,
		50.379f,
		"ToA1",
		47,
		51.133f,
		"ToA2",
		48,
		51.917f,
		"ToA3",
		49,
		52.734f,
		"ToA4",
		50,
		53.469f,
		"ToA5",
		51,
		54.377f,
		"ToA6",
		52,
		55.319f,
		"ToA7",
		53,
		56.123f,
		"ToA8",
		54,
		57f,
		"ToB1",
		55,
		57.78f,
		"ToB2",
		56,
		58.499f,
		"ToB3",
		57,
		59.235f,
		"ToB4",
		58,
		59.998f,
		"ToB5",
		59,
		60.904f,
		"ToB6",
		60,
		61.762f,
		"ToB7",
		61,
		62.562f,
		"ToB8",
		62,
		63.29f,
		"ToC1",
		63,
		64.092f,
		"ToC2",
		64,
		64.879f,
		"ToC3",
		65,
		65.696f,
		"ToC4",
		66,
		66.533f,
		"ToC5",
		67,
		67.387f,
		"ToC6",
		68,
		68.382f,
		"ToC7",
		69,
		69.248f,
		"ToC8",
		70,
		70.033f,
		"ToD1",
		71,
		70.869f,
		"ToD2",
		72,
		71.784f,
		"ToD3",
		73,
		72.69f,
		"ToD4",
		74,
		73.574f,
		"ToD5",
		75,
		74.555f,
		"ToD6",
		76,
		75.479f,
		"ToD7",
		77,
		76.296f,
		"ToD8",
		78,
		77.058f,
		"ToE1",
		79,
		77.845f,
		"ToE2",
		80,
		78.663f,
		"ToE3",
		81,
		79.462f,
		"ToE4",
		82,
		80.285f,
		"ToE5",
		83,
		81.234f,
		"ToE6",
		84,
		82.162f,
		"ToE7",
		85,
		82.936f,
		"ToE8",
		86,
		83.669f,
		"ToF1",
		87,
		84.425f,
		"ToF2",
		88,
		85.307f,
		"ToF3",
		89,
		86.276f,
		"ToF4",
		90,
		87.131f,
		"ToF5",
		91,
		88.109f,
		"ToF6",
		92,
		89.049f,
		"ToF7",
		93,
		89.877f,
		"ToF8",
		94,
		90.637f,
		"ToG1",
		95,
		91.461f,
		"ToG2",
		96,
		92.28f,
		"ToG3",
		97,
		93.141f,
		"ToG4",
		98,
		93.983f,
		"ToG5",
		99,
		94.837f,
		"ToG6",
		100,
		95.758f,
		"ToG7",
		101,
		96.607f,
		"ToG8",
		102,
		97.369f,
		"ToH1",
		103,
		98.169f,
		"ToH2",
		104,
		99.059f,
		"ToH3",
		105,
		99.942f,
		"ToH4",
		106,
		100.866f,
		"ToH5",
		107,
		101.776f,
		"ToH6",
		108,
		102.721f,
		"ToH7",
		109,
		103.626f,
		"ToH8",
		110,
		104.374f,
		"PawnTakesPawnF",
		111,
		105.024f,
		"PawnTakesKnightF",
		112,
		105.599f,
		"PawnTakesBishopF",
		113,
		106.138f,
		"PawnTakesRookF",
		114,
		106.585f,
		"PawnTakesQueenF",
		115,
		107.291f,
		"KnightTakesPawnF",
		116,
		107.890f,
		"KnightTakesKnightF",
		117,
		108.418f,
		"KnightTakesBishopF",
		118,
		108.975f,
		"KnightTakesRookF",
		119,
		109.480f,
		"KnightTakesQueenF",
		120,
		110.084f,
		"BishopTakesPawnF",
		121,
		110.823f,
		"BishopTakesKnightF",
		122,
		111.431f,
		"BishopTakesBishopF",
		123,
		112.053f,
		"BishopTakesRookF",
		124,
		112.680f,
		"BishopTakesQueenF",
		125,
		113.430f,
		"RookTakesPawnF",
		126,
		114.112f,
		"RookTakesKnightF",
		127,
		114.689f,
		"RookTakesBishopF",
		128,
		115.270f,
		"RookTakesRookF",
		129,
		115.828f,
		"RookTakesQueenF",
		130,
		116.580f,
		"QueenTakesPawnF",
		131,
		117.253f,
		"QueenTakesKnightF",
		132,
		117.810f,
		"QueenTakesBishopF",
		133,
		118.373f,
		"QueenTakesRookF",
		134,
		118.957f,
		"QueenTakesQueenF",
		135,
		119.696f,
		"KingTakesPawnF",
		136,
		120.352f,
		"KingTakesKnightF",
		137,
		120.925f,
		"KingTakesBishopF",
		138,
		121.520f,
		"KingTakesRookF",
		139,
		122.111f,
		"KingTakesQueenF",
		140,
		122.857f,
		"PawnF",
		141,
		123.103f,
		"KnightF",
		142,
		123.394f,
		"BishopF",
		143,
		123.721f,
		"RookF",
		144,
		123.955f,
		"QueenF",
		145,
		124.250f,
		"KingF",
		146,
		124.593f,
		"ToA1F",
		147,
		125.158f,
		"ToA2F",
		148,
		125.678f,
		"ToA3F",
		149,
		126.177f,
		"ToA4F",
		150,
		126.713f,
		"ToA5F",
		151,
		127.278f,
		"ToA6F",
		152,
		127.778f,
		"ToA7F",
		153,
		128.336f,
		"ToA8F",
		154,
		128.867f,
		"ToB1F",
		155,
		129.340f,
		"ToB2F",
		156,
		129.785f,
		"ToB3F",
		157,
		130.241f,
		"ToB4F",
		158,
		130.678f,
		"ToB5F",
		159,
		131.235f,
		"ToB6F",
		160,
		131.762f,
		"ToB7F",
		161,
		132.305f,
		"ToB8F",
		162,
		132.737f,
		"ToC1F",
		163,
		133.280f,
		"ToC2F",
		164,
		133.805f,
		"ToC3F",
		165,
		134.315f,
		"ToC4F",
		166,
		134.832f,
		"ToC5F",
		167,
		135.412f,
		"ToC6F",
		168,
		135.944f,
		"ToC7F",
		169,
		136.522f,
		"ToC8F",
		170,
		137.058f,
		"ToD1F",
		171,
		137.631f,
		"ToD2F",
		172,
		138.178f,
		"ToD3F",
		173,
		138.712f,
		"ToD4F",
		174,
		139.257f,
		"ToD5F",
		175,
		139.792f,
		"ToD6F",
		176,
		140.302f,
		"ToD7F",
		177,
		140.839f,
		"ToD8F",
		178,
		141.289f,
		"ToE1F",
		179,
		141.875f,
		"ToE2F",
		180,
		142.455f,
		"ToE3F",
		181,
		143.011f,
		"ToE4F",
		182,
		143.569f,
		"ToE5F",
		183,
		144.204f,
		"ToE6F",
		184,
		144.807f,
		"ToE7F",
		185,
		145.336f,
		"ToE8F",
		186,
		145.863f,
		"ToF1F",
		187,
		146.308f,
		"ToF2F",
		188,
		146.823f,
		"ToF3F",
		189,
		147.328f,
		"ToF4F",
		190,
		147.842f,
		"ToF5F",
		191,
		148.406f,
		"ToF6F",
		192,
		148.878f,
		"ToF7F",
		193,
		149.402f,
		"ToF8F",
		194,
		149.852f,
		"ToG1F",
		195,
		150.386f,
		"ToG2F",
		196,
		150.931f,
		"ToG3F",
		197,
		151.480f,
		"ToG4F",
		198,
		152.025f,
		"ToG5F",
		199,
		152.583f,
		"ToG6F",
		200,
		153.139f,
		"ToG7F",
		201,
		153.728f,
		"ToG8F",
		202,
		154.264f,
		"ToH1F",
		203,
		154.843f,
		"ToH2F",
		204,
		155.380f,
		"ToH3F",
		205,
		155.963f,
		"ToH4F",
		206,
		156.565f,
		"ToH5F",
		207,
		157.154f,
		"ToH6F",
		208,
		157.727f,
		"ToH7F",
		209,
		158.301f,
		"ToH8F",
		210,
		158.806f,
		"PawnTakesPawnFF",
		211,
		159.196f,
		"PawnTakesKnightFF",
		212,
		159.542f,
		"PawnTakesBishopFF",
		213,
		159.865f,
		"PawnTakesRookFF",
		214,
		160.134f,
		"PawnTakesQueenFF",
		215,
		160.556f,
		"KnightTakesPawnFF",
		216,
		160.916f,
		"KnightTakesKnightFF",
		217,
		161.234f,
		"KnightTakesBishopFF",
		218,
		161.569f,
		"KnightTakesRookFF",
		219,
		161.872f,
		"KnightTakesQueenFF",
		220,
		162.235f,
		"BishopTakesPawnFF",
		221,
		162.679f,
		"BishopTakesKnightFF",
		222,
		163.044f,
		"BishopTakesBishopFF",
		223,
		163.417f,
		"BishopTakesRookFF",
		224,
		163.793f,
		"BishopTakesQueenFF",
		225,
		164.244f,
		"RookTakesPawnFF",
		226,
		164.652f,
		"RookTakesKnightFF",
		227,
		165.000f,
		"RookTakesBishopFF",
		228,
		165.349f,
		"RookTakesRookFF",
		229,
		165.684f,
		"RookTakesQueenFF",
		230,
		166.135f,
		"QueenTakesPawnFF",
		231,
		166.539f,
		"QueenTakesKnightFF",
		232,
		166.873f,
		"QueenTakesBishopFF",
		233,
		167.212f,
		"QueenTakesRookFF",
		234,
		167.562f,
		"QueenTakesQueenFF",
		235,
		168.006f,
		"KingTakesPawnFF",
		236,
		168.400f,
		"KingTakesKnightFF",
		237,
		168.744f,
		"KingTakesBishopFF",
		238,
		169.101f,
		"KingTakesRookFF",
		239,
		169.456f,
		"KingTakesQueenFF",
		240,
		169.904f,
		"PawnFF",
		241,
		170.052f,
		"KnightFF",
		242,
		170.227f,
		"BishopFF",
		243,
		170.423f,
		"RookFF",
		244,
		170.563f,
		"QueenFF",
		245,
		170.740f,
		"KingFF",
		246,
		170.946f,
		"ToA1FF",
		247,
		171.286f,
		"ToA2FF",
		248,
		171.598f,
		"ToA3FF",
		249,
		171.898f,
		"ToA4FF",
		250,
		172.220f,
		"ToA5FF",
		251,
		172.559f,
		"ToA6FF",
		252,
		172.859f,
		"ToA7FF",
		253,
		173.194f,
		"ToA8FF",
		254,
		173.513f,
		"ToB1FF",
		255,
		173.797f,
		"ToB2FF",
		256,
		174.064f,
		"ToB3FF",
		257,
		174.338f,
		"ToB4FF",
		258,
		174.600f,
		"ToB5FF",
		259,
		174.935f,
		"ToB6FF",
		260,
		175.251f,
		"ToB7FF",
		261,
		175.577f,
		"ToB8FF",
		262,
		175.836f,
		"ToC1FF",
		263,
		176.162f,
		"ToC2FF",
		264,
		176.477f,
		"ToC3FF",
		265,
		176.784f,
		"ToC4FF",
		266,
		177.094f,
		"ToC5FF",
		267,
		177.443f,
		"ToC6FF",
		268,
		177.762f,
		"ToC7FF",
		269,
		178.109f,
		"ToC8FF",
		270,
		178.431f,
		"ToD1FF",
		271,
		178.775f,
		"ToD2FF",
		272,
		179.104f,
		"ToD3FF",
		273,
		179.424f,
		"ToD4FF",
		274,
		179.751f,
		"ToD5FF",
		275,
		180.073f,
		"ToD6FF",
		276,
		180.379f,
		"ToD7FF",
		277,
		180.701f,
		"ToD8FF",
		278,
		180.971f,
		"ToE1FF",
		279,
		181.323f,
		"ToE2FF",
		280,
		181.671f,
		"ToE3FF",
		281,
		182.005f,
		"ToE4FF",
		282,
		182.342f,
		"ToE5FF",
		283,
		182.721f,
		"ToE6FF",
		284,
		183.084f,
		"ToE7FF",
		285,
		183.401f,
		"ToE8FF",
		286,
		183.718f,
		"ToF1FF",
		287,
		183.985f,
		"ToF2FF",
		288,
		184.294f,
		"ToF3FF",
		289,
		184.597f,
		"ToF4FF",
		290,
		184.906f,
		"ToF5FF",
		291,
		185.245f,
		"ToF6FF",
		292,
		185.528f,
		"ToF7FF",
		293,
		185.842f,
		"ToF8FF",
		294,
		186.113f,
		"ToG1FF",
		295,
		186.434f,
		"ToG2FF",
		296,
		186.761f,
		"ToG3FF",
		297,
		187.090f,
		"ToG4FF",
		298,
		187.418f,
		"ToG5FF",
		299,
		187.753f,
		"ToG6FF",
		300,
		188.087f,
		"ToG7FF",
		301,
		188.440f,
		"ToG8FF",
		302,
		188.762f,
		"ToH1FF",
		303,
		189.109f,
		"ToH2FF",
		304,
		189.432f,
		"ToH3FF",
		305,
		189.782f,
		"ToH4FF",
		306,
		190.144f,
		"ToH5FF",
		307,
		190.497f,
		"ToH6FF",
		308,
		190.841f,
		"ToH7FF",
		309,
		191.186f,
		"ToH8FF",
		310,
		191.489f,
		"End"
	});
	public virtual void Start()
	{
		if( team == 0 )
		{
			voice.pan = 0.66f;
		}
		else
		{
			voice.pan = -0.66f;
		}
		// 309 is one less than the 310 triples in PlayList, so the lookup of entry i + 1 below
		// never passes the End marker.
		clips = new AudioClip[ 309 ];
		clipBuffer = new UnityScript.Lang.Array();
		// Without a sourceClip nothing is cut, and every slot in clips stays null.
		if( sourceClip != null )
		{
			int clipSamples = 0;
			float clipLength = 0;
			float start = 0;
			float end = 0;
			int startSample = 0;
			// Playback state is reset only here, so it is initialised only when a source recording
			// exists.
			lastClipPlayed = string.Empty;
			targetPitch = 1;
			for( int i = 0; i < clips.Length; ++i )
			{
				// Start and end times come from the time slots of entries i and i + 1; for i = 0
				// they are 0 and 0.905, giving a clip of 0.905 s.
				start = System.Convert.ToSingle( PlayList[ i * 3 + 1 ] );
				end = System.Convert.ToSingle( PlayList[ ( i + 1 ) * 3 + 1 ] );
				clipLength = end - start;
				// Truncates to whole samples: 0.905 s at 44100 Hz is 39910.5, which gives 39910
				// samples per channel.
				clipSamples = (int)( clipLength * sourceClip.frequency );
				// Creates an empty, non-3D, non-streamed clip with the source's channel count and
				// rate, named after the phrase.
				AudioClip clip = AudioClip.Create( PlayList[ i * 3 + 2 ] as string, clipSamples, sourceClip.channels, sourceClip.frequency, false, false );
				// Samples are interleaved across channels, so the buffer needs samples times
				// channels floats.
				float[] clipData = new float[ clipSamples * sourceClip.channels ];
				// The start time becomes a sample offset at the source rate; for example, 0.905 s
				// at 44100 Hz gives 39910.
				startSample = (int)( start * sourceClip.frequency );
				sourceClip.GetData( clipData, startSample );
				clip.SetData( clipData, 0 );
				clips[ i ] = clip;
			}
		}
	}
	public virtual void Update()
	{
		// Counts the queued names each frame, with the six bare piece names on one side and
		// everything else (start phrases, captures, squares) on the other. Only the second count
		// drives speed and pitch, and it includes the head of the queue.
		int pieceClipsInBuffer = 0;
		int ambiguousStartClipsInBuffer = 0;
		int totalClipsInBuffer = 0;
		for( totalClipsInBuffer = 0; totalClipsInBuffer < clipBuffer.Count; totalClipsInBuffer++ )
		{
			if( ( clipBuffer[ totalClipsInBuffer ] as string ) == "Pawn" || ( clipBuffer[ totalClipsInBuffer ] as string ) == "Knight" || ( clipBuffer[ totalClipsInBuffer ] as string ) == "Bishop" || ( clipBuffer[ totalClipsInBuffer ] as string ) == "Rook" || ( clipBuffer[ totalClipsInBuffer ] as string ) == "Queen" || ( clipBuffer[ totalClipsInBuffer ] as string ) == "King" )
			{
				++pieceClipsInBuffer;
			}
			else
			{
				++ambiguousStartClipsInBuffer;
			}
		}
		// A new phrase starts only when the previous one has finished, so the queue drains one
		// phrase at a time.
		if( !voice.isPlaying && clipBuffer.Count > 0 )
		{
			// Appending an empty string turns the stored object into its string form.
			string nextClip = clipBuffer[ 0 ] + "";
			if( clipBuffer.Count > 0 )
			{
				// After an F piece phrase, the following square also gets F, so the piece and its
				// destination play at one speed; the FF branch does the same.
				if( lastClipPlayed == "PawnF" || lastClipPlayed == "KnightF" || lastClipPlayed == "BishopF" || lastClipPlayed == "RookF" || lastClipPlayed == "QueenF" || lastClipPlayed == "KingF" )
				{
					nextClip += "F";
				}
				else if( lastClipPlayed == "PawnFF" || lastClipPlayed == "KnightFF" || lastClipPlayed == "BishopFF" || lastClipPlayed == "RookFF" || lastClipPlayed == "QueenFF" || lastClipPlayed == "KingFF" )
				{
					nextClip += "FF";
				}
				else if( !( lastClipPlayed == "Pawn" || lastClipPlayed == "Knight" || lastClipPlayed == "Bishop" || lastClipPlayed == "Rook" || lastClipPlayed == "Queen" || lastClipPlayed == "King" ) )
				{
					if( ambiguousStartClipsInBuffer == 2 )
					{
						nextClip += "F";
					}
					else if( ambiguousStartClipsInBuffer > 2 )
					{
						nextClip += "FF";
					}
				}
				// Names missing from PlayList resolve to findClipIndex's fallback index of 3.
				voice.clip = clips[ findClipIndex( nextClip ) ];
				voice.Play();
				lastClipPlayed = nextClip;
				// The head is removed only after playback starts, so this frame's counts included
				// it.
				clipBuffer.shift();
			}
		}
		// Integer division sets the steps: 2 non-piece names give pitch 1, 3 or 4 give 2, and 5
		// give 3.
		if( ambiguousStartClipsInBuffer > 1 )
		{
			targetPitch = 1.0f + ( ambiguousStartClipsInBuffer - 1 ) / 2;
		}
		else
		{
			targetPitch = 1.0f;
		}
		// Moves 3% of the remaining gap each frame, so pitch changes glide rather than jump.
		voice.pitch = Mathf.Lerp( voice.pitch, targetPitch, 0.03f );
	}
	/// <summary>
	/// Start phrases count as non-piece names in Update, so they add to the backlog that selects
	/// faster takes.
	/// </summary>
	public virtual void OnYourMarks()
	{
		clipBuffer.Add( "OnYourMarks" );
	}
	/// <summary>
	/// Silences output without stopping playback, so Update keeps advancing through the queue.
	/// </summary>
	public virtual void Mute( bool mute )
	{
		voice.mute = mute;
	}
	public virtual void GetSet()
	{
		clipBuffer.Add( "GetSet" );
	}
	public virtual void Chess()
	{
		clipBuffer.Add( "Chess" );
	}
	public virtual void MovePiece( UnityScript.Lang.Array @params )
	{
		uint pieceType = System.Convert.ToUInt32( @params[ 0 ] );
		uint xTo = System.Convert.ToUInt32( @params[ 1 ] );
		uint yTo = System.Convert.ToUInt32( @params[ 2 ] );
		// A type matching none of the six GameLogic codes queues no piece name, but the square
		// phrase is still queued.
		if( pieceType == GameLogic.PAWN )
		{
			clipBuffer.Add( "Pawn" );
		}
		else if( pieceType == GameLogic.KNIGHT )
		{
			clipBuffer.Add( "Knight" );
		}
		else if( pieceType == GameLogic.BISHOP )
		{
			clipBuffer.Add( "Bishop" );
		}
		else if( pieceType == GameLogic.ROOK )
		{
			clipBuffer.Add( "Rook" );
		}
		else if( pieceType == GameLogic.QUEEN )
		{
			clipBuffer.Add( "Queen" );
		}
		else if( pieceType == GameLogic.KING )
		{
			clipBuffer.Add( "King" );
		}
		string toClip = "To";
		// Files 0 to 7 become letters A to H; any other value adds no letter.
		switch (xTo) {
		case 0: 
			toClip += "A";
			break;
		case 1: 
			toClip += "B";
			break;
		case 2: 
			toClip += "C";
			break;
		case 3: 
			toClip += "D";
			break;
		case 4: 
			toClip += "E";
			break;
		case 5: 
			toClip += "F";
			break;
		case 6: 
			toClip += "G";
			break;
		case 7:
			toClip += "H";
			break;
		}
		// Ranks are zero-based here but one-based in phrase names, so yTo 3 gives "ToE4" when xTo
		// is 4.
		toClip += (yTo + 1).ToString();
		clipBuffer.Add( toClip );
	}
	/// <summary>
	/// Queues one combined capture phrase chosen by attacker and victim type; if either code
	/// matches none of the six pieces, nothing is queued.
	/// </summary>
	public virtual void TakePiece( UnityScript.Lang.Array @params )
	{
		uint attacker = System.Convert.ToUInt32( @params[ 0 ] );
		uint victim = System.Convert.ToUInt32( @params[ 1 ] );
		if( attacker == GameLogic.PAWN )
		{
			if( victim == GameLogic.PAWN ) clipBuffer.Add( "PawnTakesPawn" );
			else if( victim == GameLogic.KNIGHT ) clipBuffer.Add( "PawnTakesKnight" );
			else if( victim == GameLogic.BISHOP ) clipBuffer.Add( "PawnTakesBishop" );
			else if( victim == GameLogic.ROOK ) clipBuffer.Add( "PawnTakesRook" );
			else if( victim == GameLogic.QUEEN ) clipBuffer.Add( "PawnTakesQueen" );
			else if( victim == GameLogic.KING ) clipBuffer.Add( "PawnTakesKing" );
		}
		else if( attacker == GameLogic.KNIGHT )
		{
			if( victim == GameLogic.PAWN ) clipBuffer.Add( "KnightTakesPawn" );
			else if( victim == GameLogic.KNIGHT ) clipBuffer.Add( "KnightTakesKnight" );
			else if( victim == GameLogic.BISHOP ) clipBuffer.Add( "KnightTakesBishop" );
			else if( victim == GameLogic.ROOK ) clipBuffer.Add( "KnightTakesRook" );
			else if( victim == GameLogic.QUEEN ) clipBuffer.Add( "KnightTakesQueen" );
			else if( victim == GameLogic.KING ) clipBuffer.Add( "KnightTakesKing" );
		}
		else if( attacker == GameLogic.BISHOP )
		{
			if( victim == GameLogic.PAWN ) clipBuffer.Add( "BishopTakesPawn" );
			else if( victim == GameLogic.KNIGHT ) clipBuffer.Add( "BishopTakesKnight" );
			else if( victim == GameLogic.BISHOP ) clipBuffer.Add( "BishopTakesBishop" );
			else if( victim == GameLogic.ROOK ) clipBuffer.Add( "BishopTakesRook" );
			else if( victim == GameLogic.QUEEN ) clipBuffer.Add( "BishopTakesQueen" );
			else if( victim == GameLogic.KING ) clipBuffer.Add( "BishopTakesKing" );
		}
		else if( attacker == GameLogic.ROOK )
		{
			if( victim == GameLogic.PAWN ) clipBuffer.Add( "RookTakesPawn" );
			else if( victim == GameLogic.KNIGHT ) clipBuffer.Add( "RookTakesKnight" );
			else if( victim == GameLogic.BISHOP ) clipBuffer.Add( "RookTakesBishop" );
			else if( victim == GameLogic.ROOK ) clipBuffer.Add( "RookTakesRook" );
			else if( victim == GameLogic.QUEEN ) clipBuffer.Add( "RookTakesQueen" );
			else if( victim == GameLogic.KING ) clipBuffer.Add( "RookTakesKing" );
		}
		else if( attacker == GameLogic.QUEEN )
		{
			if( victim == GameLogic.PAWN ) clipBuffer.Add( "QueenTakesPawn" );
			else if( victim == GameLogic.KNIGHT ) clipBuffer.Add( "QueenTakesKnight" );
			else if( victim == GameLogic.BISHOP ) clipBuffer.Add( "QueenTakesBishop" );
			else if( victim == GameLogic.ROOK ) clipBuffer.Add( "QueenTakesRook" );
			else if( victim == GameLogic.QUEEN ) clipBuffer.Add( "QueenTakesQueen" );
			else if( victim == GameLogic.KING ) clipBuffer.Add( "QueenTakesKing" );
		}
		else if( attacker == GameLogic.KING )
		{
			if( victim == GameLogic.PAWN ) clipBuffer.Add( "KingTakesPawn" );
			else if( victim == GameLogic.KNIGHT ) clipBuffer.Add( "KingTakesKnight" );
			else if( victim == GameLogic.BISHOP ) clipBuffer.Add( "KingTakesBishop" );
			else if( victim == GameLogic.ROOK ) clipBuffer.Add( "KingTakesRook" );
			else if( victim == GameLogic.QUEEN ) clipBuffer.Add( "KingTakesQueen" );
			else if( victim == GameLogic.KING ) clipBuffer.Add( "KingTakesKing" );
		}
	}
	/// <summary>
	/// Scans every PlayList slot for the name; number and time slots are not strings, so they never
	/// match. A name in slot 3k+2 maps to index k; for example, GetSet in slot 5 gives (5 - 2) / 3
	/// = 1. The scan does not stop early and logs each hit, and with no hit the result stays 3.
	/// </summary>
	public virtual int findClipIndex( string inputString )
	{
		int clipIndex = 3;
		for( int i = 0; i < PlayList.Count; i++ )
		{
			if( ( PlayList[ i ] as string ) == inputString )
			{
				clipIndex = ( i - 2 ) / 3;
				Debug.Log( " " + clipIndex + " " + inputString );
			}
		}
		return clipIndex;
	}
	public virtual void Main()
	{
	}
}
