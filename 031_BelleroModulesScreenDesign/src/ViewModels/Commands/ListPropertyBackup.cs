using System;
using System.Collections.Generic;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Stores a list of <see cref="StructPropertyValueBackup"/> for each list element.
    /// </summary>
    [Serializable]
    public class ListPropertyBackup : List<StructPropertyValueBackup>
    {
        /// <summary>
        /// One entry per list item, in list order; the count gives the list length to restore.
        /// </summary>
        public ListPropertyBackup()
        {
        }

        public ListPropertyBackup(int capacity) : base(capacity)
        {
        }
    }
}
