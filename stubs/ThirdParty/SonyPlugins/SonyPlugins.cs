// Third-party stand-in: the PS4 NP Toolkit and saved-game plugins' types that PS4Mananger names. Names only.
namespace Sony.NP
{
	public class InitResult { }
}

namespace Sony.PS4.SavedGame.Messages
{
	public class PluginMessage { }
}
