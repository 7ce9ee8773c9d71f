/*
 * Holds the state of the cross-reference search panel: the chosen source type, the tree of scopes
 * allowed for it, a tri-state select-all flag, security-level comparison inputs, array-indirect
 * choices and the queue of search results. Setting SelectedSourceType to a different item disposes
 * the old scope items. It then rebuilds the tree from ScopeFactory, always starting with the
 * Screens and Contents groups, and resets select-all to true. Check states move between parents,
 * children and the select-all flag through SelectAllSelected, ScopeTypeSelected and
 * SelectChildScopes. The constructor must create ScopeTypeItems and the ScopeFactory before it
 * assigns SelectedSourceType, because that setter walks and rebuilds the scope list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure.Constants;
using Bellero.Modules.CrossReference.Helper;
using Bellero.PropertyInspector.ViewModels.PropertyMarkerMenuItems;
using Microsoft.Practices.Prism.Mvvm;
using Bellero.Infrastructure.SearchUtility;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.CrossReference.ViewModels
{
    public class CrossReferenceModel : BindableBase, IDisposable
    {
        /// <summary>
        /// Joins the expression and the level in SecurityLevelSearchText, so "&gt;=" with level 3
        /// gives "&gt;=?3".
        /// </summary>
        private const string Separator = "?";

        private readonly ILocalizationFactory _localizationFactory;

        private readonly ScopeFactory _scopeFactory;
        private List<ArrayIndirectModel> _arrayIndirectList;
        private bool _isArrayIndirect;
        private bool _isDirectTextSelected;
        private bool _isSecurityLevelSelected;
        private ObservableCollection<ScopeTypeItem> _scopeTypeItems;

        private MessageQueue<CrossReferenceItemViewModel> _searchedData;
        private string _searchedSelectedType;

        /// <summary>
        /// Tri-state flag: true or false means every top-level scope has that state, and null means
        /// the states are mixed.
        /// </summary>
        private bool? _selectAllSelected;

        private ArrayIndirectModel _selectedArrayIndirectText;

        private string _selectedExpression;

        private int _selectedSecurityLevel;

        private IPropertyMarkerMenuItem _selectedSourceMenu;

        public CrossReferenceModel(ILocalizationFactory localizationFactory)
        {
            _localizationFactory = localizationFactory;
            // Created only to read its menu list; the factory itself is not kept.
            SourceFactory sourceFactory = new SourceFactory();
            SupportedSourceTypes = sourceFactory.SupportedBindingMarkerMenuItems;
            // Must exist before SelectedSourceType is assigned, because that setter iterates and
            // disposes the current items.
            ScopeTypeItems = new ObservableCollection<ScopeTypeItem>();
            _scopeFactory = new ScopeFactory();
            // With the nine items from SourceFactory, this selects the variable item. That choice
            // builds its scope tree through ScopeFactory's "Variable" entry.
            SelectedSourceType = SupportedSourceTypes?.First();

            SelectAllSelected = true;
            SupportedSourceTypesForReplace = new ObservableCollection<IPropertyMarkerMenuItem>();
            // Defaults to "==", the first operator in SecurityLevelExpressions.
            _selectedExpression = SecurityLevelExpressions.First();
        }

        /// <summary>
        /// The assigned list must not be null, because Any is called on it. IsArrayIndirect becomes
        /// true when the list has at least one entry and false when it is empty.
        /// </summary>
        public List<ArrayIndirectModel> ArrayIndirectList
        {
            get { return _arrayIndirectList; }
            set
            {
                _arrayIndirectList = value;
                if (ArrayIndirectList.Any())
                {
                    IsArrayIndirect = true;
                }
                else
                {
                    IsArrayIndirect = false;
                }

                OnPropertyChanged("ArrayIndirectList");
            }
        }

        public bool IsArrayIndirect
        {
            get { return _isArrayIndirect; }
            set
            {
                _isArrayIndirect = value;
                OnPropertyChanged("IsArrayIndirect");
            }
        }
        public bool IsDirectTextSelected
        {
            get { return _isDirectTextSelected; }
            set { SetProperty(ref _isDirectTextSelected, value); }
        }

        public bool IsSecurityLevelSelected
        {
            get { return _isSecurityLevelSelected; }
            set { SetProperty(ref _isSecurityLevelSelected, value); }
        }

        public ObservableCollection<ScopeTypeItem> ScopeTypeItems
        {
            get { return _scopeTypeItems; }
            set
            {
                _scopeTypeItems = value;
                OnPropertyChanged("ScopeTypeItems");
            }
        }

        public MessageQueue<CrossReferenceItemViewModel> SearchedData
        {
            get { return _searchedData; }
            set { SetProperty(ref _searchedData, value); }
        }

        public string SearchedSelectedType
        {
            get { return _searchedSelectedType; }
            set { SetProperty(ref _searchedSelectedType, value); }
        }

        public List<string> SecurityLevelExpressions
        {
            // Returns a new list on each read. Its order sets the default operator "==" used by
            // the constructor.
            get { return new List<string> { "==", "!=", ">", "<", "<=", ">=" }; }
        }

        public string SecurityLevelSearchText
        {
            get
            {
                // Formats with the invariant culture, so the level's digits do not depend on the
                // current culture.
                return FormattableString.Invariant($"{SelectedExpression}{Separator}{SelectedSecurityLevel}");
            }
        }

        /// <summary>
        /// A non-null value is copied to every top-level scope, and then each item's children are
        /// synchronized through SelectChildScopes. A null value only records the mixed state and
        /// leaves the items untouched.
        /// </summary>
        public bool? SelectAllSelected
        {
            get { return _selectAllSelected; }
            set
            {
                _selectAllSelected = value;

                if (_selectAllSelected != null)
                {
                    foreach (var scopeTypeItem in ScopeTypeItems)
                    {
                        if (_selectAllSelected != null)
                            scopeTypeItem.SelectedScopeType = (bool)_selectAllSelected;
                        SelectChildScopes(scopeTypeItem);
                    }
                }
                OnPropertyChanged("SelectAllSelected");
            }
        }

        /// <summary>
        /// Unchecks the previous entry and checks the new one, so at most one entry stays checked.
        /// The new value must not be null because IsChecked is set on it.
        /// </summary>
        public ArrayIndirectModel SelectedArrayIndirectText
        {
            get { return _selectedArrayIndirectText; }
            set
            {
                var previousValue = _selectedArrayIndirectText;
                var newValue = value;
                _selectedArrayIndirectText = value;
                if (previousValue != null)
                    previousValue.IsChecked = false;

                newValue.IsChecked = true;

                OnPropertyChanged("SelectedArrayIndirectText");
            }
        }

        public string SelectedExpression
        {
            get { return _selectedExpression; }
            set { SetProperty(ref _selectedExpression, value); }
        }

        public int SelectedSecurityLevel
        {
            get { return _selectedSecurityLevel; }
            set { SetProperty(ref _selectedSecurityLevel, value); }
        }

        public IPropertyMarkerMenuItem SelectedSourceType
        {
            get { return _selectedSourceMenu; }
            set
            {
                // Compares by reference. Assigning the already selected item keeps the current
                // tree and selections and only refreshes the notifications and flags below.
                var isSameSource = _selectedSourceMenu == value;
                _selectedSourceMenu = value;
                var selectedSourceText = value?.Type;

                // The language-table-ID item is mapped to the "LanguageID" key in ScopeFactory
                // instead of using its own Type text.
                if (_selectedSourceMenu is LanguageTableIdMenuItemViewModel)
                    selectedSourceText = "LanguageID";

                if (isSameSource == false)
                {
                    foreach (var scopeTypeItem in ScopeTypeItems)
                    {
                        scopeTypeItem.Dispose();
                    }

                    // Bound views first see null and then the new collection; the old items have
                    // already been disposed.
                    ScopeTypeItems = null;
                    // An empty list is used when the source type has no entry in ScopeFactory.
                    ScopeTypeItems = GetSupportedScopeTypes(selectedSourceText) ?? new ObservableCollection<ScopeTypeItem>();
                    // A fresh tree starts fully selected, and this also checks the first child of
                    // every group through SelectChildScopes.
                    SelectAllSelected = true;
                }

                OnPropertyChanged("SelectedSourceType");


                // These flags test the item's own Type text, not the "LanguageID" override, and
                // they are updated on every assignment.
                IsSecurityLevelSelected = SelectedSourceType?.Type == "SecurityLevel";
                IsDirectTextSelected = SelectedSourceType?.Type == "DirectText";
            }
        }
        
        public IEnumerable<IPropertyMarkerMenuItem> SupportedSourceTypes { get; }

        public ICollection<IPropertyMarkerMenuItem> SupportedSourceTypesForReplace { get; }

        /// <summary>
        /// Runs after a scope's check box changes. Checking a child also checks its parent, and
        /// unchecking any scope first marks select-all as mixed. If every top-level item now
        /// matches the changed item's state, select-all is set to that state, which copies it to
        /// all items. For example, if the last unchecked top-level item is checked, all five become
        /// true and select-all becomes true. Otherwise select-all stays null. Last, the changed
        /// item's own children are synchronized.
        /// </summary>
        public void ScopeTypeSelected(ScopeTypeItem selectedScopeItem)
        {
            if ((selectedScopeItem.SelectedScopeType) && selectedScopeItem.ParentScope != null)
                selectedScopeItem.ParentScope.SelectedScopeType = true;

            if (!(selectedScopeItem.SelectedScopeType))
                SelectAllSelected = null;

            // The count covers only top-level items, even when the changed item is a child; the
            // child's state is compared against its parent's level.
            if (ScopeTypeItems.Count() == GetSelectedUnselectedScopeItems(selectedScopeItem.SelectedScopeType))
            {
                SelectAllSelected = selectedScopeItem.SelectedScopeType;
            }
            else
            {
                SelectAllSelected = null;
            }

            SelectChildScopes(selectedScopeItem);
        }

        /// <summary>
        /// Routes the choice through SelectedArrayIndirectText, which unchecks the previous entry.
        /// </summary>
        internal void ArrayIndirectSelected(ArrayIndirectModel selectedData)
        {
            SelectedArrayIndirectText = selectedData;

        }

        /// <summary>
        /// Counts only the top-level items whose SelectedScopeType equals value; children are not
        /// included.
        /// </summary>
        private int GetSelectedUnselectedScopeItems(bool value)
        {
            int selectedScopeItemCount = 0;
            foreach (var scopeTypeItem in ScopeTypeItems)
            {
                if (scopeTypeItem.SelectedScopeType == value)
                    selectedScopeItemCount++;
            }
            return selectedScopeItemCount;
        }

        /// <summary>
        /// Returns null for a source type that has no ScopeFactory entry, which the caller replaces
        /// with an empty list. Returns an empty collection for a null source type. Otherwise the
        /// Screens and Contents groups come first, then one leaf item per mapped scope, with
        /// AllScripts expanded into a Scripts group. For example, "GraphicObject" gives Screens,
        /// Contents and Project.
        /// </summary>
        private ObservableCollection<ScopeTypeItem> GetSupportedScopeTypes(string selectedSourceType)
        {
            ObservableCollection<ScopeTypeItem> scopeTypeItems = new ObservableCollection<ScopeTypeItem>();
            if (selectedSourceType != null)
            {
                var targetScopeTypes = _scopeFactory.GetSupportedScope(selectedSourceType);

                if (targetScopeTypes == null)
                    return null;

                LoadScreenAndContentScopeTypes(scopeTypeItems);
                foreach (var targetScopeType in targetScopeTypes)
                {
                    // Compares the enum name as text, so only the AllScripts value becomes a group
                    // and all other values become leaf items.
                    if (targetScopeType.ToString() == "AllScripts")
                        LoadScriptScopeTypes(scopeTypeItems);
                    else
                    {
                        var scopeType = CrossReferenceInstanceHelper.GetScopeTypeItemInstance(_localizationFactory, targetScopeType, ControlType.None);
                        scopeTypeItems.Add(scopeType);
                    }
                }
            }

            return scopeTypeItems;
        }

        /// <summary>
        /// Builds two group items, each with two child options. The first child of each group is
        /// the one checked by default when the group is checked.
        /// </summary>
        private void LoadScreenAndContentScopeTypes(ObservableCollection<ScopeTypeItem> scopeTypeItems)
        {
            var screenScopeType = CrossReferenceInstanceHelper.GetScopeTypeItemInstance("Screens", "SCOPE_SCREENS", _localizationFactory, ControlType.None, new List<ScopeTypeItem>
            {
                CrossReferenceInstanceHelper.GetScopeTypeItemInstance(_localizationFactory, TargetScope.ScreenName, ControlType.RadioButtonWithText),
                CrossReferenceInstanceHelper.GetScopeTypeItemInstance(_localizationFactory, TargetScope.ScreenId, ControlType.RadioButtonWithNumeric)
            });
            scopeTypeItems.Add(screenScopeType);

            var contentScopeType = CrossReferenceInstanceHelper.GetScopeTypeItemInstance("Contents", "SCOPE_CONTENTS", _localizationFactory, ControlType.None, new List<ScopeTypeItem>
            {
                CrossReferenceInstanceHelper.GetScopeTypeItemInstance(_localizationFactory, TargetScope.ContentName, ControlType.RadioButtonWithText),
                CrossReferenceInstanceHelper.GetScopeTypeItemInstance(_localizationFactory, TargetScope.ContentNamePath, ControlType.RadioButtonWithNumeric)
            });
            scopeTypeItems.Add(contentScopeType);
        }

        /// <summary>
        /// Builds the Scripts group with four child options; Project is first and so is the default
        /// child.
        /// </summary>
        private void LoadScriptScopeTypes(ObservableCollection<ScopeTypeItem> scopeTypeItems)
        {
            var scriptsScopeType = CrossReferenceInstanceHelper.GetScopeTypeItemInstance("Scripts", "SCOPE_SCRIPTS", _localizationFactory, ControlType.None, new List<ScopeTypeItem>
            {
                CrossReferenceInstanceHelper.GetScopeTypeItemInstance(_localizationFactory, TargetScope.Project, ControlType.RadioButtonWithText),
                CrossReferenceInstanceHelper.GetScopeTypeItemInstance(_localizationFactory, TargetScope.ScriptName, ControlType.RadioButton),
                CrossReferenceInstanceHelper.GetScopeTypeItemInstance(_localizationFactory, TargetScope.ScriptNumber, ControlType.RadioButtonWithNumeric),
                CrossReferenceInstanceHelper.GetScopeTypeItemInstance(_localizationFactory, TargetScope.ScriptNamePath, ControlType.RadioButtonWithNumeric)
            });
            scopeTypeItems.Add(scriptsScopeType);
        }


        /// <summary>
        /// Acts only on direct children and does not recurse. A checked group with no checked child
        /// gets its first child checked. An unchecked group has every child unchecked.
        /// </summary>
        private void SelectChildScopes(ScopeTypeItem selectedScopeItem)
        {
            if (selectedScopeItem.ChildScopes != null)
            {
                if (selectedScopeItem.SelectedScopeType )
                {
                    if (!selectedScopeItem.ChildScopes.Any(childScope => childScope.SelectedScopeType))
                        selectedScopeItem.ChildScopes.First().SelectedScopeType = true;
                }
                else
                {
                    foreach (var childScopeItem in selectedScopeItem.ChildScopes)
                        childScopeItem.SelectedScopeType = false;
                }                
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The scope items and the result rows are disposed only inside this branch, that is, only
        /// when SearchedData has been set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (SearchedData != null)
                {
                    foreach (var scopeTypeItem in ScopeTypeItems)
                        scopeTypeItem.Dispose();

                    foreach (var searchedData in SearchedData.Messages)
                        searchedData.Dispose();

                    SearchedData.Dispose();
                }
            }
        }
    }
}
