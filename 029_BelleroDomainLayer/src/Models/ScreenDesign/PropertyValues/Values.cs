/*
 * Defines the value objects that screen-design properties hold. PointsValue stores a flat list of
 * integers, read from a script table, an integer list or comma-separated text, and written back as
 * invariant-culture comma text. ValueProperty<T> and NullableValueProperty<T> each hold one value.
 * They raise PropertyChanged for "Value" only when it really changes, and they save to and restore
 * from a dictionary under the key "Value". The concrete subclasses add Clone, typed equality, a
 * matching hash and, in most cases, an explicit conversion to the raw value. Every value type here
 * reports no children and ignores Add.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Events;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
	public class PointsValue : IPropertyValue, IDictionarySerializer, IPointsValue, IEquatable<PointsValue>
	{
		/// <summary>
		/// One empty list shared by all instances; Add never writes to it, so Children is always
		/// empty.
		/// </summary>
		private static readonly IList<IProperty> children = new List<IProperty>();
		public PointsValue(object obj)
		{
			// Unrecognised input, including null, gives an empty list rather than failing.
			this.Points = PointsValue.ToPoints(obj);
		}
		public IEnumerable<IProperty> Children
		{
			get
			{
				return children;
			}
		}
		public int Count
		{
			get
			{
				// Points has a public setter, so it can be null; Count then reports 0.
				if (this.Points == null)
				{
					return 0;
				}
				return Points.Count;
			}
		}
		public object Data
		{
			get
			{
				return this;
			}
			set
			{
				// Only IPointsValue input is taken; anything else is ignored without an event. The
				// source's list reference is assigned, not copied, so both objects then share one
				// list.
				IPointsValue pointsvalue = value as IPointsValue;
				if (pointsvalue != null)
				{
					this.Points = pointsvalue.Points;
					this.OnPropertyChanged("Value");
				}
			}
		}
		public IList<int> Points { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;

		#region methods
		public int this[int index]
		{
			get { return Points[index]; }
			// Writing through the indexer changes the list in place and raises no PropertyChanged.
			set { Points[index] = value; }
		}

		public void Add(IProperty item)
		{
		}

		public IPropertyValue Clone()
		{
			// Copies into a new list so the clone and the original never share one list.
			var valueCopy = new List<int>();
			foreach (var point in Points)
			{
				valueCopy.Add(point);
			}
			return new PointsValue(valueCopy);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as PointsValue);
		}

		public bool Equals(PointsValue other)
		{
			if (other == null)
				return false;
			// Order matters: [1,2] and [2,1] are unequal.
			return this.Points.SequenceEqual(other.Points);
		}

		public override int GetHashCode()
		{
			// XOR of all points, so equal sequences always hash alike, e.g. [1,2,3] gives 1^2=3,
			// then 3^3=0; duplicates cancel, so [5,5] also gives 0.
			return Points.Aggregate(0, (accum, v) => accum ^ v);
		}

		public IDictionary<string, object> GetSaveDictionary()
		{
			var pointsString = ConvertToString(this.Points);
			return new Dictionary<string, object> { { "Value", pointsString } };
		}

		public string GetValueAsString()
		{
			return ConvertToString(Points);
		}

		#endregion

		#region helpers

		private static IList<int> ToPoints(object obj)
		{
			// Tried in order: script table, then integer list, then text; anything else gives an
			// empty list.
			var scriptTable = obj as IScriptTable;
			if (scriptTable != null)
				return ToPoints(scriptTable);
			var intList = obj as IList<int>;
			if (intList != null)
				return ToPoints(intList);
			var pointsText = obj as string;
			if (pointsText != null)
				return ToPoints(pointsText);
			return new List<int>();
		}

		private static IList<int> ToPoints(IList<int> obj)
		{
			// Returns the caller's list instance itself, so later changes to it show through
			// Points.
			return obj;
		}

		private static IList<int> ToPoints(IScriptTable obj)
		{
			return obj.ToList().Select(x=>(int)x.ToValue()).ToList();
		}

		private static IList<int> ToPoints(string obj)
		{
			// Null is excluded by the caller; empty text gives an empty list.
			if (String.IsNullOrEmpty(obj.ToString()))
				return new List<int>();
			return obj.ToString().Split(',').Select(parts =>
			{
				int point = 0;
				// A part that fails to parse leaves point at 0, e.g. "4,,7" becomes [4,0,7].
				Int32.TryParse(parts, out point);
				return point;
			}).ToList();
		}

		/// <summary>
		/// Joins with commas and then drops the trailing one, e.g. [3,10] builds "3,10," and
		/// returns "3,10"; null or empty input gives "".
		/// </summary>
		private string ConvertToString(IEnumerable<int> collection)
		{
			if (collection == null || !collection.Any())
			{
				return String.Empty;
			}
			var builder = new StringBuilder();
			foreach (int point in collection)
			{
				builder.Append(point.ToString(CultureInfo.InvariantCulture) + ",");
			}
			var result = builder.ToString();
			return result.Substring(0, result.Length-1);
		}

		#endregion
		private void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
	}

	[Serializable]
	public abstract class NullableValueProperty<T> : IPropertyValue, IDictionarySerializer where T : struct 
	{
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		protected Nullable<T> propValue;
		private static readonly IList<IProperty> children = new List<IProperty>();

		public IEnumerable<IProperty> Children
		{
			get { return children; }
		}

		public object Data
		{
			get { return this.Value; }
			set
			{
				// A null object gives an empty value, a boxed T gives that value, and any other
				// type makes the cast throw InvalidCastException.
				this.Value = (Nullable<T>)value;
			}
		}

		public Nullable<T> Value
		{
			get
			{
				return this.propValue;
			}
			set
			{
				// Returns without raising an event when the new value equals the current one,
				// including when both are empty.
				if (value.Equals(this.propValue) || this.propValue.Equals(value) || (value.Equals(null) && this.propValue.Equals(null)))
					return;
				this.propValue = value;
				OnPropertyChanged("Value");
			}
		}

		public abstract IPropertyValue Clone();

		public void Add(IProperty item)
		{
		}

		public IDictionary<string, object> GetSaveDictionary()
		{
			// An empty value boxes to null in the dictionary.
			return new Dictionary<string, object>
			{
				{
					"Value",
					this.propValue
				}
			};
		}

		public NullableValueProperty(IDictionary<string, object> data)
		{
			object storedValue;
			// A missing key, or a stored value that is not a T, leaves the value empty; no event
			// is raised while constructing.
			if(data.TryGetValue("Value", out storedValue))
			{
				if (storedValue is T)
				{
					T pval = (T)storedValue;
					this.propValue = new Nullable<T>(pval);
				}

			}
		}

		protected NullableValueProperty()
		{

		}

		protected NullableValueProperty(Nullable<T> propertyValue)
			: this()
		{
			this.propValue = propertyValue;
		}

		private void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
	}

	[Serializable]
	public abstract class ValueProperty<T> : IPropertyValue, IValueContainer, IDictionarySerializer
	{
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		protected T propValue;
		private static readonly IList<IProperty> children = new List<IProperty>();

		public IEnumerable<IProperty> Children
		{
			get { return children; }
		}

		public object Data
		{
			get { return this.Value; }
			set
			{
				// The object must be a T, otherwise the cast throws; for a value-type T, null also
				// throws.
				this.Value = (T)value;
			}
		}

		public T Value
		{
			get
			{
				return this.propValue;
			}
			set
			{
				// object.Equals copes with null on either side and otherwise uses the value's own
				// Equals.
				if (object.Equals(value, this.propValue))
					return;
				this.propValue = value;
				OnPropertyChanged("Value");
			}
		}

		public abstract IPropertyValue Clone();

		public void Add(IProperty item)
		{
		}

		public virtual IDictionary<string, object> GetSaveDictionary()
		{
			var dict = new Dictionary<string, object>();
			var ePropVal = this as EnumValue;
			// Only for an EnumValue with at least one item, and only while the global flag is set,
			// is a nested dictionary saved. It holds the item list, FallbackValue 0 and the value;
			// otherwise the raw value is stored.
			if (IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary && ePropVal != null && ePropVal.EnumItems != null && ePropVal.EnumItems.Count() > 0)
            {
				var item = new Dictionary<string, object>();
				var itemList = new List<EnumValueItem>();
				foreach (var eitem in ePropVal.EnumItems)
				{
					// Items that are not EnumValueItem end up as null entries in the saved list.
					itemList.Add(eitem as EnumValueItem);
				}
                item.Add("EnumValuesList", itemList);
                item.Add("FallbackValue", 0);
                item.Add("Value", this.propValue);
                dict.Add("Value", item);
            }
            else
            {
                dict.Add("Value", this.propValue);
            }
            return dict;
		}

		public ValueProperty(IDictionary<string, object> data)
		{
			object storedValue;
			if(data.TryGetValue("Value", out storedValue))
			{
				// A missing key, or a stored value of another type, leaves the default of T in
				// place.
				if (storedValue is T)
				{
					T pval = (T)storedValue;
					this.propValue = pval;
				}

			}
		}

		protected ValueProperty()
		{
			
		}

		protected ValueProperty(T propertyValue)
			: this()
		{
			this.propValue = propertyValue;
		}

		private void OnPropertyChanged(string name, object oldValue = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				// The setter passes no old value, so it always gets the plain
				// PropertyChangedEventArgs branch.
				if(oldValue != null)
					handler(this, new PropertyChangedWithValueEventArgs(name, oldValue, this.propValue, false));
				else
					handler(this, new PropertyChangedEventArgs(name));
			}
		}
	}

	[Serializable]
	public class EnumValue : ValueProperty<int>, IEquatable<EnumValue>, IEnumProperty
	{
		/// <inheritdoc />
		public EnumValue()
		{
			
		}

		public IEnumerable<IEnumValueItem> EnumItems { get; set; }

		/// <inheritdoc />
		public EnumValue(int value, IEnumerable<IEnumValueItem> enumItems)
		:base(value)
		{
			this.EnumItems = enumItems;
		}

		public static explicit operator int(EnumValue propertyValue)
		{
			return propertyValue.propValue;
		}

		#region overrides
		/// <inheritdoc />
		public override IPropertyValue Clone()
		{
			// The clone shares the same EnumItems sequence object.
			return new EnumValue(this.propValue, this.EnumItems);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as EnumValue);
		}

		/// <inheritdoc />
		public bool Equals(EnumValue other)
		{
			if (other == null)
				return false;
			// Both item sequences null: only the values are compared; exactly one null: unequal;
			// both present: they must match element by element before the values are compared.
			if (EnumItems != null && other.EnumItems != null)
			{
				if (!EnumItems.SequenceEqual(other.EnumItems))
					return false;
			}
			else if (EnumItems != null || other.EnumItems != null)
				return false;
			return this.propValue == other.propValue;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Items are left out of the hash; equal objects still hash alike because they need
			// equal values.
			return this.propValue.GetHashCode();
		}
		#endregion
	}

	[Serializable]
	public class IntValue : ValueProperty<int>, IEquatable<IntValue>
	{
		/// <inheritdoc />
		public IntValue()
		{
		}

		/// <inheritdoc />
		public IntValue(int value)
		: base(value)
		{
		}

		public static explicit operator int(IntValue propertyValue)
		{
			return propertyValue.propValue;
		}

		#region overrides
		/// <inheritdoc />
		public override IPropertyValue Clone()
		{
			return new IntValue(this.propValue);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as IntValue);
		}

		/// <inheritdoc />
		public bool Equals(IntValue other)
		{
			if (other == null)
				return false;
			return this.propValue == other.propValue;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// The integer is its own hash.
			return this.propValue;
		}
		#endregion
	}

	[Serializable]
	public class LongValue : ValueProperty<Int64>, IEquatable<LongValue>
	{
		public LongValue()
		{
		}

		public LongValue(Int64 value)
		: base(value)
		{
		}

		public static explicit operator long(LongValue propertyValue)
		{
			return propertyValue.propValue;
		}

		#region overrides
		public override IPropertyValue Clone()
		{
			return new LongValue(this.propValue);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as LongValue);
		}

		public bool Equals(LongValue other)
		{
			if (other == null)
				return false;
			return this.propValue == other.propValue;
		}

		public override int GetHashCode()
		{
			return this.propValue.GetHashCode();
		}
		#endregion
	}

	[Serializable]
	public class NullableIntValue : NullableValueProperty<int>, IEquatable<NullableIntValue>
	{
		/// <inheritdoc />
		public NullableIntValue()
		{
		}

		/// <inheritdoc />
		public NullableIntValue(Nullable<int> value)
		: base(value)
		{
		}

		public static explicit operator Nullable<int>(NullableIntValue propertyValue)
		{
			return propertyValue.propValue;
		}

		#region overrides
		/// <inheritdoc />
		public override IPropertyValue Clone()
		{
			if (!this.propValue.HasValue)
				return new NullableIntValue();
			return new NullableIntValue(this.propValue);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as NullableIntValue);
		}

		/// <inheritdoc />
		public bool Equals(NullableIntValue other)
		{
			if (other == null)
				return false;
			// Both the value and HasValue must agree, so null and 0 are unequal even though both
			// default to 0.
			return this.propValue.GetValueOrDefault() == other.propValue.GetValueOrDefault() && this.propValue.HasValue == other.propValue.HasValue;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			if (!this.propValue.HasValue)
			{
				// Null and 0 both hash to 0, which stays consistent with Equals.
				return 0;
			}
			return this.propValue.GetValueOrDefault();
		}
		#endregion
	}

	[Serializable]
	public class BoolValue : ValueProperty<bool>, IEquatable<BoolValue>
	{
		/// <inheritdoc />
		public BoolValue()
		{
		}

		/// <inheritdoc />
		public BoolValue(bool value)
		: base(value)
		{
		}

		public static explicit operator bool(BoolValue propertyValue)
		{
			return propertyValue.propValue;
		}

		#region overrides
		/// <inheritdoc />
		public override IPropertyValue Clone()
		{
			return new BoolValue(this.propValue);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as BoolValue);
		}

		/// <inheritdoc />
		public bool Equals(BoolValue other)
		{
			if (other == null)
				return false;
			return this.propValue == other.propValue;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this.propValue.GetHashCode();
		}
		#endregion
	}

	[Serializable]
	public class StringValue : ValueProperty<string>, IEquatable<StringValue>
	{

		/// <inheritdoc />
		public StringValue()
		{
		}

		/// <inheritdoc />
		public StringValue(string value)
		: base(value)
		{
		}

		public static explicit operator string(StringValue propertyValue)
		{
			return propertyValue.propValue;
		}

		#region overrides
		/// <inheritdoc />
		public override IPropertyValue Clone()
		{
			return new StringValue(this.propValue);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as StringValue);
		}

		/// <inheritdoc />
		public bool Equals(StringValue other)
		{
			if (other == null)
				return false;
			return this.propValue == other.propValue;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// A null string hashes as 0.
			return this.propValue == null ? 0 : this.propValue.GetHashCode();
		}
		#endregion
	}

	[Serializable]
	public class DoubleValue : ValueProperty<double>, IEquatable<DoubleValue>
	{
		/// <inheritdoc />
		public DoubleValue()
		{
		}

		/// <inheritdoc />
		public DoubleValue(double value)
		: base(value)
		{
		}

		public static explicit operator double(DoubleValue propertyValue)
		{
			return propertyValue.propValue;
		}

		#region overrides
		/// <inheritdoc />
		public override IPropertyValue Clone()
		{
			return new DoubleValue(this.propValue);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as DoubleValue);
		}

		/// <inheritdoc />
		public bool Equals(DoubleValue other)
		{
			if (other == null)
				return false;
			// Compared with ==, so a NaN value is unequal even to its own clone, while 0.0 and
			// -0.0 compare equal.
			return this.propValue == other.propValue;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this.propValue.GetHashCode();
		}
		#endregion
	}

	[Serializable]
	public class FloatValue : ValueProperty<string>, IEquatable<FloatValue>
	{
		/// <inheritdoc />
		public FloatValue()
		{
		}

		/// <inheritdoc />
		public FloatValue(String value)
		: base(value)
		{
		}

		public static explicit operator string(FloatValue propertyValue)
		{
			return propertyValue.propValue;
		}

		#region overrides
		/// <inheritdoc />
		public override IPropertyValue Clone()
		{
			return new FloatValue(this.propValue);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as FloatValue);
		}

		/// <inheritdoc />
		public bool Equals(FloatValue other)
		{
			if (other == null)
				return false;
			return this.propValue == other.propValue;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this.propValue == null ? 0 : this.propValue.GetHashCode();
		}
		#endregion
	}

	[Serializable]
	public class StringList : ValueProperty<string>, IEquatable<StringList>
	{
		public IEnumerable<string> ListItems { get; set; }

		/// <inheritdoc />
		public StringList()
		{

		}

		/// <inheritdoc />
		public StringList(string value, IEnumerable<string> enumItems = null)
		:base(value)
		{
			this.ListItems = enumItems;
		}

		public static explicit operator string(StringList propertyValue)
		{
			return propertyValue.propValue;
		}

		#region overrides
		/// <inheritdoc />
		public override IPropertyValue Clone()
		{
			return new StringList(this.propValue, this.ListItems);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as StringList);
		}

		/// <inheritdoc />
		public bool Equals(StringList other)
		{
			if (other == null)
				return false;
			// String == compares characters ordinally; two null strings are equal.
			return this.propValue == other.propValue;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this.propValue == null ? 0 : this.propValue.GetHashCode();
		}
		#endregion
	}

	[Serializable]
	public class TargetDeviceInfoValue : ValueProperty<ITargetDeviceInfo>, IEquatable<TargetDeviceInfoValue>
	{
		/// <inheritdoc />
		public TargetDeviceInfoValue()
		{
		}

		/// <inheritdoc />
		public TargetDeviceInfoValue(ITargetDeviceInfo value)
		: base(value)
		{
		}

		#region overrides
		/// <inheritdoc />
		public override IPropertyValue Clone()
		{
			return new TargetDeviceInfoValue(this.propValue);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as TargetDeviceInfoValue);
		}

		/// <inheritdoc />
		public bool Equals(TargetDeviceInfoValue other)
		{
			if (other == null)
				return false;
			// == on interface-typed operands compares references, so two distinct device info
			// objects are unequal even with the same contents.
			return (this.propValue == other.propValue);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// A null value or a null series name hashes as 0.
			if (this.propValue == null || this.propValue.SeriesName == null)
				return 0;
			// Equal references share a SeriesName, so they always hash alike.
			return this.propValue.SeriesName.GetHashCode();
		}
		#endregion
	}

	[Serializable]
	public class VariableDataTypeList : ValueProperty<string>, IEquatable<VariableDataTypeList>
	{
		public IEnumerable<string> ListItems { get; set; }

		/// <inheritdoc />
		public VariableDataTypeList()
		{

		}

		/// <inheritdoc />
		public VariableDataTypeList(string value, IEnumerable<string> enumItems = null)
		:base(value)
		{
			this.ListItems = enumItems;
		}

		public static explicit operator string(VariableDataTypeList propertyValue)
		{
			return propertyValue.propValue;
		}

		#region overrides
		/// <inheritdoc />
		public override IPropertyValue Clone()
		{
			return new VariableDataTypeList(this.propValue, this.ListItems);
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as VariableDataTypeList);
		}

		/// <inheritdoc />
		public bool Equals(VariableDataTypeList other)
		{
			if (other == null)
				return false;
			return this.propValue == other.propValue;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			return this.propValue == null ? 0 : this.propValue.GetHashCode();
		}
		#endregion
	}
}
