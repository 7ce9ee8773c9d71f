namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Defines the <see cref="ErrorIdentifier" />.
    /// </summary>
    [Serializable]
    public class ErrorIdentifier : IEquatable<ErrorIdentifier>, IComparable<ErrorIdentifier>, IDictionarySerializer
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorIdentifier"/> class.
        /// </summary>
        /// <param name="level">The level<see cref="ErrorLevels"/>.</param>
        /// <param name="no">The no<see cref="int"/>.</param>
        public ErrorIdentifier(ErrorLevels level, int no)
        {
            this.Level = level;
            // With this constructor the message key and parameters stay null.
            this.No = no;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorIdentifier"/> class.
        /// </summary>
        /// <param name="level">The level<see cref="ErrorLevels"/>.</param>
        /// <param name="errorMessageKey">The errorMessageKey<see cref="string"/>.</param>
        /// <param name="parameter">The parameter<see cref="object[]"/>.</param>
        public ErrorIdentifier(ErrorLevels level, string errorMessageKey, params object[] parameter)
        {
            this.Level = level;
            this.ErrorMessageKey = errorMessageKey;
            // The params array is stored by reference, not copied.
            this.ErrorParameter = parameter;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorIdentifier"/> class.
        /// </summary>
        /// <param name="level">The level<see cref="ErrorLevels"/>.</param>
        /// <param name="errorMessageKey">The errorMessageKey<see cref="string"/>.</param>
        /// <param name="restrictDownload">The restrictDownload<see cref="bool"/>.</param>
        /// <param name="parameter">The parameter<see cref="object[]"/>.</param>
        public ErrorIdentifier(ErrorLevels level, string errorMessageKey, bool restrictDownload, params object[] parameter)
        {
            this.Level = level;
            this.ErrorMessageKey = errorMessageKey;
            this.ErrorParameter = parameter;
            this.RestrictDownload = restrictDownload;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorIdentifier"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        public ErrorIdentifier(IDictionary<string, object> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Defaults used when the keys are absent: Level is Error and No is -1.
            this.Level = ErrorLevels.Error;
            this.No = -1;

            long longValue;
            if (data.TryGetValue<long>("Level", out longValue))
            {
                this.Level = (ErrorLevels)longValue;
            }

            if (data.TryGetValue<long>("No", out longValue))
            {
                this.No = (int)longValue;
            }

            string stringValue;
            if (data.TryGetValue<string>("ErrorMessageKey", out stringValue))
            {
                this.ErrorMessageKey = stringValue;
            }

            object[] lstErrorParameter;
            {
                List<object> loErrorParameter;
                // Parameters are read back only when stored as List<object>; an object[] value, as
                // GetSaveDictionary writes it, does not match this type test.
                if (data.TryGetValue<List<object>>("ErrorParameter", out loErrorParameter))
                {
                    lstErrorParameter = loErrorParameter == null ? null : loErrorParameter.ToArray();

                    this.ErrorParameter = lstErrorParameter;
                }
            }

            bool boolValue;
            if (data.TryGetValue<bool>("RestrictDownload", out boolValue))
            {
                this.RestrictDownload = boolValue;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the ErrorMessageKey.
        /// </summary>
        public string ErrorMessageKey { get; private set; }

        /// <summary>
        /// Gets the ErrorParameter.
        /// </summary>
        public object[] ErrorParameter { get; private set; }

        /// <summary>
        /// Gets the Level.
        /// </summary>
        public ErrorLevels Level { get; private set; }

        /// <summary>
        /// Gets the No.
        /// </summary>
        public int No { get; private set; }

        /// <summary>
        /// Gets a value indicating whether RestrictDownload.
        /// </summary>
        public bool RestrictDownload { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// The CompareTo.
        /// </summary>
        /// <param name="other">The other<see cref="ErrorIdentifier"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public int CompareTo(ErrorIdentifier other)
        {
            // Subtracting hash codes can overflow for far-apart values and flip the sign of the
            // result; other must be non-null.
            return this.GetHashCode() - other.GetHashCode();
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as ErrorIdentifier);
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="ErrorIdentifier"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(ErrorIdentifier other)
        {
            if (other == null)
            {
                return false;
            }

            // Parameters are compared only when both sides have them; if either is null, they are
            // ignored.
            if ((this.ErrorParameter != null) && (other.ErrorParameter != null))
            {
                // Parameters match by invariant-culture string form, so the int 1 equals the
                // string "1".
                if (!this.ErrorParameter.SequenceEqual(other.ErrorParameter, new ParameterComparer()))
                {
                    return false;
                }
            }

            // This identity shortcut runs after the parameter check, so it saves only the field
            // comparisons below.
            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            return
                this.Level == other.Level
                && this.No == other.No
                && this.ErrorMessageKey == other.ErrorMessageKey
                && this.RestrictDownload == other.RestrictDownload;
        }

        /// <summary>
        /// The GetHashCode.
        /// </summary>
        /// <returns>The <see cref="int"/>.</returns>
        public override int GetHashCode()
        {
            // Hashes only Level and No. Example: level 2, No 5 gives 0x20005. Items built from a
            // message key leave No at 0, so they share hashes by level.
            return ((int)this.Level << 16) | this.No;
        }

        /// <summary>
        /// The GetSaveDictionary.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            var result = new Dictionary<string, object>();
            result["Level"] = (long)this.Level;
            result["No"] = (long)this.No;
            result["ErrorMessageKey"] = this.ErrorMessageKey;
            // The array is stored as it is; see the constructor for the type it is read back as.
            result["ErrorParameter"] = this.ErrorParameter;
            result["RestrictDownload"] = this.RestrictDownload;
            return result;
        }

        #endregion
    }

    /// <summary>
    /// Defines the <see cref="ParameterComparer" />.
    /// </summary>
    internal class ParameterComparer : IEqualityComparer<object>
    {
        #region Methods

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="x">The x<see cref="object"/>.</param>
        /// <param name="y">The y<see cref="object"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(object x, object y)
        {
            if ((x == null) && (y == null))
            {
                return true;
            }

            if ((x == null) || (y == null))
            {
                return false;
            }

            // Values that format the same under the invariant culture count as equal, whatever
            // their type.
            return Convert.ToString(x, CultureInfo.InvariantCulture) == Convert.ToString(y, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The GetHashCode.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public int GetHashCode(object obj)
        {
            // Consistent with Equals: the hash is taken from the same invariant string form, and
            // null gives 0.
            return Convert.ToString(obj, CultureInfo.InvariantCulture)?.GetHashCode() ?? 0;
        }

        #endregion
    }
}
