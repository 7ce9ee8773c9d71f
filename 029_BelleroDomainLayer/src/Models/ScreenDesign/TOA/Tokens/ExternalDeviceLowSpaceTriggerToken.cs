/*
 * Represents a trigger that carries a storage choice and a free-space threshold, and moves those
 * values to and from a string-keyed dictionary. The dictionary constructor is the only
 * constructor, and CreateDefault and CloneInternal both build through it. A clone therefore
 * receives only what the Storage and Space keys of the clone dictionary carry.
 * GetSaveDictionaryInternal writes those same keys after the base entries, and ValidateInternal
 * adds a lower bound on Space after base validation.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Validations;

    /// <summary>
    /// Used to handle external device low space triggers
    /// </summary>
    public class ExternalDeviceLowSpaceTriggerToken : AbstractTriggerToken
    {
        /// <summary>
        /// Stays at the enum's default value when the Storage key is missing or holds a string that
        /// is not mapped.
        /// </summary>
        private Storages selectedStorage;
        private int space;

        /// <summary>Initializes a new instance of the <see cref="ExternalDeviceLowSpaceTriggerToken"/> class.</summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public ExternalDeviceLowSpaceTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            object value = string.Empty;
            if (data.TryGetValue("Storage", out value))
            {
                var storage = value as string;
                if (storage != null)
                {
                    // Only the exact strings SDCard and USBStorage are mapped; any other string,
                    // or a non-string value, keeps the current storage.
                    switch (storage)
                    {
                        case "SDCard":
                            this.SelectedStorage = Storages.SDCard;
                            break;
                        case "USBStorage":
                            this.SelectedStorage = Storages.USBStorage;
                            break;
                    }
                }
            }

            int spaceInt;
            // Space is parsed from ToString, so both a boxed int (the form
            // GetSaveDictionaryInternal stores) and a numeric string such as "10" are accepted. A
            // missing or non-numeric entry leaves Space at 0, which then fails validation.
            if (data.TryGetValue("Space", out value) && int.TryParse(value.ToString(), out spaceInt))
            {
                this.Space = spaceInt;
            }

            this.Type = TokenTypes.ExternalDeviceLowSpaceTrigger;
        }

        /// <summary>
        /// Gets or sets the selected Storage.
        /// </summary>
        /// <value>
        /// The selected Storage.
        /// </value>
        public Storages SelectedStorage
        {
            get { return this.selectedStorage; }
            set { this.SetProperty(ref this.selectedStorage, value, "SelectedStorage"); }
        }

        /// <summary>
        /// Gets or sets the Space.
        /// </summary>
        /// <value>
        /// The Space.
        /// </value>
        public int Space
        {
            get { return this.space; }
            set { this.SetProperty(ref this.space, value, "Space"); }
        }

        /// <summary>Creates the default external device low space trigger token.</summary>
        /// <param name="parentNode">The parent node.</param>
        /// <returns>Returns the token of type ExternalDeviceLowSpaceTriggerToken.</returns>
        public static ExternalDeviceLowSpaceTriggerToken CreateDefault(TokenNode parentNode)
        {
            var data = new Dictionary<string, object>();
            // Storage is not set here, so a default token keeps the enum's default value; Space
            // starts at 10.
            return new ExternalDeviceLowSpaceTriggerToken(parentNode, data)
            {
                Space = 10
            };
        }

        /// <inheritdoc/>
        protected override IToken CloneInternal()
        {
            return new ExternalDeviceLowSpaceTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <inheritdoc/>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Base entries are written first, and this type's keys are added alongside them.
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("Space", this.Space);
            // Starts as SDCard, so any storage other than the two mapped members is saved as
            // SDCard and reloads as SDCard.
            var storageString = "SDCard";
            switch (this.SelectedStorage)
            {
                case Storages.SDCard:
                    storageString = "SDCard";
                    break;
                case Storages.USBStorage:
                    storageString = "USBStorage";
                    break;
            }

            dictionary.Add("Storage", storageString);
        }

        /// <inheritdoc/>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // Space must be at least 1; a failure is reported under the key FreeSpace.
            this.ValidateIntMin(this.Space, 1, "FreeSpace", ref errors);
        }
    }
}
