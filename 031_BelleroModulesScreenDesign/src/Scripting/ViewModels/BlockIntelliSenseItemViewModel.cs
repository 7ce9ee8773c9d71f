/*
 * View model for a block offered as an IntelliSense suggestion: a normal block item plus the
 * connection point index and part name the suggestion relates to, both fixed at construction.
 */
using System.Collections.Generic;
using Domain.Core.Common;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockIntelliSenseItemViewModel : BlockItemViewModel
    {
        #region Public Properties

        public int PointIndex { get; }
        public string PartName { get; }
        /// <summary>
        /// Read from the shared definition, not from the block instance.
        /// </summary>
        public ScriptBlockType Type => Definition.Type;

        #endregion

        #region Constructors

        public BlockIntelliSenseItemViewModel(ScriptBlockDefinition definition, ScriptBlock scriptBlock, IReadOnlyList<BlockPropertyItem> propertyEditors, int pointIndex, string partName)
            : base(definition, scriptBlock, propertyEditors)
        {
            PointIndex = pointIndex;
            PartName = partName;
        }

        #endregion
    }
}
