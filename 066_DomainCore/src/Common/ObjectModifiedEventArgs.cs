namespace Domain.Core.Common
{
    /// <summary>Published when objects of the project were added, changed or removed.</summary>
    public partial class ObjectModifiedEventArgs
    {
        /// <summary>What was added, changed or removed, object by object.</summary>
        public ChangeInfoCollection ChangeInfo { get; set; } = ChangeInfoCollection.Empty;

        /// <summary>The store whose objects changed.</summary>
        public StoreInfo StoreInfo { get; set; }

        /// <summary>The screen whose objects changed; null for objects that stand in no screen.</summary>
        public System.Guid? ScreenUniqueId { get; set; }
    }
}
