// Stand-in for the CryptoPlayerPrefs saved-data library: int, long, float and int-array values
// stored through UnityEngine.PlayerPrefs, so ClearPlayerPrefs wipes them too. No encryption.
using System;
using System.Globalization;
using UnityEngine;

public static class CryptoPlayerPrefs {
	public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static float GetFloat(string key, float defaultValue = 0f) { return PlayerPrefs.GetFloat(key, defaultValue); }
	public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }

	public static long GetLong(string key, long defaultValue = 0) {
		return long.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : defaultValue;
	}

	public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
}

public static class CryptoPlayerPrefsX {
	/// <summary>The stored array, else a new one of defaultSize filled with defaultValue.</summary>
	public static int[] GetIntArray(string key, int defaultValue, int defaultSize) {
		string stored = PlayerPrefs.GetString(key, null);
		if (stored == null) {
			int[] fresh = new int[defaultSize];
			Array.Fill(fresh, defaultValue);
			return fresh;
		}
		return stored.Length == 0 ? new int[0] : Array.ConvertAll(stored.Split(','), s => int.Parse(s, CultureInfo.InvariantCulture));
	}

	public static void SetIntArray(string key, int[] value) { PlayerPrefs.SetString(key, string.Join(",", value)); }
}

// MenuController names this namespace; a namespace needs a type to exist.
namespace ZKWCryptoPlayerPrefs { internal static class NamespaceMarker { } }
