namespace Bellero.Core.TabManagement
{
    /// <summary>What the user answered before an operation (a delete confirmed or not): whether it may run.</summary>
    public class OperationContext
    {
        public bool CanExecute { get; set; }
    }
}
