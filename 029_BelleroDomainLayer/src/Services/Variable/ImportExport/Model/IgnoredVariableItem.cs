/*
 * Holds three string lists (variables, variable types and folders), all created empty by the
 * constructor; only Folders can be replaced after construction.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.Variable.ImportExport.Model
{
    internal class IgnoredVariableItem
    {
        public IList<string> Variables { get; }

        public IList<string> VariableTypes { get; }

        public IList<string> Folders { get; set; }

        public IgnoredVariableItem()
        {
            this.Variables = new List<string>();
            this.VariableTypes = new List<string>();
            this.Folders = new List<string>();
        }
    }
}
