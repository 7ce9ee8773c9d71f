/*
 * Theme model with a name, a display name and an observable list of type strings; it has no
 * validation targets and creates no feedback items. The publisher given through the write-only
 * Publisher property is what EventPublisher hands to the base class, and it is null until that
 * property is set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    /// <summary>
    /// ScreenDesign用テーマクラス<see cref="ITheme"/>です。
    /// </summary>
    internal class Theme : ModelBase, ITheme
    {
        private ObservableCollection<string> _types;

        private IEventPublisher publisher;
        public string Name { get; set; }

        public IEventPublisher Publisher
        {
            set { publisher = value; }
        }

        public ObservableCollection<string> Types
        {
            get { return _types; }
            // Replacing the whole collection goes through SetProperty; AddType instead changes the
            // existing collection, which reports that through its own change notification.
            set { SetProperty(ref _types, value, "Types"); }
        }

        public Theme()
        {
            this._types = new ObservableCollection<string>();
        }

        public override IEnumerable<IValidate> ValidateTargets
        {
            // Builds a new empty list on every read.
            get { return new List<IValidate>(); }
        }

        protected override IEventPublisher EventPublisher
        {
            get { return publisher; }
        }

        private string displayName;
        public string ThemeDisplayName
        {
            // Notifies with an empty name rather than "ThemeDisplayName".
            set { displayName = value; OnPropertyChanged("", null); }
            get { return displayName; }
        }

        public void AddType(string type)
        {
            this._types.Add(type);
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return null;
        }
    }
}
