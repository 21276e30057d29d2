// Stand-in for the Torvabex LocalizationSystem plug-in: the languages the game offers, in the order of the pause menu's language toggle.
namespace com.torvabex.LocalizationSystem
{
	public enum LangType
	{
		ENGLISH,
		SPANISH,
		FRENCH,
		GERMAN,
		ITALIAN
	}
}
