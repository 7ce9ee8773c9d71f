/*
 * Drives a toolbar combo box that picks the current state, ids 0 to 255, by localized display
 * text. LoadStates rebuilds both the auto-completion list and a map from display text to id. It
 * runs again with DependencyProvider.CurrentState whenever the localization dictionary raises
 * PropertyChanged. Text is committed when the drop-down closes or the box loses focus. A known
 * text sets DependencyProvider.CurrentState, and unknown text snaps the box back to the current
 * state's text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Bellero.Core;
using Bellero.Core.Localization;
using Bellero.Shared.Extensions;
using Domain.Core.Intellisense;
using BRASANO.Core.Contracts;
using WPFLocalizeExtension.Engine;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ScreenDesignStatesToolBarViewModel : BindableBase
    {
        /// <summary>
        /// Maps each display text to its state id. CommitState uses it to check typed text, and
        /// LoadStates replaces it on every rebuild.
        /// </summary>
        private Dictionary<string, int> _idsByDisplayName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private string _selectedState;
        private AutoCompletionCollection _states;
        private bool _isDropDown;

        public ScreenDesignStatesToolBarViewModel()
        {
            StateChangeCommand = new DelegateCommand(OnLostFocus);
            // Starts with state 0 selected whatever DependencyProvider.CurrentState holds. Later
            // language changes reload using the current state.
            LoadStates(0);
            LocalizeDictionary.Instance.PropertyChanged += OnApplicationLanguageChanged;
        }

        /// <summary>
        ///     The Change state command associated to the 'LostFocus' event of the combobox as BindingCommand.
        /// </summary>
        public DelegateCommand StateChangeCommand { get; }

        /// <summary>
        ///     Gets the list of all states.
        /// </summary>
        public AutoCompletionCollection States
        {
            get => _states;
            private set => SetProperty(ref _states, value);
        }

        public string SelectedState
        {
            get => _selectedState;
            set => SetProperty(ref _selectedState, value);
        }

        public bool IsDropDown
        {
            get => _isDropDown;
            set
            {
                // Commits only when the value actually changes to false, which is when the
                // drop-down closes.
                if (SetProperty(ref _isDropDown, value) && !value)
                {
                    CommitState();
                }
            }
        }

        private void LoadStates(int selectedState)
        {
            // The new dictionary uses the default case-sensitive comparer, so typed text must
            // match a display text's case exactly.
            _idsByDisplayName = new Dictionary<string, int>();
            string kState = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "CBX_STATE_ITEM");
            string kStateOn = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "CBX_STATE_ITEM_ON");
            string kStateOff = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "CBX_STATE_ITEM_OFF");

            AutoCompletionCollection states = new AutoCompletionCollection(new AutoCompletionInfo(string.Empty, string.Empty, ContextType.Languages));
            // Only states 0 and 1 get the off and on suffix, in the form state text, number, then
            // the suffix in parentheses.
            var state0 = CreateAutoCompletionItem(string.Format(CultureInfo.InvariantCulture, "{0} 0 ({1})", kState, kStateOff));
            var state1 = CreateAutoCompletionItem(string.Format(CultureInfo.InvariantCulture, "{0} 1 ({1})", kState, kStateOn));
            states.Add(state0);
            states.Add(state1);

            _idsByDisplayName[state0.DisplayText] = 0;
            _idsByDisplayName[state1.DisplayText] = 1;

            //// Needed because the system always has 2 states by default.
            if (selectedState == 0)
            {
                SelectedState = state0.DisplayText;
            }
            else if (selectedState == 1)
            {
                SelectedState = state1.DisplayText;
            }

            // Range(2, 254) yields 2 through 255, giving 256 entries with ids 0 to 255. A
            // selectedState outside that range leaves SelectedState unchanged.
            Enumerable.Range(2, 254).ForEach(
                x =>
                {
                    string kStateNumber = string.Format(CultureInfo.InvariantCulture, "{0} {1}", kState, x);
                    var state = CreateAutoCompletionItem(kStateNumber);
                    states.Add(state);
                    _idsByDisplayName[state.DisplayText] = x;
                    if (selectedState == x)
                    {
                        SelectedState = state.DisplayText;
                    }
                });

            // Assigned last, so bindings see the finished list in a single change.
            States = states;
        }

        private static AutoCompletionItem CreateAutoCompletionItem(string value)
        {
            return new AutoCompletionItem(value, string.Empty, Kind.Property, value);
        }

        private void OnApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            LoadStates(DependencyProvider.CurrentState);
        }

        private void OnLostFocus(object arg)
        {
            CommitState();
        }

        private void CommitState()
        {
            // Text missing from the map, such as a partial entry, is replaced by the current
            // state's text. First needs CurrentState to be one of the loaded ids.
            if (!_idsByDisplayName.ContainsKey(_selectedState))
            {
                var item = _idsByDisplayName.First(x => x.Value == DependencyProvider.CurrentState);
                SelectedState = item.Key;
            }
            else
            {
                DependencyProvider.CurrentState = _idsByDisplayName[_selectedState];
            }
        }
    }
}
