using System;

namespace Bellero.Core.ViewManagement
{
    /// <summary>
    /// Names a view and its view model (the keys under which the module registered them); two keys with the same names
    /// are equal, so a key finds its view in keyed collections.
    /// </summary>
    public class ViewCompositionKey : IEquatable<ViewCompositionKey>
    {
        public ViewCompositionKey()
        {
        }

        public ViewCompositionKey(string viewKey, string viewModelKey)
        {
            ViewKey = viewKey;
            ViewModelKey = viewModelKey;
        }

        public string ViewKey { get; set; }

        public string ViewModelKey { get; set; }

        public bool Equals(ViewCompositionKey other) =>
            other != null && other.GetType() == GetType() && string.Equals(ViewKey, other.ViewKey, StringComparison.Ordinal) &&
            string.Equals(ViewModelKey, other.ViewModelKey, StringComparison.Ordinal) && Equals(DocumentKey, other.DocumentKey);

        public override bool Equals(object obj) => Equals(obj as ViewCompositionKey);

        public override int GetHashCode() => ((ViewKey?.GetHashCode() ?? 0) * 397) ^ (ViewModelKey?.GetHashCode() ?? 0) ^ (DocumentKey?.GetHashCode() ?? 0);

        public override string ToString() => $"{ViewKey}/{ViewModelKey}";

        /// <summary>What tells apart the documents of one view that show different objects; null for a view shown once.</summary>
        protected virtual object DocumentKey => null;
    }

    /// <summary>A view composition key of a view that is shown in a named region of the shell.</summary>
    public class RegionViewCompositionKey : ViewCompositionKey
    {
        public RegionViewCompositionKey()
        {
        }

        public RegionViewCompositionKey(string viewKey, string viewModelKey, string regionName) : base(viewKey, viewModelKey)
        {
            RegionName = regionName;
        }

        public string RegionName { get; set; }
    }
}
