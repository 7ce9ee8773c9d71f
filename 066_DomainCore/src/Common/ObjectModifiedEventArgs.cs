namespace Domain.Core.Common
{
    /// <summary>Published when objects of the project were added, changed or removed.</summary>
    public partial class ObjectModifiedEventArgs
    {
        /// <summary>What the service call did to each object, in the order it did it.</summary>
        public ChangeInfoCollection ChangeInfo { get; set; } = new ChangeInfoCollection();
    }
}
