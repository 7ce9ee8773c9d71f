namespace Domain.Core.Common
{
    /// <summary>Published when objects of the project were added, changed or removed.</summary>
    public partial class ObjectModifiedEventArgs
    {
    }
}
