/*
 * Static table of 50 level rows, L01 to L50, each stored as one comma-separated string. Each row
 * holds the level id and then four more fields, padded with spaces, so every field must be trimmed
 * before it is parsed. Each row also ends with a comma and trailing spaces. Splitting "L01,
 * 10,       2,       5,       1j8,  " on commas therefore gives six pieces: "L01", four values,
 * and a blank final piece that a reader has to ignore. A row's position in the array follows its
 * level number, so L01 is at index 0 and L31 at index 30.
 */
using UnityEngine;

/// <summary>
/// Rows L31 to L40 and L41 to L50 are marked by inline comments as separate themes. Within each of
/// those two groups the middle three fields repeat, except that the second field rises from 15 to
/// 95 across L36 to L40.
/// </summary>
public class _LevelData : MonoBehaviour {

    // cannonVel, width, height, forestDense
	
    public static string[] levelData = new string[] {
        "L01,       10,       2,       5,       1j8,  ",
        "L02,       20,       4,       7,       1jd,  ",
        "L03,       10,       4,       9,       1jS,  ",
        "L04,       45,       1,      13,       1jz,  ",
        "L05,       30,       3,       8,       1jU,  ",
        "L06,       40,       6,      14,       1j9,  ",
        "L07,       35,       9,      20,       1jQ,  ",
        "L08,       55,      12,      32,       1jp,  ",
        "L09,       50,      14,      33,       1ju,  ",
        "L10,       50,       5,      16,       1jr,  ",
        "L11,       50,       5,      24,       1j7,  ",
        "L12,       75,      12,      34,       1jc,  ",
        "L13,       55,      20,      46,       1jK,  ",
        "L14,       110,     16,      40,       1j2,  ",
        "L15,       80,       1,      27,       1jM,  ",
        "L16,       90,       3,      28,       1jV,  ",
        "L17,       70,      10,      23,       1jm,  ",
        "L18,       90,      10,      43,       1jo,  ",
        "L19,       140,     21,      50,       1jk,  ",
        "L20,       70,      17,      52,       1je,  ",
        "L21,       90,      13,      33,       1jC,  ",
        "L22,       17,       0,      13,       1jD,  ",
        "L23,       50,      15,      33,       1jG,  ",
        "L24,       160,      1,      25,       1j4,  ",
        "L25,       130,      0,      17,       1u3,  ",
        "L26,       95,       1,      30,       1ut,  ",
        "L27,       150,     11,      40,       1uR,  ",
        "L28,       60,      17,      82,       1uf,  ",
        "L29,       110,     44,     132,       1uN,  ",
        "L30,       90,      32,      95,       1ui,  ",
		
		// Beach theme level
		"L31,       15,      10,      20,       1ug,  ",
		"L32,       15,      10,      20,       1u8,  ",
		"L33,       15,      10,      20,       1ud,  ",
		"L34,       15,      10,      20,       1uS,  ",
		"L35,       15,      10,      20,       1uz,  ",
		"L36,       55,      10,      20,       1uU,  ",
		"L37,       65,      10,      20,       1u9,  ",
		"L38,       75,      10,      20,       1uQ,  ",
		"L39,       85,      10,      20,       1up,  ",
		"L40,       95,      10,      20,       1uu,  ",
		
		// Round theme level
		"L41,       15,      10,      20,       1ur,  ",
		"L42,       15,      10,      20,       1u7,  ",
		"L43,       15,      10,      20,       1uc,  ",
		"L44,       15,      10,      20,       1uK,  ",
		"L45,       15,      10,      20,       1u2,  ",
		"L46,       15,      10,      20,       1uM,  ",
		"L47,       15,      10,      20,       1uV,  ",
		"L48,       15,      10,      20,       1um,  ",
		"L49,       15,      10,      20,       1uo,  ",
		"L50,       15,      10,      20,       1uk,  "

    };
}
