/*
 * Holds one localized text as a list of per-region TextDefine entries keyed by RegionId, which are
 * read and written through the int indexer. Setting a region either overwrites its entry or
 * appends a new one. It also records the region and the prior text, then raises the "Item[]"
 * change, which RaiseDataChanged turns into a LanguageTextChanged event carrying the new and old
 * text. Clone copies the texts into a fresh instance for a given region list, and Dispose releases
 * the entries.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Services;

namespace Bellero.DomainLayer.Models.Language
{
    [Serializable]
    internal sealed class LanguageText : ModelBase, ILanguageText
    {
        private int _id;
        private IEventPublisher publisher;
        /// <summary>
        /// _regionId and _textValue keep the last region set through the indexer and that entry's
        /// text from before it was overwritten, for use in the change event.
        /// </summary>
        private int _regionId;
        private List<TextDefine> _texts;
        private string _textValue = string.Empty;
        public LanguageText()
        {
            _texts = new List<TextDefine>();
        }

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public IEventPublisher Publisher
        {
            set => publisher = value;
        }

        public List<TextDefine> TextDefines { get { return _texts; } }

        public IReadOnlyCollection<ITextDefine> Texts 
        {
            get
            {
                return _texts?.AsReadOnly();
            }
        }

        public override IEnumerable<IValidate> ValidateTargets
        {
            get
            {
                return _texts.OfType<IValidate>();
            }
        }

        protected override IEventPublisher EventPublisher => publisher;

        public string this[int regionId]
        {
            get
            {
                // A region with no entry yields an empty string rather than null.
                var target = _texts.FirstOrDefault(t => t.RegionId == regionId);
                return target != null ? target.Text : string.Empty;
            }

            set
            {
                _regionId = regionId;
                var target = _texts.FirstOrDefault(t => t.RegionId == regionId);
                if (target != null)
                {
                    _textValue =  target.Text;
                    target.Text = value;
                }
                else
                {
                    // A region with no entry gets a new TextDefine tied to this text's current Id.
                    _texts.Add(new TextDefine { RegionId = regionId, TextId = Id, Text = value });
                }
                // RaiseDataChanged checks for the name "Item[]" before it publishes the per-region
                // text change.
                OnPropertyChanged("Item[]");
            }
        }

        internal LanguageText Clone(IList<ILanguageRegion> languageRegions, int id)
        {
            LanguageText result = new LanguageText();
            result.Id = id;

            foreach (var languageRegion in languageRegions)
            {
                TextDefine def = new TextDefine()
                {
                    RegionId = languageRegion.ID,
                    TextId = result.Id,
                };
                // Copies the matching region's text, or "[Empty]" when there is no match or its
                // text is null. For example, regions 1 and 2 with only region 1 present give
                // region 1's text and "[Empty]". Regions of this instance that are absent from
                // languageRegions are dropped.
                def.Text = Texts?.FirstOrDefault(x => x.RegionId == languageRegion.ID)?.Text ?? "[Empty]";

                result.TextDefines.Add(def);
            }

            return result;
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            // Publishes through the locator's IEventPublisher rather than the field set via
            // Publisher; nothing is published when it resolves to null.
            var publisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();

            publisher?.Publish(new LanguageServiceDataChangedArgs());
            if (propertyName.Equals("Item[]"))
            {
                // The new text is read back through the indexer for the remembered region, and the
                // old text comes from _textValue.
                publisher?.Publish(new LanguageTextChanged(new LanguageTextChangedArgs(_id, _regionId, this[_regionId], _textValue)));
            }

            base.RaiseDataChanged(propertyName);
        }

        public void Dispose()
        {
            if (_texts != null)
            {
                foreach(var text in _texts)
                {
                    text?.Dispose();
                }

                _texts = null;
            }
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return null;
        }
    }
}
