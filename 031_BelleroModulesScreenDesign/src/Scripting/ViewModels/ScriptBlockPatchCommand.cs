/*
 * Represents an undoable change to one property of a script block on a screen, holding the old and
 * new values as backup values. Undo and redo both go through ApplyPatchAsync, which opens the
 * screen's block editor and then either sets or removes a binding through the binding service or
 * sends a patch that replaces the property. On redo it also records the block's other leaf
 * property values before patching, then keeps only those the patch changed. Undo can then restore
 * side effects such as EnableDelay being reset. The undo description is built from localized text
 * for the block and the property.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Core.Events;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Modules.ScreenDesign.ViewModels.Commands;
using Bellero.Shared.Extensions;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;
using BindingValue = Domain.Core.PropertySystem.BindingValue;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class ScriptBlockPatchCommand : UndoCommand
    {
        /// <summary>
        /// Other leaf property values, keyed by full name. This stays null until the first redo, so
        /// an undo before any redo restores nothing extra.
        /// </summary>
        private Dictionary<string, object> _additionalBackup;
        private readonly string _propertyLocalizationKey;

        public Guid ScreenId { get; }
        public Guid BlockId { get; }
        public string BlockLocalizationKey { get; }
        public string PropertyName { get; }
        /// <summary>
        /// Falls back to the raw PropertyName when no localization key was given, whether null or
        /// empty.
        /// </summary>
        public string PropertyLocalizationKey => !string.IsNullOrEmpty(_propertyLocalizationKey) ? _propertyLocalizationKey : PropertyName;
        public object OldValue { get; }
        public object NewValue { get; }
        public ScriptBlockType ScriptBlockType { get; }
        public string ScriptTypeName { get; }

        public ScriptBlockPatchCommand(Guid screenId, ScriptBlock block, string propertyName, object oldValue, object newValue,
            string blockLocalizationKey, string propertyLocalizationKey)
        {
            ScreenId = screenId;
            BlockId = block.UniqueId;
            ScriptBlockType = block.ScriptObjectType;
            ScriptTypeName = block.ScriptTypeName;
            BlockLocalizationKey = blockLocalizationKey ?? throw new ArgumentNullException(nameof(blockLocalizationKey));
            PropertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
            _propertyLocalizationKey = propertyLocalizationKey;
            // Both values pass through UndoHelper.ToBackupValue. A StructPropertyValueBackup
            // result is later expanded by CreatePatch into one replacement per entry.
            OldValue = UndoHelper.ToBackupValue(propertyName, oldValue);
            NewValue = UndoHelper.ToBackupValue(propertyName, newValue);
        }

        public override string CommandDescription
        {
            get
            {
                // The block text and property text are passed as the first and second format
                // arguments of the localized template.
                var changeProperty = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "CHANGE_BLOCK_PROPERTY_VALUE");
                var blockLocalizedText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", BlockLocalizationKey);
                var propertyLocalizedText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", PropertyLocalizationKey);
                return string.Format(CultureInfo.CurrentCulture, changeProperty, blockLocalizedText, propertyLocalizedText);
            }
        }

        /// <summary>
        /// Undo targets OldValue and passes NewValue as the value the block currently holds, so the
        /// binding check can see when a binding has to be removed.
        /// </summary>
        protected override System.Threading.Tasks.Task<bool> UndoOverrideAsync(System.Threading.CancellationToken cancellationToken = default)
            => ApplyPatchAsync(OldValue, NewValue, true, cancellationToken);

        protected override System.Threading.Tasks.Task<bool> RedoOverrideAsync(System.Threading.CancellationToken cancellationToken = default)
            => ApplyPatchAsync(NewValue, OldValue, false, cancellationToken);

        /// <summary>
        /// value is the target and currentValue is what the block holds now. If the target is a
        /// BindingInfo, the binding is set and its result returned, with no patch. If only the
        /// current value is a binding, the binding is removed and execution falls through to patch
        /// the plain value.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> ApplyPatchAsync(object value, object currentValue, bool isUndo, System.Threading.CancellationToken cancellationToken)
        {
            var context = await ScreenDesignContext.Instance.OpenBlockEditorAsync(ScreenId, cancellationToken).ConfigureAwait(true);
            var bindingInfo = value as BindingInfo;
            if (bindingInfo != null || currentValue is BindingValue || currentValue is BindingInfo)
            {
                var bindingService = ScreenDesignContext.Instance.ServiceClientFactory.GetInstance<IBindingService>(context.ViewModel.StoreInfo);
                if (bindingInfo == null)
                {
                    await context.Service.RemoveExtraInfoFromSectionsAsync(new[] { BlockId }, cancellationToken).ConfigureAwait(true);
                    await bindingService.RemoveBindingAsync(BlockId, PropertyName, cancellationToken).ConfigureAwait(true);
                }
                else
                {
                    await context.Service.RemoveExtraInfoFromSectionsAsync(new[] { BlockId }, cancellationToken).ConfigureAwait(true);
                    return await SetBindingAsync(bindingService, bindingInfo, cancellationToken).ConfigureAwait(true);
                }
            }

            // The snapshot is taken only on redo and before the patch, so it records the state
            // before the new value. TakeAdditionalBackupAsync returns early once the dictionary
            // exists, so only the first redo fills it.
            if (!isUndo)
            {
                await TakeAdditionalBackupAsync(context.Service).ConfigureAwait(true);
            }

            var patch = CreatePatch(context, value);
            var changes = await context.Service.ApplyPatchAsync(patch, cancellationToken).ConfigureAwait(true);

            // After undo restores the property, the values that the redo changed as a side effect
            // are patched back. After redo, entries the patch left untouched are dropped from the
            // backup.
            if (isUndo)
            {
                await ApplyAdditionalPatchAsync(context, cancellationToken).ConfigureAwait(true);
            }
            else
            {
                await RemoveUnchangedValuesFromBackupAsync(context.Service).ConfigureAwait(true);
            }

            // Returns true only when the service reports at least one change. A null result yields
            // false.
            return changes?.Count > 0;
        }

        /// <summary>
        /// A BindingException is turned into a false result. Any other exception propagates to the
        /// caller.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> SetBindingAsync(IBindingService bindingService, BindingInfo bindingInfo, System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                await bindingService.SetBindingAsync(bindingInfo, cancellationToken).ConfigureAwait(true);
                return true;
            }
            catch (BindingException)
            {
                return false;
            }
        }

        private System.Threading.Tasks.Task ApplyAdditionalPatchAsync(BlockEditorContext context, System.Threading.CancellationToken cancellationToken)
        {
            // Returns without a call to the service when nothing was backed up, or when pruning
            // removed every entry.
            if (_additionalBackup == null || _additionalBackup.Count == 0)
            {
                return System.Threading.Tasks.Task.CompletedTask;
            }

            var patch = CreateAdditionalPatch(context);
            return context.Service.ApplyPatchAsync(patch, cancellationToken);
        }

        private async System.Threading.Tasks.Task TakeAdditionalBackupAsync(IScriptService scriptService)
        {
            if (_additionalBackup != null)
            {
                return;
            }

            var block = await scriptService.GetByIdAsync(BlockId).ConfigureAwait(true);
            _additionalBackup = new Dictionary<string, object>();

            // The edited property is skipped because OldValue already covers it. Binding-valued
            // properties are skipped and never restored by patch.
            foreach (var property in block.EnumerateLeafProperties())
            {
                var propName = property.FullName;
                if (propName == PropertyName)
                {
                    continue;
                }

                var propValue = property.GetValue();
                if (propValue is BindingValue)
                {
                    continue;
                }

                _additionalBackup[propName] = propValue;
            }
        }

        private async System.Threading.Tasks.Task RemoveUnchangedValuesFromBackupAsync(IScriptService scriptService)
        {
            // This runs only on the redo path, right after TakeAdditionalBackupAsync, so the
            // dictionary is non-null here.
            if (_additionalBackup.Count == 0)
            {
                return;
            }

            var block = await scriptService.GetByIdAsync(BlockId).ConfigureAwait(true);
            foreach (var property in block.EnumerateLeafProperties())
            {
                var propName = property.FullName;
                if (propName == PropertyName)
                {
                    continue;
                }

                var propValue = property.GetValue();
                // Only entries whose value differs after the patch remain. For example, a backup
                // EnableDelay=true that reads false after the patch is kept, so undo can set it
                // back to true.
                if (_additionalBackup.TryGetValue(propName, out var backupValue) && Equals(backupValue, propValue))
                {
                    _additionalBackup.Remove(propName);
                }
            }
        }

        private IPatch<ScriptBlock> CreatePatch(BlockEditorContext context, object value)
        {
            IPatch<ScriptBlock> patch;
            // A struct backup gets its patch from UndoHelper, and each key/value pair becomes a
            // separate replacement.
            if (value is StructPropertyValueBackup backup)
            {
                patch = UndoHelper.CreatePatch<ScriptBlock>(BlockId, backup, context.PatchFactory);
                backup.ForEach(kv => patch.Replace(kv.Key, kv.Value));
            }
            else
            {
                patch = context.PatchFactory.CreatePatch<ScriptBlock>(BlockId);
                patch.Replace(PropertyName, value);
                AddAdditionalOperation(patch, value);
            }

            return patch;
        }

        /// <summary>
        /// Applies only to Gesture blocks of type Touch or MouseRightClick whose TouchType changes.
        /// If the new gesture type cannot use a delay, EnableDelay is forced to false in the same
        /// patch. That side effect is what the additional backup lets undo reverse.
        /// </summary>
        private void AddAdditionalOperation(IPatch<ScriptBlock> patch, object value)
        {
            var typeName = ScriptTypeName;
            if (ScriptBlockType != ScriptBlockType.Gesture ||
                (typeName != "Touch" && typeName != "MouseRightClick"))
            {
                return;
            }

            // A null value gives a null string, which SupportsDelay rejects, so EnableDelay is
            // also cleared in that case. "Hold", for example, leaves the patch unchanged.
            if (PropertyName != "TouchType" || SupportsDelay(value?.ToString()))
            {
                return;
            }

            patch.Replace("EnableDelay", false);
        }

        /// <summary>
        /// Lists the six gesture types that keep EnableDelay. Any other string, including null,
        /// returns false.
        /// </summary>
        private static bool SupportsDelay(string gestureType)
            => gestureType == "Press" || gestureType == "Hold" || gestureType == "Release" ||
               gestureType == "RightPress" || gestureType == "RightHold" || gestureType == "RightRelease";

        private IPatch<ScriptBlock> CreateAdditionalPatch(BlockEditorContext context)
        {
            var patch = context.PatchFactory.CreatePatch<ScriptBlock>(BlockId);
            // Each remaining backed-up property is replaced with its value from before the redo.
            _additionalBackup?.ForEach(kv => patch.Replace(kv.Key, kv.Value));

            return patch;
        }

        /// <summary>
        /// Navigation arguments are built from the screen id and this block's id.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride() => NavigationHelper.GetBlockNavigationArgs(ScreenId, null, new[] { BlockId });

        protected override ObjectType ObjectType => ObjectType.Block;
    }
}
