/*
 * Contract for console commands: help text, and execution that returns an exit code.
 */
namespace BRASANOUtility.Interfaces
{
	internal interface ICommand
	{
		string GetHelpText();
		CommandLineErrorCodes Execute(params string[] paramStrings);
	}
}
