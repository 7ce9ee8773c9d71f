using System.Collections.Generic;
using System.Linq;
using Domain.Core.BindingSystem;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>The value of a bindable property: where it is bound to.</summary>
    public class BindingValue
    {
        public BindingValue()
        {
        }

        public BindingValue(BindingType bindingType, string bindingText, BindingMode bindingMode = BindingMode.OneWay, string converter = null,
            string stringFormat = null, IList<BindingSource> bindingSources = null, bool isExplicit = false)
        {
            BindingType = bindingType;
            BindingText = bindingText;
            BindingMode = bindingMode;
            Converter = converter;
            StringFormat = stringFormat;
            BindingSources = bindingSources;
            IsExplicit = isExplicit;
        }

        public BindingType BindingType { get; set; }

        public BindingMode BindingMode { get; set; }

        /// <summary>The name of the converter the value passes through; null for none.</summary>
        public string Converter { get; set; }

        public string StringFormat { get; set; }

        /// <summary>Whether the binding is written out by the user (and not made by the designer).</summary>
        public bool IsExplicit { get; set; }

        /// <summary>The binding as the user writes it (a variable's name, an expression).</summary>
        public string BindingText { get; set; }

        /// <summary>The project objects the binding reads from (a variable, an equipment); null when it reads none.</summary>
        public IList<BindingSource> BindingSources { get; set; }

        /// <summary>The value shown while the binding has none (in the editor, and when its source cannot be read).</summary>
        public object FallbackValue { get; set; }

        /// <summary>Whether the binding reads from an object the project does not hold (a source with no object id).</summary>
        public bool IsUndefined => BindingSources?.Any(s => !s.ObjectId.HasValue) == true;
    }
}
