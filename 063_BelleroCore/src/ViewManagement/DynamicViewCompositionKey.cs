namespace Bellero.Core.ViewManagement
{
    public class DynamicViewCompositionKey : ViewCompositionKey
    {
        public DynamicViewCompositionKey(string viewKey, string viewModelKey)
            : base(viewKey, viewModelKey)
        {
        }
    }
}
