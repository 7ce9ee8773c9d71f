namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// Enum to return load hierarchy data method
    /// </summary>
    public enum LoadHierarchyDataReturn
    {
        /// <summary>
        /// Screen hierarchy data loaded successfully
        /// </summary>
        Success,

        /// <summary>
        /// Screen hierarchy data load failed
        /// </summary>
        Fail,

        /// <summary>
        /// Screen hierarchy data load failed as the file is not present
        /// </summary>
        NoFile,

        /// <summary>
        /// The comment tag is none
        /// </summary>
        CommentDataNone,

        /// <summary>
        /// The comment tag is description
        /// </summary>
        CommentIsDescription,

        /// <summary>
        /// Screen hierarchy data was written by an older, incompatible version
        /// </summary>
        CtrlVersionLowerError,

        /// <summary>
        /// Screen hierarchy data was written by a newer, incompatible version
        /// </summary>
        CtrlVersionNewerError
    }
}
