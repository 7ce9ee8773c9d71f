using System.Collections.Generic;

namespace BelleRo.ScreenDesigner.Core.Designer.Entries
{
    /// <summary>
    /// The ingredient viewer as the designer edits it: two fixed columns, the minimum and maximum (two columns), the compared
    /// value and the compared result, each optional one shown by its flag.
    /// </summary>
    public class IngredientViewer
    {
        public bool ShowMinMaxValue { get; set; }

        public bool ShowComparedValue { get; set; }

        public bool ShowComparedResult { get; set; }

        /// <summary>The table's columns, as many as the flags show.</summary>
        public IList<object> Columns { get; set; } = new List<object>();
    }
}
