/*
 * A Prism publish/subscribe event that carries a converter id and a property name. Its argument
 * class stores both values in private fields and exposes them through read-write properties, so
 * subscribers can read or change them.
 */
namespace Bellero.Modules.Converters.ViewModels
{
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Practices.Prism.PubSubEvents;

    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    public class ConverterFeedbackSelected : PubSubEvent<ConverterFeedbackSelectedEventArgs>
    {
    }

    public class ConverterFeedbackSelectedEventArgs
    {
        private int converterID;

        private string property;
        /// <summary>
        /// The constructor copies both arguments as given, with no checks. A null or empty property
        /// name, or any integer id, passes through unchanged.
        /// </summary>
        public ConverterFeedbackSelectedEventArgs(int _converterId, string _property)
        {
            this.converterID = _converterId;
            this.property = _property;
        }

        /// <summary>
        /// Gets or sets converterID.
        /// </summary>
        public int ConverterID
        {
            get
            {
                return this.converterID;
            }

            set
            {
                this.converterID = value;
            }
        }

        /// <summary>
        /// Gets or sets property.
        /// </summary>
        public string Property
        {
            get
            {
                return this.property;
            }

            set
            {
                this.property = value;
            }
        }
    }
}
