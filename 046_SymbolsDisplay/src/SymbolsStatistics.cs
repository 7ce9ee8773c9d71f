using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
	/// <summary>
	/// Simple class that will provide statistics about the symbols content of a symbol server.
	/// One needs to define the link to evaluate through the "Evaluate" function.
	/// And then, all the various properties will contain the result.
	/// One can also subscribw to the "OnStatisticChanged" event to be notified about changes in statistics
	/// </summary>
	public class SymbolsStatistics
	{
		/// <summary>
		/// Count of symbols (sumbol and sub symbols are not counted separatly ie. structured symbols only counts once)
		/// </summary>
		public int SymbolCount { get; private set; }

		/// <summary>
		/// Count on symbol groups
		/// </summary>
		public int SymbolsGroupCount { get; private set; }

		/// <summary>
		/// Count of subSymbol
		/// </summary>
		public int SubSymbolsCount { get; private set; }

		/// <summary>
		/// Count of enumeration symbols
		/// </summary>
		public int EnumerationSymbolCount { get; private set; }

		/// <summary>
		/// Count of function block symbols
		/// </summary>
		public int FunctionBlockSymbolCount { get; private set; }

		/// <summary>
		/// Count of structure symbols
		/// </summary>
		public int StructureSymbolCount { get; private set; }

		/// <summary>
		/// Count of array symbols
		/// </summary>
		public int ArraySymbolCount { get; private set; }

		/// <summary>
		/// Count of named basic type symbols
		/// </summary>
		public int NamedBasicTypeSymbolCount { get; private set; }

		/// <summary>
		/// Cound of symbols with no datatype defined
		/// </summary>
		public int NotDefinedSymbolCount { get; private set; }

		public int NotDefinedSubSymbolCount { get; private set; }

		public List<string> NotDefinedSymbolIDs { get; private set; }

		public List<string> NotDefinedSubSymbolIDs { get; private set; }


		/// <summary>
		/// Count of data types (type and sub types are not counted separatly ie. structured data types only counts once)
		/// </summary>
		public int DataTypeCount { get; private set; }

		/// <summary>
		/// Count of group of data type
		/// </summary>
		public int DataTypeGroupCount { get; private set; }

		/// <summary>
		/// Count of array data types
		/// </summary>
		public int ArrayDataTypeCount { get; private set; }

		/// <summary>
		/// Count of structure data types
		/// </summary>
		public int StructureDataTypeCount { get; private set; }

		/// <summary>
		/// Count of function block data types
		/// </summary>
		public int FunctionBlockDataTypeCount { get; private set; }

		/// <summary>
		/// Count of enumeration data types
		/// </summary>
		public int EnumerationTypeCount { get; private set; }

		/// <summary>
		/// Count of named basic data type
		/// </summary>
		public int NamedBasicDataTypeCount { get; private set; }

		/// <summary>
		/// Count of all the fields defined in all the definitions
		/// </summary>
		public int FieldsCount { get; private set; }

		/// <summary>
		/// count of items with unknow data type defined
		/// </summary>
		public int NotDefinedDataTypeCount { get; private set; }

		/// <summary>
		/// count of fields with unknow data type defined
		/// </summary>
		public int NotDefinedFieldsCount { get; private set; }

		public List<string> NotDefinedDataTypeIDs { get; private set; }
		public List<string> NotDefinedFieldsIDs { get; private set; }

		private ISymbolsLink _MonitoredLink;

		private int _FieldCountDepth;

		/// <summary>
		/// Simply put a way to evaluate result for any link
		/// </summary>
		public void Evaluate(ISymbolsLink TheLink)
		{
			// Unsubscribe from the previous link first. Otherwise its updates would keep calling
			// WhenMonitoredLinkUpdated, which recounts whatever link is current now.
			if(_MonitoredLink != null)
				DetachFromLink();

			_MonitoredLink = TheLink;

			AtachToLink();
			DoEvaluate();

		}
		
		/// <summary>
		/// Simply zero all counters
		/// </summary>
		public void Reset()
		{
			if(_MonitoredLink != null)
				DetachFromLink();

			_MonitoredLink = null;

			ResetCounters();

			// Listeners get a null sender and null arguments here and in DoEvaluate, so they must
			// read the properties instead.
			if(OnStatisticChanged != null)
				OnStatisticChanged.Invoke(null, null);
		}

		/// <summary>
		/// Event raised each time a value in this item is changed
		/// </summary>
		public event EventHandler OnStatisticChanged;

		/// <summary>
		/// Hard evaluation private minion evaluating whole hierarchy
		/// </summary>
		private void DoEvaluate()
		{
			// The ID lists are created on the first run and only cleared afterwards, so a
			// reference taken to one stays valid across recounts. Before any evaluation they are
			// null.
			ResetCounters();
			
			if(NotDefinedSymbolIDs == null)
				NotDefinedSymbolIDs = new List<string>();

			if(NotDefinedSubSymbolIDs == null)
				NotDefinedSubSymbolIDs = new List<string>();

			if(NotDefinedDataTypeIDs == null)
				NotDefinedDataTypeIDs = new List<string>();

			if(NotDefinedFieldsIDs == null)
				NotDefinedFieldsIDs = new List<string>();

			try
			{
				foreach(DataTypeListItem TheItem in _MonitoredLink.DataTypes)
				{
					ParseDataTypeItem(TheItem);
				}

				foreach(SymbolsListItem TheDataType in _MonitoredLink.Symbols)
				{
					ParseSymbolItem(TheDataType);
				}
			}
			catch(Exception e)
			{
				// Any failure, including the definition-loop guard in ParseFieldItem, discards the
				// partial counts. A failed walk leaves every counter at zero and every ID list
				// empty.
				ResetCounters();
				MessageBox.Show("Issue with link content : " + e.Message + "\nCan't count number of different elements");
			}
			
			// Raised after both a successful and a failed walk.
			if(OnStatisticChanged != null)
				OnStatisticChanged.Invoke(null, null);

		}

		/// <summary>
		/// Simply zero all counter
		/// </summary>
		private void ResetCounters()
		{
			SymbolCount = 0;
			SymbolsGroupCount = 0;

			EnumerationSymbolCount = 0;
			FunctionBlockSymbolCount = 0;
			StructureSymbolCount = 0;
			ArraySymbolCount = 0;
			NamedBasicTypeSymbolCount = 0;
			NotDefinedSymbolCount = 0;

			SubSymbolsCount = 0;
			NotDefinedSubSymbolCount = 0;


			DataTypeCount = 0;
			DataTypeGroupCount = 0;

			ArrayDataTypeCount = 0;
			StructureDataTypeCount = 0;
			FunctionBlockDataTypeCount = 0;
			EnumerationTypeCount = 0;
			NamedBasicDataTypeCount = 0;
			NotDefinedDataTypeCount = 0;

			FieldsCount = 0;
			NotDefinedFieldsCount = 0;

			if(NotDefinedSymbolIDs != null)
				NotDefinedSymbolIDs.Clear();

			if(NotDefinedSubSymbolIDs != null)
				NotDefinedSubSymbolIDs.Clear();

			if(NotDefinedDataTypeIDs != null)
				NotDefinedDataTypeIDs.Clear();

			if(NotDefinedFieldsIDs != null)
				NotDefinedFieldsIDs.Clear();

		}

		/// <summary>
		/// Simple item evaluator
		/// </summary>
		private void ParseSymbolItem(SymbolsListItem TheItem)
		{
			// Groups are counted only in SymbolsGroupCount, never in SymbolCount. Their members,
			// nested groups included, are counted through recursion.
			if(TheItem is SymbolsGroup)
			{
				SymbolsGroupCount++;
				ParseSymbolsGroup(TheItem as SymbolsGroup);
			}
			else
			{
				// Every non-group item must be a Symbol. Anything else gives null here, and the
				// dereference below aborts the whole count.
				Symbol TheSymbol = TheItem as Symbol;
				
				SymbolCount++;
				// Kinds without a case are counted only in SymbolCount.
				switch(TheSymbol.DataTypeKind)
				{
					case DataTypeKind.Enumeration:
						EnumerationSymbolCount++;
						break;

					case DataTypeKind.FunctionBlock:
						FunctionBlockSymbolCount++;
						break;

					case DataTypeKind.Structure:
						StructureSymbolCount++;
						break;

					case DataTypeKind.Array:
						ArraySymbolCount++;
						break;

					case DataTypeKind.NamedBasic:
						NamedBasicTypeSymbolCount++;
						break;

					case DataTypeKind.Undefined:
						NotDefinedSymbolCount++;
						NotDefinedSymbolIDs.Add(TheSymbol.ID);
						break;
				}

				// Sub symbols are counted only for symbols that manage their sub elements.
				if(TheSymbol.ManageSubElements)
				{
					if(TheSymbol.SubSymbols.Count > 0)
					{
						foreach(SubSymbol TheSubSymbol in TheSymbol.SubSymbols)
						{
							ParseSubSymbolItem(TheSubSymbol);
						}
					}
				}

				TheSymbol = null;
			}
		}

		/// <summary>
		/// Simple Sub symbol evaluator.
		/// Can be called recursively as one of the branch may be a structured branch.
		/// </summary>
		private void ParseSubSymbolItem(SubSymbol TheItem)
		{
			SubSymbolsCount++;

			// Array sub symbols are counted but are neither checked for an undefined type nor
			// descended into.
			if(TheItem is ArraySubSymbol == false)
			{
				switch(TheItem.DataTypeKind)
				{
					case DataTypeKind.Undefined:
						NotDefinedSubSymbolCount++;
						NotDefinedSubSymbolIDs.Add(TheItem.ID);
						break;

					// Only structure and function-block branches recurse, and there is no depth
					// guard here.
					case DataTypeKind.FunctionBlock:
					case DataTypeKind.Structure:
						foreach(SubSymbol TheSubSymbol in TheItem.SubSymbols)
						{
							ParseSubSymbolItem(TheSubSymbol);
						}
						break;
				}

			}


		}

		/// <summary>
		/// Simple symbols' group evaluator
		/// </summary>
		private void ParseSymbolsGroup(SymbolsGroup TheGroup)
		{
			foreach(SymbolsListItem TheItem in TheGroup.Symbols)
			{
				ParseSymbolItem(TheItem);
			}

		}

		/// <summary>
		/// Simple data type evaluator
		/// </summary>
		private void ParseDataTypeItem(DataTypeListItem TheItem)
		{

			if(TheItem as DataTypesGroup !=null)
			{
				DataTypeGroupCount++;
				ParseDataTypesGroup(TheItem as DataTypesGroup);
			}
			else
			{
				// Every non-group item must be a DataTypeBase whose Kind matches its concrete
				// class, since each case casts by Kind.
				DataTypeBase TheType = TheItem as DataTypeBase;
				DataTypeCount++;

				switch(TheType.Kind)
				{
					case ComplexDataTypeKind.Enumeration:
						EnumerationTypeCount++;
						// A type counts as not defined when its base type is undefined. Structures
						// and function blocks never add here; their undefined fields go to
						// NotDefinedFieldsCount instead.
						if((TheItem as EnumerationDataType).BaseOfType == DataTypeKind.Undefined)
						{
							NotDefinedDataTypeCount++;
							NotDefinedDataTypeIDs.Add(TheItem.ID);
						}

						break;

					case ComplexDataTypeKind.FunctionBlock:
						FunctionBlockDataTypeCount++;
						FunctionBlockDataType TheFBType = TheItem as FunctionBlockDataType;

						if(TheFBType.InputFields.Count > 0)
							foreach(Field TheField in TheFBType.InputFields)
								ParseFieldItem(TheField);

						if(TheFBType.OutputFields.Count > 0)
							foreach(Field TheField in TheFBType.OutputFields)
								ParseFieldItem(TheField);

						if(TheFBType.InOutFields.Count > 0)
							foreach(Field TheField in TheFBType.InOutFields)
								ParseFieldItem(TheField);

						if(TheFBType.Parameters.Count > 0)
							foreach(Field TheField in TheFBType.Parameters)
								ParseFieldItem(TheField);


						TheFBType = null;
						break;

					case ComplexDataTypeKind.Structure:
						StructureDataTypeCount++;
						StructureDataType TheStructType = TheItem as StructureDataType;

						// Structure fields may be null. The four function-block lists must not be
						// null.
						if(TheStructType.Fields != null)
						{
							if(TheStructType.Fields.Count > 0)
								foreach(Field TheField in TheStructType.Fields)
									ParseFieldItem(TheField);
						}

						TheStructType = null;
						break;

					case ComplexDataTypeKind.Array:
						ArrayDataTypeCount++;
						if((TheItem as ArrayDataType).DataTypeKind == DataTypeKind.Undefined)
						{
							NotDefinedDataTypeCount++;
							NotDefinedDataTypeIDs.Add(TheItem.ID);
						}

						break;

					case ComplexDataTypeKind.NamedBasic:
						NamedBasicDataTypeCount++;
						if((TheItem as NamedBasicDataType).OverridenType == DataTypeKind.Undefined)
						{
							NotDefinedDataTypeCount++;
							NotDefinedDataTypeIDs.Add(TheItem.ID);
						}

						break;

				}
			}
		}

		/// <summary>
		/// Simple field evaluator
		/// </summary>
		private void ParseFieldItem(Field TheItem)
		{
			if(_FieldCountDepth > 100)
			{
				// The -1 does not survive: DoEvaluate catches the exception and zeroes all
				// counters.
				FieldsCount = -1;
				throw new Exception("Data Type definition might contain definition loop");
			}

			FieldsCount++;

			_FieldCountDepth++;

			switch(TheItem.DataTypeKind)
			{
				case DataTypeKind.Undefined:
					NotDefinedFieldsCount++;
					NotDefinedFieldsIDs.Add(TheItem.ID);
					break;

			}

			_FieldCountDepth--;

		}

		/// <summary>
		/// Simple group of data type evaluator
		/// </summary>
		private void ParseDataTypesGroup(DataTypesGroup TheGroup)
		{
			foreach(DataTypeListItem TheItem in TheGroup.DataTypes)
			{
				ParseDataTypeItem(TheItem);
			}

		}

		/// <summary>
		/// Whatch from link update
		/// </summary>
		private void AtachToLink()
		{
			if(_MonitoredLink != null)
				_MonitoredLink.OnLinkUpdated += WhenMonitoredLinkUpdated;
		}

		/// <summary>
		/// Stop watching from link updates
		/// </summary>
		private void DetachFromLink()
		{
			if(_MonitoredLink != null)
				_MonitoredLink.OnLinkUpdated -= WhenMonitoredLinkUpdated;
		}

		/// <summary>
		/// Every link update reruns the full walk and raises OnStatisticChanged.
		/// </summary>
		private void WhenMonitoredLinkUpdated(Object Obj, ISymbolsLink LinkInfo)
		{
			DoEvaluate();
		}
	}
}
