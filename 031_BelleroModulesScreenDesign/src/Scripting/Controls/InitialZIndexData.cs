/*
 * Pairs a section index with a map from Guid keys to integer z-index values, both fixed at
 * construction.
 */
using System;
using System.Collections.Generic;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public class InitialZIndexData
    {
        public InitialZIndexData(
            int sectionIndex,
            IDictionary<Guid, int> initialZIndices)
        {
            this.SectionIndex = sectionIndex;
            // A null map throws here, so InitialZIndices is never null afterwards.
            this.InitialZIndices = initialZIndices ?? throw new ArgumentNullException(nameof(initialZIndices));
        }

        public int SectionIndex { get; }

        public IDictionary<Guid, int> InitialZIndices { get; }
    }
}
