using Bellero.Utilities;

namespace Bellero.Common.AttachCommandBehavior
{
	/// <summary>
	/// This interface implements the Strategy Pattern for aggregate execution.
	/// </summary>
	[CoverageExcludeAttribute]
	public interface IExecutionStrategy
	{
		/// <summary>
		/// Binding whose command this strategy runs; set before Execute is called.
		/// </summary>
		CommandBehaviorBinding Behavior { get; set; }

		void Execute(object parameter);
	}
}
