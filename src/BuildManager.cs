/*
 * Keeps the selected build type on a persistent singleton, which any scene can read as an enum or
 * as its integer value.
 */
using UnityEngine;

public class BuildManager : MonoBehaviour
{
	public static BuildManager Instance;

	public TypeBuild typeBuild;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		// Instance is cleared only while it still points here.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public TypeBuild GetTypeBuild()
	{
		return typeBuild;
	}

	public int GetIntBuild()
	{
		return (int)typeBuild;
	}
}
