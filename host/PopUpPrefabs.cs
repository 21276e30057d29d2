// The host: PopUpPrefabs.
using UnityEngine;

public static class PopUpPrefabs
{
	public static void Register(GameHost _host)
	{
	}
}
