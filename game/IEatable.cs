public interface IEatable
{
	/// <summary>
	/// This is the interface's only member, and each implementer decides what the returned bool
	/// reports.
	/// </summary>
	bool Consume();
}
