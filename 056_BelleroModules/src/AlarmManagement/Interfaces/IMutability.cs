namespace Bellero.Modules.AlarmManagement.Interfaces
{
    /// <summary>What the user may do with an alarm explorer node.</summary>
    internal interface IMutability
    {
        bool CanCut { get; }

        bool CanDelete { get; }

        bool CanCopy { get; }

        bool CanPaste { get; }
    }
}
