/*
 * Holds a level's time, jump and star values as plain integers.
 */
using UnityEngine;

class LevelData
{
	public int time;
	public int jump;
	public int star;
}
