using System;

namespace PrintHub.Model
{
	/// <summary>
	/// Flags to represent selectable buttons.
	/// </summary>
	[Flags]
	public enum Buttons : byte
	{
		/// <summary>
		/// No buttons are slected.
		/// </summary>
		None = 0,
		/// <summary>
		/// "Cancel" button selected.
		/// </summary>
		Cancel = 0x1,
		/// <summary>
		/// "Next" button selected.
		/// </summary>
		Next = 0x2,
		/// <summary>
		/// "OK" button selected.
		/// </summary>
		OK = 0x4,
		/// <summary>
		/// "Back" button selected.
		/// </summary>
		Back = 0x8
	}
}
