/*
 * Wraps Unity's persistent data folder path in one static property.
 */
using UnityEngine;

public static class DataStore
{
	public static string persistentDataPath
	{
		get { return Application.persistentDataPath; }
	}
}
