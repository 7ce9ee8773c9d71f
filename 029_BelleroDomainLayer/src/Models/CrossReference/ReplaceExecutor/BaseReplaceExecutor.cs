/*
 * Runs the shared flow for replacing, previewing and undoing cross-reference bindings, while
 * subclasses supply GetProperty to locate the property an item refers to. Each public entry point
 * funnels into Execute, which picks a replacer for the new source, walks every reference item of
 * every group and hands each one to InvokeReplace. In prepare mode nothing is written:
 * PrepareReplace checks that each property still holds the old source and publishes a
 * DeleteReferenceItemEvent for any that does not. Screens registered by subclasses are saved and
 * disposed once, after the whole list has been processed.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.CrossReference;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public abstract class BaseReplaceExecutor : IReplaceExecutor
    {
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetPropertyValueReplacerFactory _targetPropertyValueReplacerFactory;
        private readonly ITargetService _targetService;

        /// <summary>
        /// Set by the prepare and replace entry points and read by RaiseNonReplaceRecord; undo does
        /// not change it, so it keeps the value left by the previous call.
        /// </summary>
        private bool _isPrepareReplace;
        /// <summary>
        /// Created on first registration and cleared by CleanUp; the HashSet keeps a screen that
        /// several items touch from being saved twice.
        /// </summary>
        private HashSet<IScreenModel> _screensToDispose;
        /// <summary>
        /// Set by GetProperty in subclasses and copied to the replacer after each lookup.
        /// </summary>
        public IPropertyObject PropertyObject { get; protected set; }

        protected BaseReplaceExecutor(ITargetService targetService, IEventPublisher eventPublisher)
        {
            _targetService = targetService;
            _eventPublisher = eventPublisher;
            _targetPropertyValueReplacerFactory = new TargetPropertyValueReplacerFactory(targetService);
        }

        /// <inheritdoc />
        public ITargetPropertyValueReplacer Replacer { get; set; }

        #region IReplaceExecutor members

        public void ExecutePrepareReplace(IReadOnlyList<OrganizedData> toBeReplacedItemList, SourceParameterItem toBeReplacedWith)
        {
            _isPrepareReplace = true;
            Execute(toBeReplacedItemList, toBeReplacedWith, isPrepareReplace: true);
        }

        public void ExecuteReplace(IReadOnlyList<OrganizedData> toBeReplacedItemList, SourceParameterItem toBeReplacedWith)
        {
            _isPrepareReplace = false;
            Execute(toBeReplacedItemList, toBeReplacedWith);
        }

        public void ExecuteUndoReplace(IReadOnlyList<OrganizedData> toBeReplacedItemList, SourceParameterItem toBeReplacedWith)
        {
            Execute(toBeReplacedItemList, toBeReplacedWith, isUndo: true);
        }

        /// <inheritdoc />
        public virtual void ModifySourceProperty(ref SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem)
        {
        }

        /// <inheritdoc />
        public void RaiseNonReplaceRecord(IReferenceItem referenceItem)
        {
            // Outside prepare mode a mismatch is ignored, so a real replace or undo publishes no
            // deletion events.
            if (_isPrepareReplace)
            {
                _eventPublisher?.Publish(new DeleteReferenceItemEvent(referenceItem));
            }
        }

        #endregion

        protected void AddScreenToDispose(IScreenModel screen)
        {
            if (_screensToDispose == null)
            {
                _screensToDispose = new HashSet<IScreenModel>();
            }

            _screensToDispose.Add(screen);
        }

        protected virtual void CleanUp()
        {
            if (_screensToDispose == null)
            {
                return;
            }

            foreach (var screen in _screensToDispose)
            {
                // ScreenService is used without a null check, so it must be available whenever
                // screens were registered.
                _targetService.ScreenService.SaveAndDispose(screen);
            }

            _screensToDispose = null;
        }

        protected void Execute(IReadOnlyList<OrganizedData> toBeReplacedItemList, SourceParameterItem toBeReplacedWith, bool isPrepareReplace = false, bool isUndo = false)
        {
            // The replacer is chosen from the new source; if none fits, the whole call does
            // nothing and CleanUp is not reached.
            Replacer = _targetPropertyValueReplacerFactory.GetTargetPropertyValueReplacer(toBeReplacedWith);

            if (Replacer == null)
            {
                return;
            }

            // The delegate is fixed once per call, so every item in the list goes through the same
            // Replace or UndoReplace.
            var executing = isUndo ? new Action<IProperty, SourceParameterItem, IReferenceItem>(Replacer.UndoReplace) : new Action<IProperty, SourceParameterItem, IReferenceItem>(Replacer.Replace);

            foreach (var todo in toBeReplacedItemList)
            {
                foreach (var referenceItem in todo.Data)
                {
                    InvokeReplace(toBeReplacedWith, referenceItem, executing, isPrepareReplace, isUndo);
                }
            }

            CleanUp();
        }

        protected virtual void InvokeReplace(SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem, Action<IProperty, SourceParameterItem, IReferenceItem> replaceAction, bool isPrepareReplace,
            bool isUndo)
        {
            // The item's current source path becomes BindingExpression before the lookup, because
            // PrepareReplace compares property values against it.
            Replacer.BindingExpression = referenceItem.SourceItem.SourceFullPath;
            Replacer.Expression = referenceItem.ExpressionSourceItem?.Expression;

            var property = GetProperty(referenceItem);

            // Copied only after GetProperty, since the lookup is what sets PropertyObject.
            Replacer.PropertyObject = PropertyObject;

            // Subclasses may swap the replacement per item; a reassignment reaches only this
            // item's call, because Execute passes the same original argument to every item.
            ModifySourceProperty(ref toBeReplacedWith, referenceItem);

            // An unresolved property is skipped silently here; any non-replace record comes from
            // GetProperty itself.
            if (property == null)
            {
                return;
            }

            if (isPrepareReplace)
            {
                PrepareReplace(property, referenceItem, toBeReplacedWith);
                return;
            }

            replaceAction?.Invoke(property, toBeReplacedWith, referenceItem);
        }

        public abstract IProperty GetProperty(IReferenceItem referenceItem);

        private void PrepareReplace(IProperty property, IReferenceItem referenceItem, SourceParameterItem toBeReplacedWith)
        {
            // A property with no value is neither replaced nor reported.
            var value = property.Value;
            if (value == null)
            {
                return;
            }

            switch (value)
            {
                case IBinding binding:
                {
                    // Converter sources are matched on the converter's element name, not on the
                    // binding's own element name.
                    if (toBeReplacedWith.SourceType == SourceType.Converter)
                    {
                        if (binding.ConverterSource == null
                            || !binding.ConverterSource.ElementName.Equals(Replacer.BindingExpression, StringComparison.Ordinal))
                        {
                            RaiseNonReplaceRecord(referenceItem);
                        }

                        break;
                    }

                    //LanguageId related
                    if (referenceItem.SourceItem.IsLanguageId)
                    {
                        // Language-id sources must be language-table bindings, marked by the
                        // IsLanguageTable key, and must also name the old source.
                        if (!binding.Source.SourceValue.ContainsKey("IsLanguageTable")
                            || !binding.ElementName.Equals(Replacer.BindingExpression, StringComparison.Ordinal))
                        {
                            RaiseNonReplaceRecord(referenceItem);
                        }

                        break;
                    }

                    //Otherwise, we treat this as a general binding item
                    if (!binding.ElementName.Equals(Replacer.BindingExpression, StringComparison.Ordinal))
                    {
                        RaiseNonReplaceRecord(referenceItem);
                    }
                    break;
                }

                case StringValue stringValue:
                {
                    if (!stringValue.Value.Equals(Replacer.BindingExpression, StringComparison.Ordinal))
                    {
                        RaiseNonReplaceRecord(referenceItem);
                    }

                    break;
                }

                case IntValue intValue:
                {
                    // The old source path is parsed as an integer: "12" matches a value of 12,
                    // while a path such as "Tag1" fails to parse and is reported.
                    if (!int.TryParse(Replacer.BindingExpression, out var intBindingExpression)
                        || intValue.Value != intBindingExpression)
                    {
                        RaiseNonReplaceRecord(referenceItem);
                    }

                    break;
                }

                default:
                {
                    // Any other value type is not compared and is always reported as not
                    // replaceable.
                    RaiseNonReplaceRecord(referenceItem);
                    break;
                }
            }
        }
    }
}
