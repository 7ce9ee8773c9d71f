/*
 * Represents one selectable entry in the cross-reference scope tree, with a display text, a
 * control type, a selection flag and optional child entries that link back to their parent. The
 * display text is looked up through the localization factory. The key is a fixed prefix plus
 * either an explicit localization key or the description attribute of a TargetScope value, and the
 * text falls back to Name when no text is found. UpdateDisplayText repeats that lookup with the
 * same rule. Dispose cascades to the children and drops the localization factory, so later lookups
 * fall back to Name.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Microsoft.Practices.Prism.Mvvm;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.CrossReference
{
    public class ScopeTypeItem : BindableBase, IDisposable
    {
        /// <summary>
        /// A null or empty key makes UpdateDisplayText derive the text from _targetScope instead of
        /// from this key.
        /// </summary>
        private string _localizationKey = null;
        private TargetScope _targetScope;
        private string _displayText;
        private ILocalizationFactory _localizationFactory;
        /// <summary>
        /// Starts at 1; the SelectedId setter keeps it within 1 to 19999.
        /// </summary>
        private int _selectedId = 1;
        private bool _selectedScopeType;

        public ScopeTypeItem(TargetScope targetScope, ControlType type,  ILocalizationFactory localizationFactory)
        {
            _targetScope = targetScope;
            _localizationFactory = localizationFactory;
            Type = type;
            DisplayText = GetEnumDisplayText(EnumHelper.GetEnumDescriptionAttributeValue(targetScope));
            Name = targetScope.ToString();
        }

        /// <summary>
        /// Takes a TargetScope from a different namespace and uses no localization, so the display
        /// text is the plain enum name.
        /// </summary>
        public ScopeTypeItem(Domain.Core.Common.TargetScope targetScope)
        {
            Name = targetScope.ToString();
            DisplayText = Name;
        }

        /// <summary>
        /// Passes the name as the localization key together with a null factory, so the lookup
        /// returns null and the display text is the name itself.
        /// </summary>
        public ScopeTypeItem(string name, IList<ScopeTypeItem> scopes)
            : this(name, name, null, ControlType.RadioButton, scopes)
        {
        }

        public ScopeTypeItem(string name, string localizationKey, ILocalizationFactory localizationFactory, ControlType type, IList<ScopeTypeItem> scopes)
        {
            Name = name;
            _localizationKey = localizationKey;
            _localizationFactory = localizationFactory;
            ChildScopes = scopes;
            Type = type;

            // Links each child back to this item so that checking a child can also check its
            // parent in CrossReferenceModel.ScopeTypeSelected.
            if (scopes != null)
            {
                foreach (var scopeTypeItem in scopes)
                {
                    scopeTypeItem.ParentScope = this;
                }
            }

            // If the factory is null or has no text for the key, the raw name is shown, for
            // example "Screens" for key "SCOPE_SCREENS".
            DisplayText = GetLocalizedDisplayText(localizationKey) ?? name;
        }

        public IList<ScopeTypeItem> ChildScopes { get; set; }

        public string DisplayText
        {
            get { return _displayText; }
            set
            {
                _displayText = value;
                OnPropertyChanged("DisplayText");
            }
        }

        public string Name { get; }

        public ScopeTypeItem ParentScope { get; set; }

        public int SelectedId
        {
            get
            {
                return _selectedId;
            }

            set
            {
                // A value outside 1 to 19999, such as 0 or 20000, keeps the previous value. The
                // change notification is still raised, so a bound view reads back and shows the
                // kept value.
                if (value > 0 && value <= 19999)
                {
                    _selectedId = value;
                }

                OnPropertyChanged(nameof(SelectedId));
            }
        }

        public bool SelectedScopeType
        {
            get
            {
                return this._selectedScopeType;
            }

            set
            {
                this._selectedScopeType = value;
                this.OnPropertyChanged(nameof(this.SelectedScopeType));
            }
        } 

        public ControlType Type { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Chooses the same source as the constructor that built the item: the explicit key when
        /// one was given, otherwise the enum description of _targetScope.
        /// </summary>
        public void UpdateDisplayText()
        {
            if (!string.IsNullOrEmpty(_localizationKey))
                DisplayText = GetLocalizedDisplayText(_localizationKey) ?? this.Name;
            else
                DisplayText = GetEnumDisplayText(EnumHelper.GetEnumDescriptionAttributeValue(_targetScope));
        }

        /// <summary>
        /// Disposes children recursively. ParentScope links and the selection state are left as
        /// they are.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _localizationFactory = null;
                if (ChildScopes != null)
                {
                    foreach (var childScope in ChildScopes)
                    {
                        childScope.Dispose();
                    }
                }
            }
        }


        private string GetEnumDisplayText(string key)
        {
            return GetLocalizedDisplayText(key) ?? this.Name;
        }

        /// <summary>
        /// Concatenates the module's localization prefix with the key. A null factory gives null,
        /// which callers replace with Name.
        /// </summary>
        private string GetLocalizedDisplayText(string localizationKey)
        {
            return _localizationFactory?.GetLocalizedValue<string>(Localization.CrossReferenceLocalizationAssembly + localizationKey);
        }
    }
}
