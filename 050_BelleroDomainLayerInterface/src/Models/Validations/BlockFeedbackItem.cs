/*
 * Feedback item for a block raised by the blockly service, located by panel type, screen and
 * token. It can be built directly or rebuilt from a saved dictionary whose extension section holds
 * the four values that GetSaveDictionaryExtension writes. Equality adds token, screen and panel
 * type to the base comparison, while the hash uses only the base hash, token and screen; because
 * that is a subset, equal items still hash alike.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Interface.Models.Validations
{
    public class BlockFeedbackItem : FeedbackItem, IEquatable<BlockFeedbackItem>
    {
        private string panelType;
        private int tokenID;
        private string validationID;

        /// <summary>
        /// A null property name is passed to the base for block items.
        /// </summary>
        public BlockFeedbackItem(ErrorIdentifier identifier, string id, int screenId, string type, int tokenId) :
            base(identifier, ServiceType.BlocklyService, null)
        {
            this.validationID = id;
            this.ScreenId = screenId;
            this.panelType = type;
            this.tokenID = tokenId;
        }

        public BlockFeedbackItem(IDictionary<string, object> data) :
            base(data)
        {
            var section = GetExtensionSectionFromDictionary(data);
            // Without an extension section every field keeps its default: null strings and zero
            // numbers.
            if (section != null)
            {
                string id;
                if (section.TryGetValue("ValidationId", out id))
                {
                    validationID = id;
                }
                string type;
                if (section.TryGetValue("PanelType", out type))
                {
                    this.panelType = type;
                }
                long screenId;
                // Numbers are read as long and narrowed to int.
                if (section.TryGetValue("ScreenId", out screenId))
                {
                    this.ScreenId = (int)screenId;
                }
                long tokenID;
                if (section.TryGetValue("TokenID", out tokenID))
                {
                    this.tokenID = (int)tokenID;
                }
            }
        }

        /// <summary>
        /// Derived from ValidationID on every read rather than stored.
        /// </summary>
        public string BlockType
        {
            get
            {
                return this.GetBlockTypeFromValidationId();
            }
        }

        /// <summary>
        /// Always true for block items.
        /// </summary>
        public override bool IsBuildValidationFeedback
        {
            get { return true; }
        }

        public override FeedbackItemType ItemType
        {
            get
            {
                return FeedbackItemType.Block;
            }
        }

        public override string ModelIdentifier
        {
            get
            {
                // Example: panel "Main", screen 3 and token 7 give "Block_Main_3_7".
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}",
                    FeedbackItemType.Block, this.PanelType, this.ScreenId, this.TokenId);
            }
        }

        public string PanelType
        {
            get
            {
                return this.panelType;
            }
        }

        public int ScreenId
        {
            get;
            set;
        }

        public int TokenId
        {
            get
            {
                return this.tokenID;
            }
        }

        public string ValidationID
        {
            get
            {
                return this.validationID;
            }
        }
        public override bool Equals(object obj)
        {
            var other = this.Equals<BlockFeedbackItem>(obj);
            return other != null && this.Equals(other);
        }

        public bool Equals(BlockFeedbackItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }
            if (this.TokenId != other.TokenId)
            {
                return false;
            }
            if (this.ScreenId != other.ScreenId)
            {
                return false;
            }
            // The string operator compares ordinally and case-sensitively; ValidationID takes no
            // part in equality.
            if (this.panelType != other.panelType)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Panel type is left out of the hash, and since equal items share base, token and
            // screen, their hashes still match.
            return base.GetHashCode() ^
                this.TokenId ^
                this.ScreenId;
        }

        protected override IDictionary<string, object> GetSaveDictionaryExtension()
        {
            var section = new Dictionary<string, object>
            {
                {"ValidationId", this.ValidationID},
                {"PanelType", this.PanelType},
                {"ScreenId", this.ScreenId},
                {"TokenID", this.TokenId}
            };
            return section;
        }

        /// <summary>
        /// Returns the text before the first underscore of ValidationID, so "Motor_12" gives
        /// "Motor". An underscore at index 0, no underscore at all, or a null or empty ID each give
        /// an empty string.
        /// </summary>
        private string GetBlockTypeFromValidationId()
        {
            if (string.IsNullOrEmpty(this.ValidationID) == false)
            {
                int pos = this.ValidationID.IndexOf('_');
                if (pos > 0)
                {
                    return this.ValidationID.Substring(0, pos);
                }
            }
            return string.Empty;
        }
    }
}
