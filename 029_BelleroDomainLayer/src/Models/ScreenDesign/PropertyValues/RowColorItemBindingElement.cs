/*
 * Describes a row color taken from an item binding: a source string plus an optional converter
 * value, with no child properties of its own. Clone deep-copies the converter. Equals and
 * GetHashCode compare the source ordinally and the converter by Equals. GetSaveDictionary writes
 * Type "ItemBinding", the Source and, when present, the converter's own save dictionary.
 */
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
	public class RowColorItemBindingElement : IPropertyValue, IEquatable<RowColorItemBindingElement>
	{
		/// <summary>
		/// Static and never filled, since Add does nothing, so every instance reports the same
		/// empty Children.
		/// </summary>
		private static readonly IList<IProperty> children = new List<IProperty>();
		private IPropertyValue converter = null;
		private string source;

		public RowColorItemBindingElement() { }
		public RowColorItemBindingElement(string _source, IPropertyValue _converter) : this()
		{
			source = _source;
			if (_converter != null)
				converter = _converter;
		}

		public IEnumerable<IProperty> Children { get { return children; } }

		public IPropertyValue Converter
		{
			get
			{
				return converter;
			}
		}

		public BrushValue DefaultBrush
		{
			get
			{
				// A new brush over a null collection is created on each read; RowColorValue uses
				// it as the fallback brush in binding mode.
				return new BrushValue(null);
			}
		}

		public string Source
		{
			get
			{
				return source;
			}
		}

		public void Add(IProperty item)
		{
		}

		public IPropertyValue Clone()
		{
			return new RowColorItemBindingElement(source, converter?.Clone());
		}

		public bool Equals(RowColorItemBindingElement other)
		{
			if (other == null)
				return false;
			if (string.CompareOrdinal(Source, other.source) != 0)
				return false;
			if (converter == null)
			{
				if (other.converter == null)
					return true;
				else
					return false;
			}
			return converter.Equals(other.converter);
		}

		public override bool Equals(object obj)
		{
			var d = obj as RowColorItemBindingElement;
			if (d == null)
				return false;
			return Equals(d);
		}

		public override int GetHashCode()
		{
			return (Source?.GetHashCode() ?? 0) ^ (Converter?.GetHashCode() ?? 0);
		}

		public IDictionary<string, object> GetSaveDictionary()
		{
			var ret = new Dictionary<string, object>
			{
				{ "Type", "ItemBinding" },
				{ "Source", Source }
			};
			if (converter != null)
			{
				var converterSave = converter.GetSaveDictionary();
				ret.Add("Converter", converterSave);
			}
			return ret;
		}

		public bool IsSame(IPropertyValue other)
		{
			var po = other as RowColorItemBindingElement;
			if (po == null)
				return false;
			if (Source != po.Source)
				return false;
			// Unlike Equals, this compares Source with string equality and the converter through
			// its own IsSame.
			return Converter.IsSame(po.Converter);
		}

	}
}
