using System.Collections.Generic;

namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// The preview tab of the document dock: one document shown in place until it is kept.
    /// </summary>
    public interface IPreviewTabBehavior
    {
        ViewInfo GetPreviewViewInfo();

        IList<ViewInfo> GetAllPreviewViewInfo();

        void MakePreviewViewPermanent(ViewInfo viewInfo);

        void BeforeRemoveView(ViewInfo viewInfo);

        void Clear();
    }
}
