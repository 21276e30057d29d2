// Stand-in for ex2D (2D sprite plug-in): an atlas, kept as the list of its sprite names.
using System.Collections.Generic;

public class exAtlas
{
	public List<string> names = new List<string>();

	public int GetIndexByName(string _name)
	{
		return names.IndexOf(_name);
	}
}
