namespace Domain.Core.Common
{
    /// <summary>Published when objects of the project were added, changed or removed.</summary>
    public partial class ObjectModifiedEventArgs
    {
        /// <summary>What was added, changed or removed, object by object.</summary>
        public ChangeInfoCollection ChangeInfo { get; set; } = new ChangeInfoCollection();
    }
}
