/*
 * Identifies a section for navigation by its index and screen id, passing the Block type and an
 * empty Guid to the base.
 */
using System;
using Bellero.Core.Events;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class SectionIdentifier : NavigationObjectIdentifier
    {
        public SectionIdentifier(int sectionIndex, Guid screenId)
            : base(ObjectType.Block, null, Guid.Empty, screenId, null)
        {
            SectionIndex = sectionIndex;
        }

        public int SectionIndex { get; }
    }
}
