/*
 * Lists the runtime data handling choices, numbered explicitly from 0 to 4.
 */
namespace Bellero.Modules.Download.Defines
{
	public enum RuntimeDataManagement { Keep = 0, Overwrite = 1, Cancel = 2, Ok = 3, Delete = 4 };
}
