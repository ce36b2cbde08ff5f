namespace PrintHub.Model
{
	/// <summary> This delegate represents a function the returns a boolean value.
	/// </summary>
	public delegate bool FailableAction();
}
