namespace Bellero.Infrastructure
{
    /// <summary>
    /// Used in Universe tree to store the information about what View to use in collapsed area
    /// </summary>
    public class ViewInfo
    {
        /// <summary>
        /// This field is public and is also exposed through IsInitialized; writes through either
        /// are the same value.
        /// </summary>
        public bool isInitialized;

        private bool isGlobalTool;
        private bool isPreview;

        private string regionName;

        private object view;


        private string viewKey;
        private object viewModel;
        private string viewModelKey;

        public ViewInfo()
        {
        }

        /// <summary>
        /// RegionName stays null when the two-argument constructor is used, and every field stays
        /// at its default with the parameterless one.
        /// </summary>
        public ViewInfo(string regionName, string viewKey, string viewModelKey)
        {
            RegionName = regionName;
            ViewKey = viewKey;
            ViewModelKey = viewModelKey;
        }

        public ViewInfo(string viewKey, string viewModelKey)
        {
            ViewKey = viewKey;
            ViewModelKey = viewModelKey;
        }

        public bool IsGlobalTool
        {
            get => isGlobalTool;
            set => isGlobalTool = value;
        }

        public bool IsInitialized
        {
            get => isInitialized;
            set => isInitialized = value;
        }

        public bool IsPreview
        {
            get => isPreview;
            set => isPreview = value;
        }

        public string RegionName
        {
            get => regionName;
            set => regionName = value;
        }

        /// <summary>
        /// Can be instance or name of the view.
        /// </summary>
        public object View
        {
            get => view;
            set => view = value;
        }

        public string ViewKey
        {
            get => viewKey;
            set => viewKey = value;
        }

        /// <summary>
        /// If simple instance of view model, otherwise is key or name of the view model.
        /// </summary>
        public object ViewModel
        {
            get => viewModel;
            set => viewModel = value;
        }

        /// <summary>
        /// Is filled only if ViewModel is instance of simple view model, otherwise key of viewmodel.
        /// </summary>
        public string ViewModelKey
        {
            get => viewModelKey;
            set => viewModelKey = value;
        }
    }
}
