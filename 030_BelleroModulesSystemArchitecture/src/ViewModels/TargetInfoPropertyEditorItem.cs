/*
 * Shows a project's target in the property inspector as series, model, resolution and orientation,
 * read live from the first property object, and offers a command that opens the target change
 * dialog. When the dialog ends with OK, the chosen series, model and resolution are applied to the
 * current project through the target service, and the project's undo/redo stack is cleared. The
 * editor then raises change notifications so bindings reread every displayed value.
 */
using System.ComponentModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Prism.Commands;
using Domain.Core.SystemArchitecture;
using System.Linq.Expressions;
using Domain.Core.PropertySystem;
using System.Windows;
using System.Text;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class TargetInfoPropertyEditorItem : StructPropertyEditorItem
    {
        /// <summary>
        /// Static, so one command instance serves every editor; the editor to refresh is passed as
        /// the command parameter.
        /// </summary>
        public static ICommand ShowTargetChangeDialogCommand { get; } =
            new DelegateCommand<PropertyEditorItem>(propertyEditorItem => OnShowTargetChange(propertyEditorItem));

        private readonly ITargetProvider _targetProvider;

        public TargetInfoPropertyEditorItem(PropertyEditorItemContext editorItemContext)
            : base(editorItemContext)
        {
            _targetProvider = UIServiceProvider.Instance.GetDomainService<ITargetProvider>();
        }

        private Target Target
        {
            get
            {
                // Only the first property object is read, and it is cast to Target on every
                // access.
                return Context.PropertyObjects[0].Cast<Target>();
            }
        }

        //Exposed property for binding, do not make them constants
        public bool IsModelVisible { get { return Series != null && Series != Defines.PcDisplayName; } }
        /// <summary>
        /// A display name, not the raw series key; IsModelVisible compares it with PcDisplayName.
        /// </summary>
        public string Series
        {
            get
            {
                return _targetProvider.GetSeriesDisplayInfo(Target.Series).DisplayName;
            }
        }

        public string Model
        {
            get
            {
                return _targetProvider.GetModelDisplayInfo(Target.Series, Target.Model).DisplayName;
            }
        }

        public TargetResolution Resolution
        {
            get
            {
                // First throws if no resolution DisplayValue equals the target's stored
                // Resolution.
                return Target.TargetDeviceInfo.Resolutions.First(r => r.DisplayValue == Target.Resolution);
            }
        }

        public string Orientation
        { 
            get 
            {
                // Any orientation other than Landscape is shown as portrait.
                string orientationText = Target.Orientation == ScreenOrientation.Landscape ? "PI_Landscape" : "PI_Portrait";
                return base.Localize(orientationText, null); 
            } 
        }

        private static async Task OnShowTargetChange(PropertyEditorItem propertyEditorItem)
        {
            if (propertyEditorItem == null)
            {
                return;
            }

            // Resumes on the captured context so that RefreshValue runs there, and only when the
            // target was actually changed.
            if (await ShowTargetChangeDialogAndChangeTarget().ConfigureAwait(true))
            {
                propertyEditorItem.RefreshValue();
            }
        }

        // Exposed internal static method used to change the Target of project
        internal static async Task<bool> ShowTargetChangeDialogAndChangeTarget()
        {
            IDialogService dialogService = UIServiceProvider.Instance.Resolve<IDialogService>();
            DialogOptions dialogOptions = new DialogOptions
            {
                DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization", "LBL_TARGT_CHANGE"),
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
            };

            // A result that is not a TargetDialogContext, or a DialogResult of false or null,
            // counts as cancel.
            if (!(dialogService.ShowDialog(SystemArchitectureScreenController.TargetChangePopupContentViewModelDialogCompositionKey, Application.Current.MainWindow, dialogOptions) is TargetDialogContext context) || context.DialogResult != true)
            {
                return false;
            }

            // With no open project nothing is changed and false is returned.
            var storeInfo = GetProjectStoreInfo();
            if (storeInfo == null)
            {
                return false;
            }

            await UIServiceProvider.Instance.Resolve<IServiceClientFactory>().GetInstance<Domain.Core.TargetManagement.ITargetService>(storeInfo)
                       .ChangeTargetAsync(context.Series, context.Model, context.Resolution).ConfigureAwait(true);
            // Cleared after the change so that undo cannot step back across it.
            ClearProjectUndoStack();
            return true;
        }

        protected override string GetDisplayNameOverride()
        {
            ILocalizationTextProvider provider = Context.LocalizationProvider ?? LocalizationTextProvider.Default;
            // Falls back to the default localization assembly when LocalizationAssembly is null or
            // empty.
            string assembly = this.LocalizationAssembly?.Length > 0 ? this.LocalizationAssembly : "Bellero.PropertyInspector.Localization";
            var stringBuilder = new StringBuilder();
            // One label line per displayed value: the model label only when the model is visible,
            // then resolution and orientation. Each AppendLine adds a line break, so a PC target
            // yields two lines ending in a line break.
            if (this.IsModelVisible)
            {
                stringBuilder.AppendLine(provider.GetLocalizedText(assembly, "TBL_TARGET_CHANGE_MODEL_LABEL"));
            }

            return stringBuilder
                       .AppendLine(provider.GetLocalizedText(assembly, "TBL_TARGET_CHANGE_RESOLUTION_LABEL"))
                       .AppendLine(provider.GetLocalizedText(assembly, "PI_ORIENTATION"))
                       .ToString();
        }

        private static void ClearProjectUndoStack()
        {
            var storeInfo = GetProjectStoreInfo();
            if (storeInfo == null)
            {
                return;
            }

            AppContextProvider.CurrentContext.ClearUndoRedoStack(storeInfo);
        }

        private static StoreInfo GetProjectStoreInfo()
        {
            // A null project id means no project is open, and callers treat the null result as
            // nothing to do.
            var currentProjectId = UIServiceProvider.Instance.GetDomainService<IAppEnvService>().CurrentProjectId;
            if (currentProjectId != null)
            {
                return new StoreInfo
                {
                    StoreType = StoreType.Project,
                    StoreId = (Guid)currentProjectId
                };
            }

            return null;
        }

        public override void ApplyApplicationLanguage()
        {
            // The orientation text is localized, so it is re-raised when the application language
            // changes.
            OnPropertyChanged("Orientation");
            base.ApplyApplicationLanguage();
        }

        public override void RefreshValue()
        {
            // These properties have no backing fields and read Target on each access, so raising
            // their names makes bindings fetch the new values.
            this.OnPropertyChanged("Series");
            this.OnPropertyChanged("Model");
            this.OnPropertyChanged("Resolution");
            this.OnPropertyChanged("IsModelVisible");
            this.OnPropertyChanged("Orientation");
            base.RefreshValue();
        }
    }
}
