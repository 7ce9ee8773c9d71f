/*
 * Base view model for a tool: it holds id and visibility, selection and active flags with change
 * notification, default preferred size and location, and a command that hides it. It listens to
 * LocalizeDictionary so a language change re-raises DisplayName; the singleton keeps each Tool
 * reachable until Dispose removes that handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Interfaces;

using Microsoft.Practices.Prism.Mvvm;

using JaldeMex.BrandIdentity.Common.Commands;

using WPFLocalizeExtension.Engine;

namespace Bellero.Infrastructure.Helpers
{
    [ExcludeFromCodeCoverage]
    public class Tool : BindableBase, ITool
    {
        #region Fields
        private ICommand _closeCommand;

        private string id;

        private bool isSelected;

        private bool isVisible;

        private bool isActive;


        #endregion

        #region Constructors

        /// <summary>
        /// Defaults are a 250 by 500 size on the left, visible and active, with an empty id.
        /// </summary>
        public Tool()
        {
            PreferredHeight = 500;
            PreferredWidth = 250;
            PreferredLocation = PaneLocation.Left;
            isVisible = true;
            isActive = true;
            id = string.Empty;
            LocalizeDictionary.Instance.PropertyChanged += ApplicationLangiuageChanged;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Created on first access; closing only sets IsVisible false, nothing is disposed, and the
        /// command can always execute.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new RelayCommand(p =>
        {
            IsVisible = false;
        },
           p => true));

        /// <summary>
        /// Returns empty and ignores sets here; subclasses override it, and it is re-raised on each
        /// language change.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public string Id
        {
            get => id;
            // SetProperty raises PropertyChanged only when the value actually changes.
            set => SetProperty(ref id, value);
        }

        public bool IsActive
        {
            get => isActive;
            set => SetProperty(ref isActive, value);
        }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }

        public double PreferredHeight { get; protected set; }

        public PaneLocation PreferredLocation { get; protected set; }

        public double PreferredWidth { get; protected set; }
        #endregion

        #region Methods
        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
#pragma warning disable S1215 // "GC.SuppressFinalize" should not be called
            GC.SuppressFinalize(this);
#pragma warning restore S1215 // "GC.SuppressFinalize" should not be called
        }
        #endregion

        #region Private Methods
        private void ApplicationLangiuageChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change of the dictionary raises DisplayName, not only a culture change.
            OnPropertyChanged("DisplayName");
        }
        /// <summary>
        /// The handler is removed whatever disposing is; removing an absent handler does nothing,
        /// so a second Dispose changes nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            LocalizeDictionary.Instance.PropertyChanged -= ApplicationLangiuageChanged;
        }
        #endregion
    }
}
