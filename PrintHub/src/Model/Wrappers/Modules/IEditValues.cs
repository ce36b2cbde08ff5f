using System;

namespace PrintHub.Model.Wrappers.Modules
{
	/// <summary>
	/// Implementers should raise IsEditingChanged whenever IsEditing changes value.
	/// </summary>
	public interface IEditValues
	{
          /// <summary>
        /// Event raised to indicate that the editing state has changed.
        /// </summary>
        event EventHandler IsEditingChanged;

		/// <summary> Gets/Gets a value indicating whether property value are currently being edited.
        /// </summary>        
		bool IsEditing { get; }
	}
}
