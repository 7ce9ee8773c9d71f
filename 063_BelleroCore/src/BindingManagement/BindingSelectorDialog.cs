using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.BindingManagement
{
    /// <summary>What the binding selector dialog offers and where it opens.</summary>
    public class BindingSelectorDialogOptions
    {
        public BindingSelectorDialogOptions(BindingType bindingType, StoreInfo storeInfo)
        {
            BindingType = bindingType;
            StoreInfo = storeInfo;
        }

        public BindingType BindingType { get; }

        public StoreInfo StoreInfo { get; }

        public bool ShowAddOption { get; set; }

        public bool ShowConverter { get; set; }

        public bool ShowBindingMode { get; set; }

        /// <summary>Whether the dialog is opened by the cross-reference search (it then picks names, not properties).</summary>
        public bool ShowCrossReferenceSelector { get; set; }

        /// <summary>The binding the dialog opens on; null for none.</summary>
        public BindingValue InitialBindingValue { get; set; }

        /// <summary>The object the binding reads, selected when the dialog opens.</summary>
        public BindingSource InitialBindingSource { get; set; }

        public int ScreenOrContentId { get; set; }

        /// <summary>Whether <see cref="ScreenOrContentId"/> names a screen ("ScreenId") or a content ("ContentId").</summary>
        public string SelectedScreenOption { get; set; }

        /// <summary>Options of a binding of the property <paramref name="targetPropertyName"/> of objects of the kind <paramref name="targetType"/> (of the variant <paramref name="targetSubType"/>).</summary>
        public BindingSelectorDialogOptions(BindingType bindingType, ObjectType targetType, string targetSubType, string targetPropertyName, StoreInfo storeInfo)
            : this(bindingType, storeInfo)
        {
            TargetType = targetType;
            TargetSubType = targetSubType;
            TargetPropertyName = targetPropertyName;
        }

        /// <summary>The kind of object whose property is bound.</summary>
        public ObjectType TargetType { get; }

        /// <summary>The variant of <see cref="TargetType"/> (an alarm's record type); null for none.</summary>
        public string TargetSubType { get; }

        public string TargetPropertyName { get; }

        /// <summary>Whether the binding's text is shown (and can be written).</summary>
        public bool ShowBindingText { get; set; } = true;

        /// <summary>Whether several objects can be chosen at once (one binding each).</summary>
        public bool AllowMultiSelection { get; set; }

        /// <summary>The filters the dialog's list of objects applies (variables already bound left out, for instance).</summary>
        public ICollection<PageFilterItem> Filters { get; set; }

        /// <summary>The object the initial binding reads first (its first name names it); null for none.</summary>
        public BindingSource PrimaryBindingSource { get; set; }
    }

    /// <summary>What the user chose in the binding selector dialog: the dialog's view model hands it back as its context.</summary>
    public class BindingDialogResult : ApplicationServices.DialogContext
    {
        public BindingDialogResult(BindingValue bindingValue)
        {
            BindingValue = bindingValue;
        }

        public BindingValue BindingValue { get; }

        public int ScreenOrContentId { get; set; }

        public string SelectedScreenOption { get; set; }

        /// <summary>The screen the chosen object stands in; null for objects outside screens.</summary>
        public Guid? ScreenUniqueId { get; set; }

        /// <summary>Result of a multi-selection: every chosen binding; the first also stands in <see cref="BindingValue"/>.</summary>
        public BindingDialogResult(IList<BindingValue> bindingValues)
            : this(bindingValues.FirstOrDefault())
        {
            BindingValues = bindingValues;
        }

        public IList<BindingValue> BindingValues { get; }
    }
}
