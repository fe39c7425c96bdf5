/*
 * Keeps strings, ints and bools under string keys in Unity's PlayerPrefs. Each public getter and
 * setter forwards to a private UnityKVS_ method that makes the matching PlayerPrefs call, and
 * bools are stored as ints.
 */
using UnityEngine;

namespace SBiCloudKVSPlugin {
public class iCloudKVS {
	
	private static string UnityKVS_GetString(string keyName)
	{
		return PlayerPrefs.GetString(keyName);
	}
	
	private static int UnityKVS_GetInt(string keyName)
	{
		return PlayerPrefs.GetInt(keyName);
	}

	private static void UnityKVS_SetString(string keyName, string value)
	{
		PlayerPrefs.SetString(keyName, value);
	}
	
	private static void UnityKVS_SetInt(string keyName, int value)
	{
		PlayerPrefs.SetInt(keyName, value);
	}
	
	private static void UnityKVS_ClearAll()
	{
		PlayerPrefs.DeleteAll();
	}
	
	public static string GetString(string keyName)
	{
		return UnityKVS_GetString(keyName);
	}
	
	public static int GetInt(string keyName)
	{
		return UnityKVS_GetInt(keyName);
	}
	
	public static bool GetBool(string keyName)
	{
		// Any positive stored int reads as true; 0, a negative value, or a missing key (which
		// GetInt returns as 0) reads as false.
		return UnityKVS_GetInt(keyName) > 0 ? true : false;
	}
	
	
	public static void SetString(string keyName, string value)
	{
		UnityKVS_SetString(keyName, value);	
	}
	
	public static void SetInt(string keyName, int value)
	{
		UnityKVS_SetInt(keyName, value);	
	}
	
	public static void SetBool(string keyName, bool value)
	{		
		UnityKVS_SetInt(keyName, value ? 1 : 0);
	}
	
	/// <summary>
	/// Deletes every PlayerPrefs key, including keys that other code set.
	/// </summary>
	public static void RemoveAll()
	{
		UnityKVS_ClearAll();
	}
	
}
}
