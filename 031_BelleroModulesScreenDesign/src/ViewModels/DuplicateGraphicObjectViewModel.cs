/*
 * Runs the first page of the duplicate wizard, where the number of copies and their layout are
 * set. When the context is set, it builds an ObjectPositionInfo from the container type and the
 * canvas selection and hands that same instance to the context. Moving next creates the duplicates
 * and reports limit failures through that instance's errors instead of throwing.
 */
using System;
using System.Threading.Tasks;
using BelleRo.ScreenDesigner.Core.Contracts;
using Bellero.Core.Duplicate;
using Bellero.Core.Localization;
using Domain.Core.Common;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    internal class DuplicateGraphicObjectViewModel : FirstDuplicatePageViewModel
    {
        private ObjectPositionInfo _objectPositionInfo;

        public DuplicateGraphicObjectViewModel()
        {
            IconName = "action_settings1";
        }

        public VariableDuplicateContext Context => DuplicateContext as VariableDuplicateContext;

        /// <summary>
        /// ObjectPositionInfo sets this whenever a copy count or an axis flag actually changes;
        /// being static, it is shared by every instance.
        /// </summary>
        public static bool IsDirty { get; set; }

        public override string Title => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
            "TXT_SCREEN_OBJECT_DUPLICATE_DUPLICATION_SETTING");

        public ObjectPositionInfo ObjectPositionInfo
        {
            get => _objectPositionInfo;
            private set => SetProperty(ref _objectPositionInfo, value);
        }

        public override Task<bool> MoveNextAsync()
        {
            return Validate();
        }

        private async Task<bool> Validate()
        {
            // ObjectPositionInfo exists only after OnContextUpdated, so that must run first;
            // earlier errors are cleared so a passing run shows none.
            ObjectPositionInfo.ClearErrors();
            try
            {
                await Context.CreateDuplicateObjects().ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException)
            {
                ObjectPositionInfo.SetError(LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                    "TXT_DUPLICATE_MAX_LIMIT_SCREEN"));
                return false;
            }

            // A second check compares the objects to add with the canvas limits; either failure
            // returns false, which refuses the move to the next page.
            if (!LimitValidator.ValidateLimits(Context.ScreenCanvas, Context.ObjectsToAdd, false))
            {
                ObjectPositionInfo.SetError(LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                    "ERROR_DUPLICATE_OBJECT_COUNT"));
                return false;
            }

            return true;
        }

        protected override void OnContextUpdated()
        {
            if (Context.ScreenCanvas == null)
            {
                throw new InvalidOperationException("ScreenCanvas cannot be null");
            }
            ObjectPositionInfo =
                new ObjectPositionInfo(Context.Container.Type,
                    Context.ScreenCanvas.SelectedArea);
            Context.ObjectPositionInfo = ObjectPositionInfo;
        }
    }
}
