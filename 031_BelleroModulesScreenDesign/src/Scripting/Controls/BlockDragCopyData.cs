/*
 * Bundles a section index, a non-generic block list and a primary element for a block drag-copy;
 * the list and element must not be null.
 */
using System;
using System.Collections;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public class BlockDragCopyData
    {
        public BlockDragCopyData(int sectionIndex, IList blocks, BlockElement primaryElement)
        {
            SectionIndex = sectionIndex;
            Blocks = blocks ?? throw new ArgumentNullException(nameof(blocks));
            PrimaryElement = primaryElement ?? throw new ArgumentNullException(nameof(primaryElement));
        }
        /// <summary>
        /// Any int is accepted here, including negative values.
        /// </summary>
        public int SectionIndex { get; }
        public IList Blocks { get; }
        public BlockElement PrimaryElement { get; }
    }
}
