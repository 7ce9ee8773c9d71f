/*
 * Presents an alarm message to the UI in one of two forms: free text, or an index into the
 * multilanguage string table for the selected region. The message is held in the abstract Message
 * property that derived classes supply. Each setter here builds a new message through the alarm
 * service instead of editing the current one. It then raises change notifications for every
 * property that reads from that message.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Alarm;
    using Bellero.DomainLayer.Interface.Services.Multilanguage;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Comparers;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Interfaces.Services;

    using Microsoft.Practices.Prism.Mvvm;


    public abstract class AbstractMessageViewModel : BindableBase, IMessageViewModel
    {
        readonly IAlarmService _alarmService;

        protected AbstractMessageViewModel(IMultiLanguageManager manager, IAlarmService alarmService)
        {
            this.MultilanguageManager = manager;
            this._alarmService = alarmService;
        }

        protected abstract IMessage Message { get; set; }

        public string DirectMessage
        {
            get => this.Message == null ? string.Empty : this.Message.Message;

            // When no message exists yet, a message is created from the text without raising a
            // notification. An existing message is replaced only when the text differs by
            // string.Equals.
            set
            {
                if (this.Message == null)
                {
                    this.Message = this._alarmService.CreateAlarmMessage(value);
                }
                else
                {
                    if (string.Equals(this.Message.Message, value))
                    {
                        return;
                    }

                    this.Message = this._alarmService.CreateAlarmMessage(value);
                    this.OnPropertyChanged(() => this.DirectMessage);
                }
            }
        }

        public bool EnableStringTable
        {
            // True only when the selected region's indexed text list is non-null and holds at
            // least one entry.
            get
            {
                IEnumerable<IIndexedText> indexedTextList = this.MultilanguageManager.GetIndexedTextList(this.MultilanguageManager.SelectedRegionID);
                return indexedTextList != null && indexedTextList.Any();
            }
        }

        public string IndirectMessage
        {
            get => this.Message != null && this.Message.Index.HasValue ? this.MultilanguageManager.GetText(this.Message.Index.Value) : string.Empty;

            // Looks up the entry whose text matches the value exactly, using an ordinal
            // comparison. With no match, the message gets neither text nor index, so
            // UseStringTable reads false afterwards. With a match, only the entry's index is
            // stored, and the text is read back through GetText.
            set
            {
                IIndexedText indexedText = this.MultilanguageManager.GetIndexedTextList(this.MultilanguageManager.SelectedRegionID).FirstOrDefault(x => string.Equals(x.Text, value, StringComparison.Ordinal));

                if (indexedText == null)
                {
                    this.Message = this._alarmService.CreateAlarmMessage(null);
                    this.OnPropertyChanged(() => this.MessageIndex);
                    this.OnPropertyChanged(() => this.IndirectMessage);
                }
                else
                {
                    this.Message = this._alarmService.CreateAlarmMessage(null, index: indexedText.Index);
                    this.OnPropertyChanged(() => this.MessageIndex);
                    this.OnPropertyChanged(() => this.IndirectMessage);
                }
            }
        }

        public IEnumerable<object> MessageCandidates => MultiLanguageHelper.MessageCandidates(this.MultilanguageManager);

        public Func<string, IEnumerable<object>, IEnumerable<object>> MessageFilterFunc => MultiLanguageHelper.MessageFilterFunc(this.MultilanguageManager);

        public string MessageIndex => this.Message != null && this.Message.Index.HasValue ? this.Message.Index.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;

        protected IMultiLanguageManager MultilanguageManager { get; }

        public Func<string, object, string> UpdateMessageValue => MultiLanguageHelper.UpdateMessageValueFunc;

        public bool UseStringTable
        {
            // The presence of an index is what marks a message as table-based. There is no
            // separate flag.
            get => this.Message != null && this.Message.Index.HasValue;

            // Switching on selects the lowest index in the region's list. For example, indices {5,
            // 2, 9} give 2, and an empty or null list gives 0. Switching off replaces the message
            // with empty text and no index. All four dependent properties are then notified
            // because every one of them reads the new message.
            set
            {
                if (this.UseStringTable == value)
                {
                    return;
                }

                if (value)
                {
                    List<IIndexedText> indexedTextList = this.MultilanguageManager.GetIndexedTextList(this.MultilanguageManager.SelectedRegionID)?.ToList();
                    int defaultIndex = 0;

                    if (indexedTextList != null && indexedTextList.Any())
                    {
                        defaultIndex = indexedTextList.Select(x => x.Index).Min();
                    }

                    this.Message = this._alarmService.CreateAlarmMessage(null, index: defaultIndex);
                }
                else
                {
                    this.Message = this._alarmService.CreateAlarmMessage(string.Empty);
                }

                this.OnPropertyChanged(() => this.UseStringTable);
                this.OnPropertyChanged(() => this.IndirectMessage);
                this.OnPropertyChanged(() => this.MessageIndex);
                this.OnPropertyChanged(() => this.DirectMessage);
            }
        }

        /// <summary>
        /// Lets a caller refresh every bound property at once, for example after a derived class
        /// replaces Message outside these setters.
        /// </summary>
        public void OnPropertiesChanged()
        {
            this.OnPropertyChanged(() => this.Message);
            this.OnPropertyChanged(() => this.DirectMessage);
            this.OnPropertyChanged(() => this.EnableStringTable);
            this.OnPropertyChanged(() => this.IndirectMessage);
            this.OnPropertyChanged(() => this.MessageIndex);
            this.OnPropertyChanged(() => this.UseStringTable);
        }
    }
}
