namespace PritaNix.Interop  {
	/// <summary>
	/// The low 16 bits (StateMask) hold the state, and InitialState and Force are OR'd above them.
	/// </summary>
	internal enum ExplorerPaneState {
		DoNotCare,
		DefaultOn,
		DefaultOff,
		StateMask = 0xffff,
		InitialState = 0x10000,
		Force = 0x20000,
		// The names the pane visibility answers use for DefaultOn and DefaultOff.
		Visible = DefaultOn,
		Force_Hide = DefaultOff
	}
}
