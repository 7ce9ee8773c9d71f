using Domain.Core.PropertySystem;

namespace Domain.Core.ScreenDesign
{
    /// <summary>A container that lays its children out in rows and columns (a grid).</summary>
    public class GridContainerObject : GraphicObject
    {
        /// <summary>The rows of the grid.</summary>
        public IListProperty Rows { get; set; }

        /// <summary>The columns of the grid.</summary>
        public IListProperty Columns { get; set; }
    }
}
