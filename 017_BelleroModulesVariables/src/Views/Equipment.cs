/*
 * Plain holder for one equipment name shown in the import dialog.
 */
using Bellero.Utilities;

namespace Bellero.Modules.Variables.Views
{
    [CoverageExclude]
    public class Equipment
    {
        public string Name { get; set; }
    }
}
