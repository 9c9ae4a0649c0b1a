// Third-party stand-in: the Xbox One Unity plugins' types that XBoxManager names (connected storage, users, async
// operations). Names only: the game's Xbox code is already empty, so nothing here does anything.
namespace Storage
{
	public class ConnectedStorage { }
	public class ContainerContext { }
	public class DataMap { }
	public class CreateConnectedStorageOp { }
	public class SubmitDataMapUpdatesAsyncOp { }
	public class ReadDataMapAsyncOp { }
}

namespace Users
{
	public class User { }
}

namespace UnityPlugin
{
	public enum AsyncStatus { }
}

namespace UnityAOT
{
	public class ActionAsyncOp { }
}
