/*
 * Defines two language models. LanguageRegion holds a region's font, size, type, id and selection
 * state. It raises FontChanged on font changes and publishes LanguageRegionChanged for Font and
 * Name data changes, and Clone copies its values into a fresh instance. LanguageFont is a plain
 * font id and name pair; its event publisher is injected through a write-only setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Services;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using ILanguageRegion = Bellero.DomainLayer.Interface.Models.Language.ILanguageRegion;

namespace Bellero.DomainLayer.Models.Language
{
    using Bellero.DomainLayer.Interface.Models.Language;

    [Serializable]
    internal sealed class LanguageRegion : DataModel, ILanguageRegion
    {
        /// <summary>
        /// Font name
        /// </summary>
        private string font;

        /// <summary>
        /// Font size
        /// </summary>
        private int fontSize;

        /// <summary>
        /// Font type
        /// </summary>
        private int fontType;

        /// <summary>
        /// old value of the Font
        /// </summary>
        private string oldVal;

        /// <summary>
        /// ID for Language region
        /// </summary>
        private int id;

        /// <summary>
        /// bool value for IsSelected
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Marked NonSerialized so that subscribers are not serialized along with the model.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<FontNameChangedArgs> FontChanged;

        /// <summary>
        /// Constructor of the language region.
        /// </summary>
        public LanguageRegion()
            : base(
                DomainServiceLocator.Default.Resolve<IScriptAccessService>(),
                DomainServiceLocator.Default.Resolve<IEventPublisher>())
        {
        }

        /// <summary>
        /// gets or sets font
        /// </summary>
        public string Font
        {
            get
            {
                return this.font;
            }

            set
            {
                // oldVal is overwritten even when the value does not change, so it holds the font
                // from just before the latest assignment. RaiseDataChanged also reads it for Font
                // changes.
                this.oldVal = font;
                if (this.SetProperty(ref this.font, value, nameof(this.Font)))
                {
                    // FontChanged fires only when SetProperty reports a change, and it carries the
                    // previous and new font names.
                    this.FontChanged?.Invoke(this, new FontNameChangedArgs(this, this.oldVal, value));
                }
            }
        }

        /// <summary>
        /// gets or sets fontsize
        /// </summary>
        public int FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                // Unlike Font, these setters bypass SetProperty and raise OnPropertyChanged
                // directly, and only when the value differs.
                if (this.fontSize != value)
                {
                    this.fontSize = value;
                    this.OnPropertyChanged(nameof(this.FontSize));
                }
            }
        }

        /// <summary>
        /// Gets or sets font type
        /// </summary>
        public int FontType
        {
            get
            {
                return this.fontType;
            }
            set
            {
                if (this.fontType != value)
                {
                    this.fontType = value;
                    this.OnPropertyChanged(nameof(this.FontType));
                }
            }
        }

        /// <summary>
        /// Gets or sets id.
        /// </summary>
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    this.OnPropertyChanged(nameof(ID));
                }
            }
        }

        /// <summary>
        /// gets or sets IsSelected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    this.OnPropertyChanged(nameof(this.IsSelected));
                }
            }
        }

        /// <summary>
        /// Creates a Language Item Feedback item
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="errorIdentifier">Error identifier</param>
        /// <returns>Returns Language Item type feedback item</returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new LanguageFeedbackItem(errorIdentifier, this.ID, propertyName);
        }

        /// <summary>
        /// Gets all the language feedback items for the propertyName
        /// </summary>
        /// <param name="propertyName">propertyName</param>
        /// <returns>IFeedbackItem item which is language type</returns>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Matches Language items with this region's ID and the given property name; a null
            // list from the service falls back to the base result.
            var errors = this.TargetService.GetFeedbackItemsByType(FeedbackItemType.Language)?.Cast<LanguageFeedbackItem>().Where(
                    languageFeedbackItem => languageFeedbackItem.ID == this.ID && languageFeedbackItem.PropertyName == propertyName);
            return errors ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Only these six values are copied. The new instance resolves its services through the
        /// parameterless constructor, and it starts with no FontChanged subscribers.
        /// </summary>
        public object Clone()
        {
            var lr = new LanguageRegion();
            lr.ID = ID;
            lr.FontSize = FontSize;
            lr.FontType = FontType;
            lr.Font = Font;
            lr.Name = Name;
            lr.IsSelected = IsSelected;

            return lr;
        }

        /// <summary>
        /// Raise a notify event for a property.
        /// </summary>
        /// <param name="propertyName">property name</param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // The publisher is resolved from the locator on each call, and it may be null.
            var publisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();

            // Font changes report oldVal and Name changes report OldVaue; other names publish
            // nothing here but still reach the base.
            if (propertyName.Equals(nameof(this.Font)))
            {
                publisher?.Publish(
                    new LanguageRegionChanged(new LanguageRegionChangedArgs(this.ID, propertyName, this.oldVal)));
            }
            else if(propertyName.Equals(nameof(this.Name)))
            {
                publisher?.Publish(
                    new LanguageRegionChanged(new LanguageRegionChangedArgs(this.ID, propertyName, this.OldVaue)));
            }

            base.RaiseDataChanged(propertyName);
        }
    }

    /// <summary>
    /// Each setter raises a change notification even when the assigned value equals the current
    /// one.
    /// </summary>
    class LanguageFont: ModelBase, ILanguageFont
    {
        private int _fontID;
        private string _fontName;
        private IEventPublisher publisher;

        public LanguageFont(int id,string name)
        {
            _fontID = id;
            _fontName = name;
        }

        public int FontID
        {
            get { return _fontID; }
            set
            {
                _fontID = value;
                OnPropertyChanged(nameof(FontID));
            }
        }

        public string FontName
        {
            get { return _fontName; }
            set
            {
                _fontName = value;
                OnPropertyChanged(nameof(FontName));
            }
        }

        /// <summary>
        /// Write-only; EventPublisher returns null until this has been set.
        /// </summary>
        public IEventPublisher Publisher
        {
            set { publisher = value; }
        }

        /// <summary>
        /// A new empty list is returned on each access, so there is nothing to validate.
        /// </summary>
        public override IEnumerable<IValidate> ValidateTargets => new List<IValidate>();

        protected override IEventPublisher EventPublisher => publisher;

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // No feedback item is ever created; the result is always null.
            return null;
        }
    }
}
