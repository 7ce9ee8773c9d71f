/*
 * Describes a screen-design font and measures text with it. The font has a size, an integer type
 * code, a vertical flag and style flags. The type code picks an entry from a static table, and
 * that entry's horizontal or vertical family name is loaded from a fonts folder under the
 * application base directory. The bold, italic, underline and shadow flags are read and written
 * either in private fields or, when an Attribute collection is attached, in that collection.
 * GetTextSize builds a WPF Typeface from the family and flags and hands measurement to TextHelper.
 * The collection-interface members do almost nothing and enumerate one static list.
 */
namespace BRASANO.GalbeNor.Models
{
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.GalbeNor.Interfaces.Models;
    using BRASANO.GalbeNor.Models.DrawingUtilities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    public sealed partial class Font : IFont
    {
        /// <summary>
        /// Lookup table from type code to family names, filled once by the static constructor.
        /// Lookups take the first entry whose code list holds the code. No code appears in two
        /// entries, so each known code maps to exactly one entry.
        /// </summary>
        private static FontFileInfo[] FontList;
        /// <summary>
        /// Shared by every instance and only enumerated; nothing in this class adds to it, so
        /// Children and both enumerators yield nothing.
        /// </summary>
        private static IList<IProperty> properties;
        /// <summary>
        /// Set by Dispose(bool) so a second Dispose call does nothing.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// The bold, italic, underline, shadow and shadowColor fields hold values only while no
        /// Attribute collection is attached, or, for the shadow pair, while Attribute has no
        /// non-empty "Shadow" entry. Values written to Attribute never update these fields, so
        /// detaching Attribute later brings back whatever was stored here before.
        /// </summary>
        private bool bold;
        private bool italic;
        private bool underline;
        private bool shadow;
        private IBrush shadowColor;

        /// <summary>
        /// Fills FontList with 15 entries. Each entry has a family name, an optional vertical
        /// family name and its supported type codes. For example, code 0x40 matches entry 0, and
        /// code 0xb0 matches entry 3 (the entry listing 0xb0 and 240).
        /// </summary>
        static Font()
        {
            FontFileInfo[] fontArray1 = new FontFileInfo[15];
            FontFileInfo[] fontArray2 = new FontFileInfo[] {
                new FontFileInfo()
                {
                    FamilyName = "#AR Verdure Sans ISO-1(TT)",
                    SupportTypeCode = new int[] { 
                        0,
                        0x10,
                        0x20,
                        0x30,
                        0x40,
                        80
                    }
                }
            };
            fontArray1[0] = fontArray2[0];
            FontFileInfo[] fontArray3 = new FontFileInfo[] {
                new FontFileInfo()
                {
                    FamilyName = "#AR Verdure Sans ISO-2(TT)",
                    SupportTypeCode = new int[] { 
                        0x60,
                        0x70,
                        0x80,
                        0x90,
                        0xc0,
                        0xd0,
                        0xe0
                    }
                }
            };
            fontArray1[1] = fontArray3[0];
            FontFileInfo[] fontArray4 = new FontFileInfo[] {
                new FontFileInfo()
                {
                    FamilyName = "#AR Verdure Sans ISO-16(TT)",
                    SupportTypeCode = new int[] { 160 }
                }
            };
            fontArray1[2] = fontArray4[0];
            FontFileInfo[] fontArray5 = new FontFileInfo[] {
                new FontFileInfo()
                {
                    FamilyName = "#AR Verdure Sans ISO-5(TT)",
                    SupportTypeCode = new int[] { 0xb0, 240 }
                }
            };
            fontArray1[3] = fontArray5[0];
            FontFileInfo[] fontArray6 = new FontFileInfo[] {
                new FontFileInfo()
                {
                    FamilyName = "#AR Verdure Sans ISO-7(TT)",
                    SupportTypeCode = new int[] { 0x100 }
                }
            };
            fontArray1[4] = fontArray6[0];
            FontFileInfo[] fontArray7 = new FontFileInfo[] {
                new FontFileInfo()
                {
                    FamilyName = "#AR Verdure Sans ISO-9(TT)",
                    SupportTypeCode = new int[] { 0x110 }
                }
            };
            fontArray1[5] = fontArray7[0];
            FontFileInfo[] fontArray8 = new FontFileInfo[] { new FontFileInfo { FamilyName = "#AR JingxizcuheiE1GB Demibold(TT)", VerticalFamilyName = "#AR JingxizcuheiE1GB Demibold(TT-V)", SupportTypeCode = new int[] { 0x120 } } };
            fontArray1[6] = fontArray8[0];
            FontFileInfo[] fontArray9 = new FontFileInfo[] { new FontFileInfo { FamilyName = "#AR JingxizcuheiE1GB18030 Demibold(TT)", VerticalFamilyName = "#AR JingxizcuheiE1GB18030 Demibold(TT-V)", SupportTypeCode = new int[] { 0x130 } } };
            fontArray1[7] = fontArray9[0];
            FontFileInfo[] fontArray10 = new FontFileInfo[] { new FontFileInfo { FamilyName = "#AR UDShuyuanheiE1B5 Medium(TT)", VerticalFamilyName = "#AR UDShuyuanheiE1B5 Medium(TT-V)", SupportTypeCode = new int[] { 320 } } };
            fontArray1[8] = fontArray10[0];
            FontFileInfo[] fontArray11 = new FontFileInfo[] { new FontFileInfo { FamilyName = "#AR MobileGothicE1KR Medium(TT)", SupportTypeCode = new int[] { 0x150 } } };
            fontArray1[9] = fontArray11[0];
            FontFileInfo[] fontArray12 = new FontFileInfo[] { new FontFileInfo { FamilyName = "#AR MobileGothicE1JP Medium(TT)", VerticalFamilyName = "#AR MobileGothicE1JP Medium(TT-V)", SupportTypeCode = new int[] { 0x160 } } };
            fontArray1[10] = fontArray12[0];
            FontFileInfo[] fontArray13 = new FontFileInfo[] { new FontFileInfo { FamilyName = "#AR Hebe Sans Th", SupportTypeCode = new int[] { 0x170 } } };
            fontArray1[11] = fontArray13[0];
            FontFileInfo[] fontArray14 = new FontFileInfo[] { new FontFileInfo { FamilyName = "#AR Hebe Sans Hi", SupportTypeCode = new int[] { 0x180 } } };
            fontArray1[12] = fontArray14[0];
            FontFileInfo[] fontArray15 = new FontFileInfo[] { new FontFileInfo { FamilyName = "#AR Droid Sans Hebrew", SupportTypeCode = new int[] { 0x190 } } };
            fontArray1[13] = fontArray15[0];
            FontFileInfo[] fontArray16 = new FontFileInfo[] { new FontFileInfo { FamilyName = "#AR Hebe Sans Ar", SupportTypeCode = new int[] { 0x1a0 } } };
            fontArray1[14] = fontArray16[0];
            FontList = fontArray1;
            properties = new List<IProperty>();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so FontFamily starts at the default family and
        /// is replaced only when Type matches a table entry. An unknown code stays in Type
        /// unchanged, while SetType would reset it to 0. Value&lt;T&gt; turns a missing entry into
        /// default(T), so an absent "Size" gives 0, not the initializer's 14.
        /// </summary>
        public Font(IPropertyCollectionCore fontProperty)
            : this()
        {
            this.Size = Value<int>(fontProperty, "Size");
            this.Type = Value<int>(fontProperty, "Type");
            this.Attribute = Value<IPropertyCollectionCore>(fontProperty, "Attribute");
            this.Vertical = Value<bool>(fontProperty, "Vertical");
            // FirstOrDefault returns null when no entry lists the code, which leaves the default
            // family in place.
            FontFileInfo info = FontList.FirstOrDefault(i => i.IsSupportTypeCode(this.Type));
            if (info != null)
            {
                this.SetFamily(info.GetFontFamilyName(this.Vertical));
            }
        }

        /// <summary>
        /// Also runs before every constructor that chains to it and before Clone's object
        /// initializer, so each new Font starts with the default family.
        /// </summary>
        public Font()
        {
            this.InitFamily();
        }

        /// <summary>
        /// Prefers the Modules\ScreenDesign\fonts folder and falls back to a plain fonts folder;
        /// only the first path is tested for existence. The '#' prefix on the name follows the WPF
        /// FontFamily form of a location followed by #FamilyName. The name used here is the same
        /// string as FontList[0].FamilyName.
        /// </summary>
        private void InitFamily()
        {
            string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules\\ScreenDesign\\fonts");
            if (!Directory.Exists(path))
            {
                path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fonts");
            }
            this.FontFamily = new FontFamily(System.IO.Path.Combine(path, "#AR Verdure Sans ISO-1(TT)"));
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Bold
        {
            get
            {
                // The Bold, Italic and Underline getters unbox the Attribute entry directly. A
                // null or non-bool value there throws instead of falling back to the field.
                if (this.Attribute == null)
                {
                    return this.bold;
                }
                return (bool)this.Attribute["Bold"];
            }
            set
            {
                if (this.Attribute == null)
                {
                    this.bold = value;
                }
                else
                {
                    this.Attribute["Bold"] = value;
                }
            }
        }

        public IEnumerable<IProperty> Children => properties;

        /// <summary>
        /// Counts the public properties of the runtime type by reflection. base.GetType() is needed
        /// because this class declares its own int GetType().
        /// </summary>
        public int Count => base.GetType().GetProperties().Length;

        public FontFamily FontFamily { get; set; }

        public int Size { get; set; } = 14;

        public int Type { get; set; }

        public IPropertyCollectionCore Attribute { get; set; }

        public bool IsReadOnly => false;

        public bool Italic
        {
            get
            {
                if (this.Attribute == null)
                {
                    return this.italic;
                }
                return (bool)this.Attribute["Italic"];
            }
            set
            {
                if (this.Attribute == null)
                {
                    this.italic = value;
                }
                else
                {
                    this.Attribute["Italic"] = value;
                }
            }
        }

        /// <summary>
        /// Uses the nested "Shadow" collection's "Enabled" entry only when that entry is a
        /// non-empty collection; otherwise the private field is used even though Attribute exists.
        /// The setter applies the same test, so a read always goes to the place a write would.
        /// </summary>
        public bool Shadow
        {
            get
            {
                if (this.Attribute == null)
                {
                    return this.shadow;
                }
                if (!(this.Attribute["Shadow"] is IPropertyCollectionCore core) || core.Count == 0)
                {
                    return this.shadow;
                }
                return (bool)core["Enabled"];
            }
            set
            {
                if (this.Attribute == null)
                {
                    this.shadow = value;
                }
                else
                {
                    IPropertyCollectionCore core = this.Attribute["Shadow"] as IPropertyCollectionCore;
                    if ((core == null) || (core.Count == 0))
                    {
                        this.shadow = value;
                    }
                    else
                    {
                        core["Enabled"] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same fallback as Shadow but reads and writes "Color". When no stored brush
        /// is found, each call builds a new default SolidBrushValue, so two reads do not return the
        /// same instance.
        /// </summary>
        public IBrush ShadowColor
        {
            get
            {
                if (this.Attribute == null)
                {
                    if (this.shadowColor != null)
                    {
                        return this.shadowColor;
                    }
                    return new SolidBrushValue { Value = 0x808080, Transparent = 255 };
                }
                if (!(this.Attribute["Shadow"] is IPropertyCollectionCore core) || core.Count == 0)
                {
                    if (this.shadowColor != null)
                    {
                        return this.shadowColor;
                    }
                    return new SolidBrushValue { Value = 0x808080, Transparent = 255 };
                }
                object value = core["Color"];
                if (value != null)
                {
                    return (IBrush)value;
                }
                return new SolidBrushValue { Value = 0x808080, Transparent = 255 };
            }
            set
            {
                if (this.Attribute == null)
                {
                    this.shadowColor = value;
                }
                else
                {
                    IPropertyCollectionCore core = this.Attribute["Shadow"] as IPropertyCollectionCore;
                    if ((core == null) || (core.Count == 0))
                    {
                        this.shadowColor = value;
                    }
                    else
                    {
                        core["Color"] = value;
                    }
                }
            }
        }

        public bool Underline
        {
            get
            {
                if (this.Attribute == null)
                {
                    return this.underline;
                }
                return (bool)this.Attribute["Underline"];
            }
            set
            {
                if (this.Attribute == null)
                {
                    this.underline = value;
                }
                else
                {
                    this.Attribute["Underline"] = value;
                }
            }
        }

        public bool Vertical { get; set; }

        /// <summary>
        /// Gets or sets any public property by name through reflection. An unknown name reads as
        /// null and a write to it is ignored. A value of the wrong type makes SetValue throw.
        /// </summary>
        public object this[string lookup]
        {
            get
            {
                return base.GetType().GetProperty(lookup)?.GetValue(this);
            }
            set
            {
                base.GetType().GetProperty(lookup)?.SetValue(this, value);
            }
        }

        public void Add(IProperty item)
        {
        }

        public void Clear()
        {
        }

        /// <summary>
        /// Clones Attribute through IPropertyValue.Clone when it supports it, then writes the
        /// effective flag and shadow values into the copy. The copy therefore also carries values
        /// that came from the private fields. If Attribute cannot be cloned, the new Font gets a
        /// null Attribute, and its initializer stores the flags in its own fields instead.
        /// </summary>
        public IPropertyValue Clone()
        {
            IPropertyCollectionCore attribute = null;
            if (this.Attribute != null)
            {
                attribute = (this.Attribute as IPropertyValue)?.Clone() as IPropertyCollectionCore;
                if (attribute != null)
                {
                    attribute["Bold"] = this.Bold;
                    attribute["Italic"] = this.Italic;
                    attribute["Underline"] = this.Underline;
                    if (attribute["Shadow"] is IPropertyCollectionCore shadowAttribute)
                    {
                        shadowAttribute["Enabled"] = this.Shadow;
                        shadowAttribute["Color"] = this.ShadowColor;
                    }
                }
            }
            // Attribute is assigned before the flags in this initializer, so the flag setters
            // write into the cloned collection when there is one. FontFamily and the ShadowColor
            // brush are shared with the source, not copied.
            return new Font
            {
                FontFamily = this.FontFamily,
                Type = this.Type,
                Size = this.Size,
                Vertical = this.Vertical,
                Attribute = attribute,
                Bold = this.Bold,
                Italic = this.Italic,
                Underline = this.Underline,
                Shadow = this.Shadow,
                ShadowColor = this.ShadowColor
            };
        }

        public bool Contains(IProperty item)
        {
            return false;
        }

        public void CopyTo(IProperty[] array, int arrayIndex)
        {
        }

        /// <summary>
        /// Releasing only drops the FontFamily reference. The disposed flag makes repeated calls
        /// harmless.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public IEnumerator<IProperty> GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            return new Dictionary<string, object>();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        /// <summary>
        /// Rich text is checked first, so it takes priority over Direction. Otherwise Direction 1
        /// selects vertical measurement and any other value selects horizontal. Each measurement
        /// gets the typeface, availableWidth, Size and the underline flag. The double sizes are
        /// truncated when cast to int, so a width of 12.7 gives 12.
        /// </summary>
        public System.Drawing.Size GetTextSize(string text, int width, int height, ITextLayout txtOption, int availableWidth = 0)
        {
            Typeface typeface = new Typeface(this.FontFamily, this.Italic ? FontStyles.Italic : FontStyles.Normal, this.Bold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal);
            System.Windows.Size size = new System.Windows.Size();
            if (txtOption.RichText)
            {
                size = TextHelper.RichDocumentRect(text, typeface, availableWidth, this.Size, txtOption, this.Underline);
            }
            else if (txtOption.Direction == 1)
            {
                size = TextHelper.VerticalTextRect(text, typeface, availableWidth, this.Size, txtOption, this.Underline);
            }
            else
            {
                size = TextHelper.HorizontalTextRect(text, typeface, availableWidth, this.Size, txtOption, this.Underline);
            }
            return new System.Drawing.Size((int)size.Width, (int)size.Height);
        }

        /// <summary>
        /// Returns exactly what GetTextSize returns for the same text, layout and available width.
        /// </summary>
        public System.Drawing.Size GetTextSizeEqualinterval(string text, int width, int height, int format, ITextLayout txtOption, int availableWidth = 0)
        {
            return this.GetTextSize(text, width, height, txtOption, availableWidth);
        }

        /// <summary>
        /// Hides object.GetType with an int-returning method that gives the type code. That is why
        /// reflection in this class calls base.GetType().
        /// </summary>
        public int GetType()
        {
            return this.Type;
        }

        public bool Remove(IProperty item)
        {
            return false;
        }

        public void SetAttribute(IPropertyCollectionCore attribute)
        {
            this.Attribute = attribute;
        }

        public void SetBold(bool isBold)
        {
            this.Bold = isBold;
        }

        /// <summary>
        /// A null or empty family leaves FontFamily unchanged. Otherwise the name is joined to the
        /// fonts folder, chosen the same way as in InitFamily.
        /// </summary>
        public void SetFamily(string family)
        {
            string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules\\ScreenDesign\\fonts");
            if (!Directory.Exists(path))
            {
                path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fonts");
            }
            if (!string.IsNullOrEmpty(family))
            {
                this.FontFamily = new FontFamily(System.IO.Path.Combine(path, family));
            }
        }

        public void SetItalic(bool isItalic)
        {
            this.Italic = isItalic;
        }

        public void SetSize(int size)
        {
            this.Size = size;
        }

        /// <summary>
        /// For an unknown code, Type becomes 0 and the family is entry 0's horizontal name even
        /// when isVertical is true. Vertical is still stored as passed. For example, SetType(0x120,
        /// true) selects entry 6's vertical name, while SetType(999, true) gives Type 0 with the
        /// default horizontal family.
        /// </summary>
        public void SetType(int type, bool isVertical = false)
        {
            string familyName = FontList.ElementAt(0).FamilyName;
            FontFileInfo info = FontList.FirstOrDefault(i => i.IsSupportTypeCode(type));
            if (info != null)
            {
                familyName = info.GetFontFamilyName(isVertical);
                this.Type = type;
            }
            else
            {
                this.Type = 0;
            }
            this.Vertical = isVertical;
            this.SetFamily(familyName);
        }

        public void SetUnderline(bool isUnderline)
        {
            this.Underline = isUnderline;
        }

        /// <summary>
        /// Guarded by the disposed flag so its work runs once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.FontFamily = null;
                }
                this.disposed = true;
            }
        }

        /// <summary>
        /// Converts a missing or null entry to default(T), for example 0 for int, false for bool
        /// and null for a collection. A non-null value of another type throws InvalidCastException
        /// on the cast.
        /// </summary>
        private static T Value<T>(IPropertyCollectionCore props, string key)
        {
            object value = props[key];
            if (value == null)
            {
                value = default(T);
            }
            return (T)value;
        }

        /// <summary>
        /// One row of FontList: a horizontal family name, an optional vertical one, and the type
        /// codes that select the row.
        /// </summary>
        private class FontFileInfo
        {
            public FontFileInfo()
            {
            }

            public string FamilyName { get; set; }

            public int[] SupportTypeCode { get; set; }

            public string VerticalFamilyName { get; set; }

            /// <summary>
            /// Falls back to FamilyName when vertical text is requested but this row has no
            /// vertical name. For example, the row holding only 0x150 always returns its horizontal
            /// name.
            /// </summary>
            public string GetFontFamilyName(bool vertical)
            {
                if (vertical && !string.IsNullOrEmpty(this.VerticalFamilyName))
                {
                    return this.VerticalFamilyName;
                }
                return this.FamilyName;
            }

            /// <summary>
            /// Linear search of the row's codes. Every row in the table sets SupportTypeCode, so
            /// the array is never null here.
            /// </summary>
            public bool IsSupportTypeCode(int code)
            {
                return this.SupportTypeCode.Any(c => c == code);
            }
        }
    }
}
