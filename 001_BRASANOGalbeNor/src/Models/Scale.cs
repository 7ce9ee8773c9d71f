/*
 * Holds scale-drawing settings as plain properties. They are filled by matching key names from a
 * property collection and can be read or written by name through reflection.
 */
using BRASANO.GalbeNor.Interfaces.Models;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Reflection;

namespace BRASANO.GalbeNor.Models
{
    public sealed class Scale : IScale
    {
        #region - Properties -

        public int AxisPosition { get; set; }

        public int AxisPositionHtype { get; set; }

        public int AxisPositionVtype { get; set; }

        public bool HideEndIndicator { get; set; }

        public bool HideStartIndicator { get; set; }

        public int MajorDivisions { get; set; }

        public int MajorLength { get; set; }

        public int MinorDivisions { get; set; }

        public int MinorLength { get; set; }

        public bool ShowAxis { get; set; }

        public int Type { get; set; }

        #endregion - Properties -

        #region - constructor -

        public Scale() { }
        
        /// <summary>
        /// Any argument that is not a property collection, including null, leaves every setting at
        /// 0 or false.
        /// </summary>
        public Scale(object obj) : this()
        {
            if(obj is IPropertyCollectionCore)
            {
                IPropertyCollectionCore props = obj as IPropertyCollectionCore;
                Type = PickPropertyValue<int>(props, "Type");
                MajorDivisions = PickPropertyValue<int>(props, "MajorDivisions");
                MinorDivisions = PickPropertyValue<int>(props, "MinorDivisions");
                MajorLength = PickPropertyValue<int>(props, "MajorLength");
                MinorLength = PickPropertyValue<int>(props, "MinorLength");
                HideEndIndicator = PickPropertyValue<bool>(props, "HideEndIndicator");
                HideStartIndicator = PickPropertyValue<bool>(props, "HideStartIndicator");
                ShowAxis = PickPropertyValue<bool>(props, "ShowAxis");
                AxisPosition = PickPropertyValue<int>(props, "AxisPosition");
                AxisPositionHtype = PickPropertyValue<int>(props, "AxisPositionHtype");
                AxisPositionVtype = PickPropertyValue<int>(props, "AxisPositionVtype");
            }
        }

        /// <summary>
        /// A missing (null) entry yields the type default. An entry of another boxed type throws on
        /// the cast; for example, a boxed long read as int throws.
        /// </summary>
        private T PickPropertyValue<T>(IPropertyCollectionCore props, string key)
        {
            var value = props[key];
            if (value == null)
                value = default(T);
            return (T)value;
        }

        #endregion - constructor -

        #region - Index Operator -

        /// <summary>
        /// Lookup uses property names exactly as declared. An unknown name reads as null, and
        /// writes to an unknown or read-only name are ignored. A value of the wrong type for the
        /// property makes SetValue throw.
        /// </summary>
        public object this[string lookup]
        {
            get { return this.GetType()?.GetProperty(lookup)?.GetValue(this); }
            set
            {
                var propInfo = this.GetType().GetProperty(lookup);
                if (propInfo != null && propInfo.CanWrite)
                    propInfo.SetValue(this, value);
            }
        }

        #endregion 
    }
}
