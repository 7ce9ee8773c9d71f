namespace Bellero.DomainLayer.Interface.Models.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Defines the <see cref="ScreenFeedbackItem"/> class.
    /// </summary>
    public sealed class ScreenFeedbackItem : FeedbackItem, IEquatable<ScreenFeedbackItem>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenFeedbackItem"/> class.
        /// </summary>
        /// <param name="identifier">The identifier<see cref="ErrorIdentifier"/>.</param>
        /// <param name="screenId">The screenId<see cref="int"/>.</param>
        /// <param name="modelId">The modelId<see cref="int"/>.</param>
        /// <param name="modelName">The modelName<see cref="string"/>.</param>
        /// <param name="propertyName">The propertyName<see cref="string"/>.</param>
        /// <param name="panelType">The panelType<see cref="string"/>.</param>
        public ScreenFeedbackItem(ErrorIdentifier identifier, int screenId, int modelId, string modelName, string propertyName, string panelType)
            : base(identifier, ServiceType.ScreenService, propertyName)
        {
            ScreenId = screenId;
            // Null becomes empty so the hash and the model identifier never see null.
            PanelType = panelType ?? string.Empty;
            ModelName = modelName ?? string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenFeedbackItem"/> class.
        /// </summary>
        /// <param name="data">The data<see cref="IDictionary{string, object}"/>.</param>
        public ScreenFeedbackItem(IDictionary<string, object> data)
            : base(data)
        {
            // PanelType defaults to empty here when "PanelType" is absent, so
            // GetHashCode does not throw.
            var extension = GetExtensionSectionFromDictionary(data);

            // -1 and an empty name mark values absent from the saved data.
            ScreenId = -1;
            ModelName = string.Empty;
            PanelType = string.Empty;

            long longInput;
            if (extension.TryGetValue<long>("ScreenId", out longInput))
            {
                ScreenId = (int)longInput;
            }

            string stringInput;
            if (extension.TryGetValue<string>("ModelName", out stringInput))
            {
                ModelName = stringInput;
            }

            string panelInput;
            if (extension.TryGetValue<string>("PanelType", out panelInput))
            {
                PanelType = panelInput;
            }
        }

        /// <summary>
        /// Gets the ItemType.
        /// </summary>
        public override FeedbackItemType ItemType
        {
            get { return FeedbackItemType.Screen; }
        }

        /// <summary>
        /// Gets the model identifier.
        /// </summary>
        public override string ModelIdentifier
        {
            get
            {
                // Example: panel "Main", screen 4, model "Btn1" gives "Screen_Main_4_Btn1". The
                // model id from the constructor is not kept.
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}", ItemType, PanelType, ScreenId, ModelName);
            }
        }

        /// <summary>
        /// Gets or sets the ModelName.
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// Gets the PanelType.
        /// </summary>
        public string PanelType { get; private set; }

        /// <summary>
        /// Gets or sets the ScreenId.
        /// </summary>
        public int ScreenId { get; set; }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Equals(object obj)
        {
            var other = this.Equals<ScreenFeedbackItem>(obj);
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// The Equals.
        /// </summary>
        /// <param name="other">The other<see cref="ScreenFeedbackItem"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool Equals(ScreenFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            if (ScreenId != other.ScreenId)
            {
                return false;
            }

            // Screen id, property name, panel type and model name all have to match,
            // case-sensitively.
            if (!string.Equals(PropertyName, other.PropertyName, StringComparison.Ordinal))
            {
                return false;
            }

            if (!string.Equals(PanelType, other.PanelType, StringComparison.Ordinal))
            {
                return false;
            }

            if (!string.Equals(ModelName, other.ModelName, StringComparison.Ordinal))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The GetHashCode.
        /// </summary>
        /// <returns>The <see cref="int"/>.</returns>
        public override int GetHashCode()
        {
            // Any null among the property name, model name and panel type throws here.
            return base.GetHashCode() ^
                ScreenId ^
                PropertyName.GetHashCode() ^
                ModelName.GetHashCode() ^
                PanelType.GetHashCode();
        }

        /// <summary>
        /// The GetSaveDictionaryExtension.
        /// </summary>
        /// <returns>The <see cref="IDictionary{string, object}"/>.</returns>
        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            var result = new Dictionary<string, object>();
            result["ScreenId"] = (long)ScreenId;
            result["ModelName"] = ModelName;
            result["PropertyName"] = PropertyName;
            result["PanelType"] = PanelType;
            return result;
        }
    }
}
