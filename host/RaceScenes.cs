// The host: the race scenes.
using UnityEngine;

public static class RaceScenes
{
	public static void Register(GameHost _host)
	{
	}
}
