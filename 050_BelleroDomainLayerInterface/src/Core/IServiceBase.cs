namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Common state of the domain layer services: changed since the last save, and validation.
    /// </summary>
    public interface IServiceBase
    {
        bool IsDirty { get; set; }

        bool IsModified { get; set; }

        /// <summary>
        /// Posts an information message to the feedback zone; messageKey names its text.
        /// </summary>
        void CreateFeedbackInformation(string messageKey);

        void Validate();

        /// <summary>Whether the runtime files need building again since the last change.</summary>
        bool IsRTFilesOutdated { get; set; }
    }
}
