/*
 * Represents a row color that is either a solid brush or an item binding, depending on which field
 * is set. When itemBinding is non-null it takes priority: Type, ForeBrush and GetColor read the
 * binding's fallback DefaultBrush, while Clone, Equals, GetHashCode and GetSaveDictionary switch
 * on IsItemBinding. Dispose releases only the brush.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
	public class RowColorValue : IPropertyValue, IBrush, IEquatable<RowColorValue>, IDisposable
	{
		BrushValue brush;
		RowColorItemBindingElement itemBinding;

		public RowColorValue()
		{
			// Starts with a brush over an empty property collection, so brush is non-null by
			// default.
			brush = new BrushValue(new PropertyCollectionCore());
		}
		public RowColorValue(IPropertyValue data, string type) : this()
		{
			if (data == null)
				throw new ArgumentNullException();

			if (data != null)
			{
				// For "ItemBinding", data that is not a binding element leaves itemBinding null;
				// for "SolidColor", data that is not a BrushValue sets brush to null; any other
				// type keeps the default brush.
				if (type == "ItemBinding")
					itemBinding = data as RowColorItemBindingElement;
				else if (type == "SolidColor")
					brush = data as BrushValue;
			}
		}

		public Brush BackBrush { get; }

		// 배경 무늬 값
		public DashStyle BackPattern { get; }

		public BrushValue BrushObj
		{
			get { return brush; }
			set { brush = value; }
		}

		/// <summary>
		/// Children always come from the stored brush, even in binding mode.
		/// </summary>
		public IEnumerable<IProperty> Children => brush.Children;

		public Brush ForeBrush => BrushValue.ForeBrush;

		public DashStyle ForePattern => brush.ForePattern;

		public bool IsItemBinding => itemBinding != null;

		public RowColorItemBindingElement ItemBindingObj
		{
			get { return itemBinding; }
			set { itemBinding = value; }
		}

		public int Type => BrushValue.Type;

		private BrushValue BrushValue
		{
			get
			{
				// In binding mode this returns a fresh brush from DefaultBrush on every read.
				return IsItemBinding ? ItemBindingObj.DefaultBrush : brush;
			}
		}

		public void Add(IProperty item)
		{
			BrushObj.Add(item);
		}

		public IPropertyValue Clone()
		{
			// The clone keeps the same mode and deep-copies whichever field is active.
			if (IsItemBinding)
				return new RowColorValue(itemBinding.Clone(), "ItemBinding");
			else
				return new RowColorValue(brush.Clone(), "SolidColor");
		}

		/// <summary>
		/// Compares by value, so this returns true when obj is a RowColorValue holding equal
		/// content.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;

			return Equals(obj as RowColorValue);
		}

		public bool Equals(RowColorValue other)
		{
			if (other == null)
				return false;

			if (other.IsItemBinding != IsItemBinding)
				return false;

			return IsItemBinding
				? itemBinding.Equals(other.itemBinding)
				: brush.Equals(other.brush);
		}

		public int GetColor()
		{
			var b = BrushValue;
			return b == null ? 0 : b.GetColor();
		}

		public override int GetHashCode()
		{
			return IsItemBinding ? ItemBindingObj.GetHashCode() : BrushObj.GetHashCode();
		}

		public IDictionary<string, object> GetSaveDictionary()
		{
			// Binding mode wraps the binding's dictionary under a "Value" key, while solid mode
			// returns the brush's dictionary as it is.
			if (IsItemBinding)
			{
				var d = new Dictionary<string, object>();
				var itemBindingSave = itemBinding.GetSaveDictionary();
				d.Add("Value", itemBindingSave);
				return d;
			}
			else
				return brush.GetSaveDictionary();
		}

		#region dispose

		bool disposed;

		~RowColorValue()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls do nothing; the finalizer path, with disposing
			// false, releases nothing and only sets the flag.
			if (disposed)
				return;

			if (disposing)
			{
				if (brush != null)
					brush.Dispose();
			}

			disposed = true;
		}
		#endregion
	}
}
