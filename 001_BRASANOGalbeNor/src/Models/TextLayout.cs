/*
 * Holds text layout settings: alignment codes, padding, line spacing, direction, and wrap and
 * rich-text flags. They are filled from a property collection by key name and can be read or
 * written by name through reflection. The type presents itself as a property collection, but the
 * collection methods change nothing, and enumeration comes from one static list shared by all
 * instances. AdaptToRange clamps padding and line spacing to a given size, and Clone copies the
 * ten settings into a new instance.
 */
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.GalbeNor.Interfaces.Models;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace BRASANO.GalbeNor.Models
{
    public sealed partial class TextLayout : ITextLayout
    {
        #region - public member -

        #region - constructors -

        public TextLayout() { }

        /// <summary>
        /// Every key is read, so a missing entry overwrites the property initializer with 0 or
        /// false. For example, a collection without HorizontalAlignment leaves it at 0, not 4.
        /// props must not be null.
        /// </summary>
        public TextLayout(IPropertyCollectionCore props) : this()
        {
            LineSpacing = Value<int>(props, "LineSpacing");
            Direction = Value<int>(props, "Direction");
            Wrap = Value<bool>(props, "Wrap");
            RichText = Value<bool>(props, "RichText");
            HorizontalAlignment = Value<int>(props, "HorizontalAlignment");
            VerticalAlignment = Value<int>(props, "VerticalAlignment");
            PaddingLeft = Value<int>(props, "PaddingLeft");
            PaddingTop = Value<int>(props, "PaddingTop");
            PaddingRight = Value<int>(props, "PaddingRight");
            PaddingBottom = Value<int>(props, "PaddingBottom");
        }

        #endregion - constructors -

        #region - events -

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion - events -

        #region - properties -

        /// <summary>
        /// These initial codes apply only with the parameterless constructor; the other constructor
        /// overwrites them.
        /// </summary>
        public int HorizontalAlignment { get; set; } = 4;

        public int VerticalAlignment { get; set; } = 128;

        public int LineSpacing { get; set; }

        public int Direction { get; set; }

        public int PaddingBottom { get; set; }

        public int PaddingLeft { get; set; }

        public int PaddingRight { get; set; }

        public int PaddingTop { get; set; }

        public bool RichText { get; set; }

        public bool Wrap { get; set; }

        /// <summary>
        /// Returns the shared static list, not anything built from this instance's settings.
        /// </summary>
        public IEnumerable<IProperty> Children
        {
            get
            {
                return properties;
            }
        }

        /// <summary>
        /// Counts the public properties found by reflection on the type, not the items that
        /// Children yields.
        /// </summary>
        public int Count
        {
            get
            {
                return GetType().GetProperties().Length;
            }
        }

        /// <summary>
        /// Static, so every instance enumerates the same list; nothing in this type adds to it.
        /// </summary>
        static IList<IProperty> properties = new List<IProperty>();

        #region ICollection

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        #endregion ICollection

        #endregion - properties -

        #region - indexers -

        /// <summary>
        /// Looks up the member by its exact property name. An unknown name reads as null and is
        /// ignored on write, while a wrongly typed value makes SetValue throw.
        /// </summary>
        public object this[string lookup]
        {
            get { return this.GetType()?.GetProperty(lookup)?.GetValue(this); }
            set { this.GetType()?.GetProperty(lookup)?.SetValue(this, value); }
        }
        #endregion - indexers -

        #region - public methods -

        /// <summary>
        /// Each value is clamped to 0..size on its own axis. For example, with width 80,
        /// PaddingLeft -5 becomes 0 and 120 becomes 80, while 30 stays as is. Left and right are
        /// clamped separately, so together they can still add up to more than the width.
        /// </summary>
        public void AdaptToRange(int width, int height)
        {
            PaddingLeft = PaddingLeft < 0 ? 0 : PaddingLeft < width ? PaddingLeft : width;
            PaddingTop = PaddingTop < 0 ? 0 : PaddingTop < height ? PaddingTop : height;
            PaddingRight = PaddingRight < 0 ? 0 : PaddingRight < width ? PaddingRight : width;
            PaddingBottom = PaddingBottom < 0 ? 0 : PaddingBottom < height ? PaddingBottom : height;
            LineSpacing = LineSpacing < 0 ? 0 : LineSpacing < height ? LineSpacing : height;
        }

        public void Add(IProperty item)
        {
        }

        public void Clear()
        {
        }

        /// <summary>
        /// Event subscribers are not carried over to the copy.
        /// </summary>
        public IPropertyValue Clone()
        {
            return new TextLayout
            {
                HorizontalAlignment = HorizontalAlignment,
                LineSpacing = LineSpacing,
                Direction = Direction,
                PaddingBottom = PaddingBottom,
                PaddingLeft = PaddingLeft,
                PaddingRight = PaddingRight,
                PaddingTop = PaddingTop,
                RichText = RichText,
                VerticalAlignment = VerticalAlignment,
                Wrap = Wrap
            };
        }

        public bool Contains(IProperty item)
        {
            return false;
        }

        public void CopyTo(IProperty[] array, int arrayIndex)
        {
        }

        public void Dispose()
        {
        }

        public IEnumerator<IProperty> GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        public bool Remove(IProperty item)
        {
            return false;
        }

        /// <summary>
        /// Values are stored without range checks; only AdaptToRange clamps them.
        /// </summary>
        public void SetLayoutProperties(int horizontalAlign, int verticalAlign, int paddingLeft, int paddingTop, int paddingRight, int paddingBottom)
        {
            HorizontalAlignment = horizontalAlign;
            VerticalAlignment = verticalAlign;
            PaddingLeft = paddingLeft;
            PaddingTop = paddingTop;
            PaddingRight = paddingRight;
            PaddingBottom = paddingBottom;
        }

        /// <summary>
        /// Stored without range checks, like SetLayoutProperties; LineSpacing is clamped only by
        /// AdaptToRange.
        /// </summary>
        public void SetTextProperties(int lineSpace, int orient, bool wrap, bool rich)
        {
            LineSpacing = lineSpace;
            Direction = orient;
            Wrap = wrap;
            RichText = rich;
        }

        /// <summary>
        /// A missing (null) entry yields the type default; an entry of another boxed type throws
        /// InvalidCastException on the cast.
        /// </summary>
        private static T Value<T>(IPropertyCollectionCore props, string key)
        {
            var value = props[key];
            if (value == null)
                value = default(T);
            return (T)value;
        }
        #endregion - public methods -

        #endregion
    }
}
