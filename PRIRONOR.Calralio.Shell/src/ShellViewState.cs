namespace PRIRONOR.Calralio.Shell
{
	/// <summary>
	/// Enumeration of possible shell states.
	/// </summary>
	enum ShellViewState
	{
		/// <summary>
		/// The initial state when Calralio has just been started, no activity was executed yet and no device connected.
		/// </summary>
		Idle,

		/// <summary>
		/// Locked state, when an activity is executing all menu items and buttons are locked, this disables the user to interact with Calralio.
		/// </summary>
		Locked,
	}
}
