/*
 * Acts as the abstract base for tool chest items that can be selected, marked as favorites and
 * dropped to add an object. Named values are looked up in order through the model's script,
 * reflection on this object and the model's property collections. Favorite state lives in the
 * settings service and is always re-read after each change. Settings and the group name are loaded
 * on demand from a script table found by the model's type, then cached. Selection is kept
 * exclusive through a ContentSelected event on the event aggregator. Subclasses supply the model
 * and implement AddObjectCore, which both AddObject and DropObject call.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.Modules.ScreenDesign.Events;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Interfaces.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public abstract class AbstractToolChestContentsViewModel : BindableBase, IToolChestContentsViewModel, IDropSource, IDisposable, IToolChestContent
    {
        /// <summary>
        /// This class never assigns the model; Properties, Script, the indexer and BelleroScript
        /// read it, and BelleroScript dereferences it directly.
        /// </summary>
        protected IPropertyObject model;
        private bool _addedFavorite;
        /// <summary>
        /// Holds the table exposed through ViewModel; it stays null until SetBelleroBehaviorScript
        /// runs.
        /// </summary>
        private IScriptTable altVM;
        /// <summary>
        /// Cache for Group, where null means not yet computed.
        /// </summary>
        private string group;
        private bool isSelected;
        /// <summary>
        /// Cache for Settings; because null marks it as not loaded, a null result from the script
        /// is fetched again on the next access.
        /// </summary>
        private IDictionary<string, object> settings;

        public abstract string DisplayText { get; }

        public abstract void OnLanguageChanged();

        /// <summary>
        /// Together with the int indexer, this makes the item report no child objects.
        /// </summary>
        public int Count => 0;

        public object ViewModel => altVM?.GetWrappedTable();

        public object this[string lookup]
        {
            get
            {
                // Lookup order is the script State function, then a public property of the runtime
                // type, then the model's properties, then private properties, and the first
                // non-null result wins; for example "Name" with no State function returns the Name
                // property through reflection.
                var scriptTable = State(model, lookup);
                // The State function is called with (null, 0), and its result is converted through
                // ToData.
                if (scriptTable != null) return scriptTable.Invoke(null, 0).ToData();

                var findProp = GetType().GetProperty(lookup);
                if (findProp != null) return findProp.GetValue(this);

                var propertyValue = Properties[lookup];
                if (propertyValue != null) return propertyValue;

                if (model is IPrivateProperties)
                {
                    propertyValue = ((IPrivateProperties)model).PrivateProperties?[lookup];
                    if (propertyValue != null) return propertyValue;
                }

                return null;
            }
            set
            {
                // Doubles are cast to int, which truncates, so 12.7 is stored as 12; writes to X
                // and Y are dropped before any lookup.
                object valueToStore = value is double dVal ? (int)dVal : value;
                if (lookup == "X") return;
                if (lookup == "Y") return;

                var findProp = GetType().GetProperty(lookup);
                if (findProp != null)
                {
                    findProp.SetValue(this, valueToStore);
                    return;
                }

                // Only a model property that already exists with a non-null value is overwritten;
                // any other key is silently ignored.
                var exProp = Properties[lookup];
                if (exProp != null) Properties[lookup] = valueToStore;
            }
        }

        public IGraphicObjectViewModel this[int index] => null;

        public object FindBy(string lookup)
        {
            // Returns the matching property object itself, not its value, or null when no name
            // matches.
            return Properties.FirstOrDefault(p => p.Name == lookup);
        }

        /// <summary>
        /// Name must be non-empty and contents and both accessors non-null; the event aggregator
        /// may be null, in which case no selection subscription is made.
        /// </summary>
        public AbstractToolChestContentsViewModel(
            string name,
            object contents,
            ISettingsAccessService settingAccessor,
            IScriptAccessService _scriptAccessor,
            IEventAggregator eventAggregator)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));
            if (contents == null)
                throw new ArgumentNullException(nameof(contents));
            if (settingAccessor == null)
                throw new ArgumentNullException("settingsService");
            if (_scriptAccessor == null)
                throw new ArgumentNullException("scriptAccessor");

            this.Name = name;
            this.Contents = contents;
            this.SettingAccessor = settingAccessor;
            this.ScriptAccessor = _scriptAccessor;

            // This must run after Name and SettingAccessor are assigned, because GetAddedFavorite
            // reads both of them.
            this.AddedFavorite = GetAddedFavorite();
            this.ActualWidth = 100;
            this.ActualHeight = 80;
            EventAggregator = eventAggregator;

            // Select does nothing here, so the command only has an effect when a subclass
            // overrides Select.
            SelectedCommand = new DelegateCommand(() => Select());

            // When another item publishes its selection, this item clears its own IsSelected
            // through SubscribeContentSelected.
            EventAggregator?.GetEvent<ContentSelected>()
                .Subscribe(SubscribeContentSelected);
        }

        public int ActualHeight { get; set; }

        public int ActualWidth { get; set; }

        public bool AddedFavorite
        {
            get { return _addedFavorite; }
            set
            {
                // Only the two derived enabled flags raise change notifications; AddedFavorite
                // itself does not.
                _addedFavorite = value;
                OnPropertyChanged(() => AddFavoriteEnabled);
                OnPropertyChanged(() => RemoveFavoriteEnabled);
            }
        }

        public virtual bool AddFavoriteEnabled
        {
            get { return AddFavoriteVisibility == Visibility.Visible && AddedFavorite != true; }
        }

        public Visibility AddFavoriteVisibility { get; protected set; }

        public string AdvancedEditExecutor { get; private set; }

        public object Contents { get; protected set; }

        public Visibility ContextMenuVisibility { get; protected set; }

        public string Group
        {
            get
            {
                // A Group entry that is a dictionary with a non-null "Name" supplies that name;
                // any other Group entry is used as its string form; when Settings or the key is
                // missing, the result is "No Group".
                if (group == null)
                {
                    group = string.Empty;
                    var settings = Settings;
                    var isDefined = settings != null && settings.ContainsKey("Group");
                    if (isDefined)
                    {
                        var groupObject = settings["Group"] as IDictionary<string, object>;
                        if (groupObject != null && groupObject["Name"] != null)
                        {
                            group = groupObject["Name"].ToString();
                        }
                        else
                        {
                            group = settings["Group"].ToString();
                        }
                    }
                    else
                    {
                        group = "No Group";
                    }
                }

                return group;
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                this.SetProperty(ref isSelected, value);
            }
        }

        public string Name { get; protected set; }

        public IPropertyCollection Properties => model?.Properties;

        public virtual bool RemoveFavoriteEnabled
        {
            get { return RemoveFavoriteVisibility == Visibility.Visible && AddedFavorite == true; }
        }

        public Visibility RemoveFavoriteVisibility { get; protected set; }

        public DelegateCommand SelectedCommand { get; set; }

        public IDictionary<string, object> Settings
        {
            get
            {
                if (settings == null)
                {
                    // Reads the "Settings" entry of the type's script and maps it to a dictionary.
                    settings = BelleroScript?["Settings"]?.Mapping();
                }

                return settings;
            }
        }

        protected virtual IScriptTable BelleroScript
        {
            get
            {
                // The path is resolved from the model type together with "Theme", "Default" and
                // the type again; nothing is cached, so every access resolves and fetches the
                // script anew.
                var filePath = ScriptFilePathHelper.GetBelleroScriptFilePath(this.model.Type, new[] { "Theme", "Default", model.Type });
                return filePath == null
                    ? null
                    : ScriptAccessor.Get(filePath, false);
            }
        }

        protected IEventAggregator EventAggregator { get; set; }

        protected dynamic Script
        {
            get
            {
                return this.model?.Script;
            }
        }

        protected IScriptAccessService ScriptAccessor { get; private set; }

        protected ISettingsAccessService SettingAccessor { get; private set; }

        public virtual void AddFavorite()
        {
            // The flag is re-read from the settings service rather than set to true, so it always
            // matches the stored favorites.
            SettingAccessor.AddFavorite(Name);
            this.AddedFavorite = GetAddedFavorite();
        }

        public virtual void AddObject()
        {
            AddObjectCore();
        }

        public bool CanAddGroupToToolChest()
        {
            // True only when the loaded Settings contain a "Group" key, whatever its value.
            var isDefined = Settings != null && Settings.ContainsKey("Group");
            return isDefined == true;
        }

        public virtual bool CheckDropAllowed()
        {
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Draw(DrawingContext dc)
        {
        }

        public virtual void DropObject()
        {
            AddObjectCore();
        }

        public bool GetAddedFavorite()
        {
            return SettingAccessor.GetFavorites().Contains(Name);
        }

        public virtual void Init()
        {
        }

        public virtual void RemoveFavorite()
        {
            SettingAccessor.RemoveFavorite(Name);
            this.AddedFavorite = GetAddedFavorite();
        }

        public virtual void Select()
        {
        }

        public virtual void Update()
        {
        }

        protected abstract void AddObjectCore();

        protected virtual void Dispose(bool disposing)
        {
            // Disposes the model and Contents only when they implement IDisposable.
            if (disposing)
            {
                (model as IDisposable)?.Dispose();
                (Contents as IDisposable)?.Dispose();
            }
        }

        protected int GetDesiredSize(IDictionary<string, object> data, int defaultValue, string key)
        {
            // Returns the parsed integer at the key or the default; for example {"Width": "120"}
            // gives 120, while "12.5" fails to parse and gives the default.
            if (data == null) return defaultValue;
            var size = 0;
            if (data.ContainsKey(key) && int.TryParse(data[key].ToString(), out size))
                return size;
            return defaultValue;
        }

        protected void SetBelleroBehaviorScript()
        {
            //Is Script available and does it have BTViewModel
            if (Script == null || !Script.ContainsKey("BTViewModel"))
            {
                // An empty table is used when the script has no BTViewModel, so ViewModel is
                // non-null after this call.
                altVM = NeoLuaHelper.CreateTable();
                return;
            }

            var pVM = Script["BTViewModel"] as IScriptTable;

            //BTViewModel must be a table
            if (pVM == null || pVM.IsTable() != true)
            {
                altVM = NeoLuaHelper.CreateTable();
                return;
            }

            // The script's own BTViewModel table is exposed only once it has been confirmed to be
            // a table.
            altVM = pVM;
        }

        protected void SubscribeContentSelected(ContentSelectedArgs args)
        {
            // Only a selected item reacts, and only when the published name differs from its own;
            // a null Name leaves it selected.
            if (IsSelected)
            {
                if (Name?.Equals(args.Name) == false)
                {
                    IsSelected = false;
                    // SetProperty has already notified the change, so this sends a second
                    // PropertyChanged for IsSelected.
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        private static IScriptTable State(IPropertyObject propObj, string lookup)
        {
            // Returns a function only when the model's script has a "State" entry and invoking it
            // with the model and the lookup yields a value of type "function"; any other outcome
            // returns null, so the indexer moves on to its next source.
            if (propObj == null) return null;

            var script = propObj.Script as IScriptTable;
            if (script == null) return null;

            if (!script.ContainsKey("State")) return null;

            var state = script.Invoke("State", propObj, lookup);
            if (state == null || state.Type() != "function") return null;

            return state;
        }
    }
}
