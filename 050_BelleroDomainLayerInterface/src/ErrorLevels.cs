namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// the Error Level
    /// </summary>
    public enum ErrorLevels
    {
        /// <summary>
        /// Error Level
        /// </summary>
        Error,

        /// <summary>
        /// Warning Level
        /// </summary>
        Warning,

        /// <summary>
        /// Information Level
        /// </summary>
        Information,

        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Critical Level: shown even for hidden properties
        /// </summary>
        Critical,

        /// <summary>
        /// No error: an entry at this level is not counted as an error
        /// </summary>
        NoError,

        /// <summary>
        /// The property has left its binding and is not configured yet
        /// </summary>
        UnConfigured,

        /// <summary>
        /// An error that validation skips when it gathers the errors of a model
        /// </summary>
        Skiped,

        /// <summary>
        /// An error posted when a binding is replaced
        /// </summary>
        Uncatchable,

        /// <summary>
        /// A notice that clears the validation errors of a property being disposed
        /// </summary>
        TemporaryConsistency,

        /// <summary>
        /// A low-level notice, e.g. that a property was unsubscribed from its errors
        /// </summary>
        Low,

        /// <summary>
        /// A check that passed, e.g. a source type that may be bound to a target type
        /// </summary>
        Success,

        /// <summary>
        /// Reported at normal level, between information and error
        /// </summary>
        Normal,

        /// <summary>
        /// A value check that failed (out of range, too long, invalid characters); the number of
        /// its identifier tells which
        /// </summary>
        ERROR_CODE,

        /// <summary>
        /// The same level as Error, under the name some validators use
        /// </summary>
        ERROR = Error,

        /// <summary>
        /// The same level as Information, under the name some validators use
        /// </summary>
        Info = Information,

        /// <summary>
        /// Information Level (the name the screen and alarm validators use)
        /// </summary>
        INFO = Information,

        /// <summary>
        /// A passing result (the same as NoError, not Normal): the settings validator reports it so that an
        /// earlier error of the same key is cleared
        /// </summary>
        NORMAL = NoError,

        /// <summary>
        /// An error that keeps a recipe from being saved (the recipe validators' error level)
        /// </summary>
        CanNotSave = Error,

        /// <summary>
        /// A passing result in the recipe validators: clears an earlier error of the same key
        /// </summary>
        LeaveSaveDialog = NoError,

        Undefined = ERROR_CODE + 1,
        Unapproved
    }
}
