namespace Bellero.DomainLayer.Services.UserManagement.ImportExport
{
    using System;
    using System.Collections;
    using Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport;

    /// <summary>
    /// Defines the <see cref="Header" />.
    /// </summary>
    public class Header : IEquatable<Header>, IHeader
    {
        /// <summary>
        /// Gets or sets the DownloadLevel.
        /// </summary>
        public uint DownloadLevel { get; set; }

        /// <summary>
        /// Gets or sets the EnablePasswordManagement.
        /// </summary>
        public byte EnablePasswordManagement { get; set; }

        /// <summary>
        /// Gets or sets the EnablePasswordStrength.
        /// </summary>
        public byte EnablePasswordStrength { get; set; }

        /// <summary>
        /// Gets or sets the Hash.
        /// </summary>
        public byte[] Hash { get; set; }

        /// <summary>
        /// Gets or sets the IsComplexPassword.
        /// </summary>
        public ushort IsComplexPassword { get; set; }

        /// <summary>
        /// Gets or sets the PasswordMinLength.
        /// </summary>
        public ushort PasswordMinLength { get; set; }

        /// <summary>
        /// Gets or sets the Signature.
        /// </summary>
        public uint Signature { get; set; }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="Header"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(Header other)
        {
            // A null argument is never equal, so the comparisons below can dereference other
            // without a check.
            if (other == null)
            {
                return false;
            }

            var value = true;

            // The non-short-circuit & evaluates every comparison, even after one has already
            // failed. Hash goes through the structural comparer, so two distinct arrays holding
            // the same bytes count as equal; a reference check would not.
            return value
                   & this.Signature.Equals(other.Signature)
                   & this.DownloadLevel == other.DownloadLevel
                   & this.EnablePasswordManagement == other.EnablePasswordManagement
                   & this.EnablePasswordStrength == other.EnablePasswordStrength
                   & this.PasswordMinLength == other.PasswordMinLength
                   & this.IsComplexPassword == other.IsComplexPassword
                   & this.IsComplexPassword == other.IsComplexPassword
                   & ((IStructuralEquatable)other.Hash).Equals(this.Hash, StructuralComparisons.StructuralEqualityComparer);
        }
    }
}
