/*
 * Enum property editor for a frames setting. When the selected enum value converts to
 * CustomFrameFormat, it opens a modal frames dialog and writes the edited frame list back to the
 * "CommOpt.Frames" property. Setting or refreshing Value re-announces IsCustomSetting so that
 * bindings follow whether the custom format is chosen. The edit command first checks that an
 * editor is open and that the selected objects still exist. The dialog size is held in static
 * fields, so every instance reopens it at the last size the window had while not maximized.
 */
namespace Bellero.Modules.SystemArchitecture.Views.PropertyInspector
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;

    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.Events;
    using Bellero.Core.Localization;
    using Bellero.Core.PropertyInspector;
    using Bellero.Core.TabManagement;
    using Bellero.Modules.SystemArchitecture.ViewModels;
    using Bellero.Shared.Extensions;
    using Bellero.UI.Shared.Common;

    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.SystemArchitecture;

    using Prism.Events;

    using LocalizationTextProvider = Bellero.Core.Localization.LocalizationTextProvider;

    public class FramesEnumPropertyEditorItem : EnumPropertyEditorItem
    {
        /// <summary>
        /// Numeric form of the enum value that marks the custom frame format and opens the frames
        /// editor.
        /// </summary>
        private const int CustomFrameFormat = 1;

        /// <summary>
        /// Shared by all instances. It starts at 800 by 450 and is overwritten after each dialog,
        /// unless the window was maximized or could not be found.
        /// </summary>
        private static double _windowWidth = 800;
        private static double _windowHeight = 450;

        public FramesEnumPropertyEditorItem(PropertyEditorItemContext propertyEditorItemContext)
            : base(propertyEditorItemContext, true)
        {
            this.EditCommand = new DelegateCommand(this.OnExecuteEdit);
        }

        public bool IsCustomSetting
        {
            get
            {
                // A null Value or one that is not an EnumDisplayValue gives null through the ?.
                // chain, and null never equals 1, so the property reads false.
                var numberValue = (this.Value as EnumDisplayValue)?.Value.TryConvertToNumber<int>();
                return numberValue == CustomFrameFormat;
            }
        }

        public DelegateCommand EditCommand { get; }

        public override object Value
        {
            get => base.Value;
            set
            {
                base.Value = value;

                if (value is EnumDisplayValue enumDisplayValue)
                {
                    var numberValue = enumDisplayValue.Value.TryConvertToNumber<int>();
                    if (numberValue == CustomFrameFormat)
                    {
                        // Choosing the custom entry opens the dialog at once. Passing true lets
                        // OnExecuteEdit continue even while ApplicationContext.IsExecutingCommand
                        // is set.
                        this.EditCommand.Execute(true);
                    }
                }

                // Raised on every assignment, whether or not the custom state actually changed.
                this.OnPropertyChanged(nameof(this.IsCustomSetting));
            }
        }

        public override void RefreshValue()
        {
            base.RefreshValue();
            // IsCustomSetting is derived from Value, so it is re-announced after the base reloads
            // the value.
            this.OnPropertyChanged(nameof(this.IsCustomSetting));
        }

        protected override IList<string> PreparePropertiesToRefreshOnChange(PropertyEditorItem sourcePropertyItem)
        {
            var propertiesToRefresh = base.PreparePropertiesToRefreshOnChange(sourcePropertyItem);

            // IsCustomSetting is added to the refresh list only when the source item's custom
            // state differs from this item's.
            if (this.IsCustomSetting != sourcePropertyItem.Cast<FramesEnumPropertyEditorItem>().IsCustomSetting)
            {
                propertiesToRefresh.Add(nameof(this.IsCustomSetting));
            }

            return propertiesToRefresh;
        }

        private async void OnExecuteEdit(object args)
        {
            var editor = AppContextProvider.CurrentEditor;
            if (editor == null)
            {
                return;
            }

            // Assumes at least one selected object, because the type of the first is used for all
            // ids. If there is no editor, or the objects no longer exist, nothing is shown.
            var ids = this.Context.PropertyObjects.Select(p => p.UniqueId).ToList();
            var editorResult = await editor.DoesObjectsExistAsync(this.Context.PropertyObjects[0].Type, ids).ConfigureAwait(true);

            if (!editorResult)
            {
                return;
            }

            // While a command is executing, only a call whose argument is the bool true, as sent
            // by the Value setter, may go on. Other arguments, including null, return here.
            if (ApplicationContext.IsExecutingCommand && !(args is bool flag && flag))
            {
                return;
            }

            if (this.ShowFramesEditorDialog() is FramesDialogResult dialogResult)
            {
                // Frames are written only if the dialog was confirmed and returned at least one
                // frame. Cancelling or returning an empty list leaves the property unchanged.
                if (dialogResult.DialogResult == true && dialogResult.Frames != null && dialogResult.Frames.Count > 0)
                {
                    await this.SetValueAsync("CommOpt.Frames", dialogResult.Frames).ConfigureAwait(true);
                }
            }
        }

        private FramesDialogResult ShowFramesEditorDialog()
        {
            var propertyObject = this.Context.PropertyObjects[0];
            // The dialog edits the CommOpt.Frames list of the first selected object, cast to
            // IListProperty.
            var viewModel = new FramesViewModel((IListProperty)propertyObject.GetProperty("CommOpt.Frames"), propertyObject);
            var view = new FramesView
            {
                DataContext = viewModel
            };

            var viewInfo = new DialogViewInfo(
                view,
                viewModel,
                new DialogOptions
                {
                    ResizeMode = ResizeMode.CanResizeWithGrip,
                    SizeToContent = SizeToContent.Manual,
                    Width = _windowWidth,
                    Height = _windowHeight,
                    DialogTitle = LocalizationTextProvider.Default.GetLocalizedText(
                        "Bellero.PropertyInspector.Localization", "PI_MB_FC_TITLE")
                });

            var dialogService = UIServiceProvider.Instance.Resolve<IDialogService>();
            var dialogResult = dialogService.ShowDialog(viewInfo, Application.Current.MainWindow);

            // The size is read after the modal dialog returns. UpdateWindowSize leaves the stored
            // size alone when no window is found or the window was maximized.
            UpdateWindowSize(view);

            return dialogResult as FramesDialogResult;
        }

        private static void UpdateWindowSize(FramesView framesView)
        {
            var window = Window.GetWindow(framesView);
            // A maximized size is not stored, so the next dialog opens at the last normal window
            // size instead of full-screen dimensions.
            if (window == null || window.WindowState == WindowState.Maximized)
            {
                return;
            }

            _windowWidth = window.ActualWidth;
            _windowHeight = window.ActualHeight;
        }
    }
}
