/*
 * Holds static share links and two pools of message phrases, and builds share text from them.
 * strMsg picks one random phrase from each pool, joins them with " - ", fills in the score and
 * level placeholders, and can strip the hashtag suffix. _Menu reads FBLink and TwitterLink and
 * calls initFB and initTwitter during its Start.
 */
using System;

using UnityEngine;

internal class _SocialNet : MonoBehaviour 
{	
	public static string AppleID = "YOUR_APPLE_APP_ID";
	
	// Links 
	public static string FBLink = "http://bit.ly/fb_flubbyworld";
	public static string TwitterLink = "https://twitter.com/FlubbyWorld";
	public static string iTunesLink = "https://itunes.apple.com/en/app/flubby-world/idYOUR_APPLE_APP_ID?mt=8";
	public static string GooglePlayLink = "https://itunes.apple.com/en/app/angry-birds/id343200656?mt=8";
	public static string AmazonLink = "https://itunes.apple.com/en/app/angry-birds/id343200656?mt=8";
	public static string SamsungLink = "https://itunes.apple.com/en/app/angry-birds/id343200656?mt=8";
	public static string NookLink = "https://itunes.apple.com/en/app/angry-birds/id343200656?mt=8";
	
	public static string screenshotFilename = "someScreenshot.png";
	/// <summary>
	/// Templates with {S} for the score and {L} for the level; each ends with the hashtag suffix
	/// that strMsg can remove.
	/// </summary>
	public static string[] Message1 = new string[] 
	{
		"Yeah ! Scored {S} points on Level {L} of #FlubbyWorld", 
		"Awesome ! Scored {S} points on Level {L} of #FlubbyWorld",
		"Amazing ! Scored {S} points on Level {L} of #FlubbyWorld",
		"Yippee ! Scored {S} points on Level {L} of #FlubbyWorld",
		"Flubtastic ! Scored {S} points on Level {L} of #FlubbyWorld",
		"Uh-Oh ! Scored {S} points on Level {L} of #FlubbyWorld"
	};
	
	/// <summary>
	/// Tail phrases appended after " - "; they have no placeholders.
	/// </summary>
	public static string[] Message2 = new string[] 
	{
		"'Beat that!'",
		"'Just Beat It!'",
		"'Whos Your Flubby ?'",
		"'The Flub is mine!'",
		"'Ah he he!'",
		"'Shamone!'",
		"'Shamone Muda Fluba!'",
		"'Fluba Chin!'",
		"Flubby are you OK, are you OK Flubby",
		"'Smooth Fluba!'",
		"How do you like them Apples?",
		"Hasta la vista, Flubby",
		"'I'll be back!'",
		"You can't handle the Flub!",
		"With great Flubber comes great responsibility",
		"Get busy livin', or get busy Flubin'",
		"I'm the King of the Flubby World.",
		"Show me the Flubby",
		"I'm so Flubby, you don't even know it",
		"That was so Flubby",
		"Flubby baby ! Flubby !",
		
		"May the Flub be with you !",
		"Use the Flub, Luke."
	}; 
		
	private static string userId;
	
	public static void GetScreenShot()
	{
	}
	
	public static void initFB()
	{		
	}

	public static bool bFBSheet()
	{				
		bool bShowSheet = false;
		return bShowSheet;
	}
	
	public static void FBPost(string score, int level)
	{
	}

	public static void initTwitter()
	{		
	}

	public static bool bTwitterSheet()
	{				
		bool bShowSheet = false;
		return bShowSheet;
	}	
	
	public static void TwitterPost(string score, int level)
	{
	}
	
	/// <summary>
	/// The two-argument form keeps the hashtag.
	/// </summary>
	public static string strMsg(string score, int level)
	{
		return strMsg(score, level, true);
	}
	
	public static string strMsg(string score, int level, bool bHash)
	{
		// Each pool is indexed by Utils.rnd of its own length, so the two picks are independent.
		string strMsg = Message1[Utils.rnd(Message1.Length)] + " - " +  Message2[Utils.rnd(Message2.Length)];

		// For example, score "1200" and level 5 turn the first template into "Yeah ! Scored 1200
		// points on Level 5" followed by the suffix.
		strMsg = strMsg.Replace("{S}", string.Empty + score);
		strMsg = strMsg.Replace("{L}", string.Empty + level); 
		
		// With bHash false the exact suffix " of #..." is removed, leaving "...on Level 5 - " plus
		// the tail phrase.
		if (bHash == false)
			strMsg = strMsg.Replace(" of #FlubbyWorld", string.Empty); 
		
		return strMsg;
	}
}
