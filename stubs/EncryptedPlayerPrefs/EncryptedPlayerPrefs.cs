// Stand-in for the EncryptedPlayerPrefs plug-in: PlayerPrefs values stored encoded with a check, so a hand edit reads as the default.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	const string Salt = "ep-salt-7f3a";
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	static string Check(string key, string value)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(key + "\n" + value + "\n" + Salt)));
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, Convert.ToBase64String(Encoding.UTF8.GetBytes(value)) + ":" + Check(key, value));
	}

	public static string GetString(string key, string defaultValue)
	{
		string s = PlayerPrefs.GetString(key, "");
		int i = s.IndexOf(':');
		if (i < 0)
			return defaultValue;
		try
		{
			string v = Encoding.UTF8.GetString(Convert.FromBase64String(s.Substring(0, i)));
			return Check(key, v) == s.Substring(i + 1) ? v : defaultValue;
		}
		catch (FormatException)
		{
			return defaultValue;
		}
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString(Inv));
	}

	public static int GetInt(string key, int defaultValue)
	{
		int v;
		return int.TryParse(GetString(key, null), NumberStyles.Integer, Inv, out v) ? v : defaultValue;
	}

	public static void SetFloat(string key, float value)
	{
		SetString(key, value.ToString(Inv));
	}

	public static float GetFloat(string key, float defaultValue)
	{
		float v;
		return float.TryParse(GetString(key, null), NumberStyles.Float, Inv, out v) ? v : defaultValue;
	}
}
