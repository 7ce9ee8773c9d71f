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

        /// <summary>Options for a binding of the property <paramref name="targetPropertyName"/> of objects of <paramref name="targetObjectType"/>
        /// (of the kind <paramref name="targetSubType"/>, null for any); <paramref name="targetObjectId"/> names the object, null for new ones.</summary>
        public BindingSelectorDialogOptions(BindingType bindingType, ObjectType targetObjectType, string targetSubType, string targetPropertyName, StoreInfo storeInfo, Guid? targetObjectId = null)
            : this(bindingType, storeInfo)
        {
            TargetType = targetObjectType;
            TargetSubType = targetSubType;
            TargetPropertyName = targetPropertyName;
            TargetObjectId = targetObjectId;
        }

        public ObjectType TargetType { get; }

        public string TargetSubType { get; }

        public string TargetPropertyName { get; }

        public Guid? TargetObjectId { get; }

        /// <summary>Whether a binding may be typed as text; false when it can only be picked.</summary>
        public bool ShowBindingText { get; set; } = true;

        /// <summary>Whether several objects can be picked at once (one binding each).</summary>
        public bool AllowMultiSelection { get; set; }

        /// <summary>Leave out of the dialog's list the objects these filters exclude.</summary>
        public ICollection<PageFilterItem> Filters { get; set; } = new List<PageFilterItem>();

        /// <summary>The object the initial binding reads first (its first name names it); null for none.</summary>
        public BindingSource PrimaryBindingSource { get; set; }

        /// <summary>The screen whose objects and local variables the dialog offers; null while none is chosen.</summary>
        public Guid? ScreenId { get; set; }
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
