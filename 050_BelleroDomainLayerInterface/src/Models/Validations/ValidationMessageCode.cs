namespace Bellero.DomainLayer.Interface.Models.Validations
{
    /// <summary>
    /// Numbered validation notices (ErrorIdentifier.No). 0 is left for "no number".
    /// </summary>
    public enum ValidationMessageCode
    {
        /// <summary>
        /// The property was removed from a list, so its errors no longer apply.
        /// </summary>
        Deleted = 1,

        /// <summary>
        /// A range of a list no longer starts above the one before it.
        /// </summary>
        ScopedInvalidLowerBound
    }
}
