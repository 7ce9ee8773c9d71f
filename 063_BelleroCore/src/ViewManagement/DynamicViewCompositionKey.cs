namespace Bellero.Core.ViewManagement
{
    public class DynamicViewCompositionKey : ViewCompositionKey
    {
        public DynamicViewCompositionKey(string viewKey, string viewModelKey)
            : base(viewKey, viewModelKey)
        {
        }

        /// <summary>The key of the document of the view that shows the object <paramref name="documentId"/> (one document per object).</summary>
        public DynamicViewCompositionKey(string viewKey, string viewModelKey, System.Guid documentId)
            : base(viewKey, viewModelKey)
        {
            DocumentId = documentId;
        }

        /// <summary>The object the document shows; null for the view's key itself.</summary>
        public System.Guid? DocumentId { get; }

        protected override object DocumentKey => DocumentId;
    }
}
