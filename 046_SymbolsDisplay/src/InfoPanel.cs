/*
 * Shows a details page for whatever item is handed to the panel. The constructor builds a bordered
 * placeholder panel with a prompt text. Setting InformationToView disposes the current child
 * controls and adds one BaseInfo page, chosen by the item's runtime type and docked to fill.
 * TargetInfoDisplayLanguage is stored and handed to each new page when it is built, and it is also
 * pushed to the page already shown. Set the language before the item so that a newly built page
 * receives it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
	public class InfoPanel : Panel
	{
		/// <summary>
		/// Stays null until the setter runs; every page built in InformationToView receives this
		/// value.
		/// </summary>
		private string	_TargetInfoDisplayLanguage	= null; 

		public InfoPanel()
		{
		    // Layout is suspended while the children are configured, so the panel lays out once at
		    // ResumeLayout instead of after each property change.
		    SuspendLayout();
		
		    Margin				= new Padding(10);
			
		    Panel GeneralInfo	= new Panel();
			
			JaldeMex.SEInformationText
						seText1 = new JaldeMex.SEInformationText();
		    GeneralInfo.SuspendLayout();
		    seText1.SuspendLayout();
		    // 
		    // seText1
		    // 
		    seText1.Dock		= DockStyle.Top;
		    seText1.Location	= new System.Drawing.Point(5, 50);
		    seText1.Name		= "seText1";
		    seText1.Size		= new System.Drawing.Size(278, 100);
		    seText1.TabIndex	= 17;
		    seText1.Text		= "Select a node to see the information"; 

		    // 
		    // GeneralInfo
		    // 
		    GeneralInfo.BorderStyle	= System.Windows.Forms.BorderStyle.FixedSingle;
		    // Fill docking sizes this panel from its parent, so the zero Size set below has no
		    // visible effect.
		    GeneralInfo.Dock		= System.Windows.Forms.DockStyle.Fill;
		    GeneralInfo.Controls.Add(seText1);
		    GeneralInfo.Name		= "GeneralInfo";
		    GeneralInfo.Size		= new System.Drawing.Size(0, 0);
		    
			Controls.Add(GeneralInfo);	
		    
			DoubleBuffered	= true;
		
		    GeneralInfo.ResumeLayout(true);
		    seText1.ResumeLayout(true);
		    ResumeLayout(true);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public String TargetInfoDisplayLanguage
		{
			get {
				return	_TargetInfoDisplayLanguage;
			}
			set { 
				_TargetInfoDisplayLanguage = value;

				// Only the first child is checked. The placeholder built in the constructor is a
				// plain Panel, so the cast gives null and the language is not forwarded until a
				// page is shown.
				if (Controls.Count > 0)
				{
					BaseInfo infoPage = Controls[0] as BaseInfo;
					if (infoPage != null)
					{
						infoPage.TargetInfoDisplayLanguage = value;
					}
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object InformationToView
		{
			set {
				BaseInfo generalInfo	= null;

		        SuspendLayout();

		    	if (Controls.Count > 0)
		    	{
		    		// Children are disposed before Clear because Clear only detaches them from the
		    		// panel.
		    		foreach (Control control in Controls)
		    			control.Dispose();
		    			
		    		Controls.Clear();
		    	}
		    	
		    	// The tests run in order and the first match wins, so a type derived from another
		    	// listed type must be tested before its base type.
		    	if (value is SymbolList)
		    	{
		    		generalInfo = new StatisticsLinkInfo(SatisticsDisplayMode.Symbols, (value as SymbolList).AttachedToLink, _TargetInfoDisplayLanguage);
		    	}
		    	else if (value is DataTypeList)
		    	{
		    		generalInfo = new StatisticsLinkInfo(SatisticsDisplayMode.DataTypes, (value as DataTypeList).AttachedToLink, _TargetInfoDisplayLanguage);
		    	}
		    	else if (value is DataTypesGroup)
		    	{
		    		generalInfo = new DataTypesGroupInfo(value as DataTypeListItem, _TargetInfoDisplayLanguage);
		    	}
				else if (value is StructureDataType)
				{
		    		generalInfo = new StructureDataTypeInfo(value as StructureDataType, _TargetInfoDisplayLanguage);
				}
				else if (value is FunctionBlockDataType)
				{
		    		generalInfo = new FunctionBlockDataTypeInfo(value as FunctionBlockDataType, _TargetInfoDisplayLanguage);
				}
				else if (value is ArrayDataType)
				{
		    		generalInfo = new ArrayDataTypeInfo(value as ArrayDataType, _TargetInfoDisplayLanguage);
				}
				else if (value is EnumerationDataType)
				{
		    		generalInfo = new EnumerationDataTypeInfo(value as EnumerationDataType, _TargetInfoDisplayLanguage);
				}
				else if (value is NamedBasicDataType)
				{
		    		generalInfo = new NamedBasicDataTypeInfo(value as NamedBasicDataType, _TargetInfoDisplayLanguage);
				}
				else if (value is SymbolsGroup)
				{
		    		generalInfo = new SymbolsGroupInfo(value as SymbolsGroup, _TargetInfoDisplayLanguage);
				}
				else if (value is Symbol)
				{
		    		generalInfo = new SymbolInfo(value as Symbol, _TargetInfoDisplayLanguage);
				}
				else if (value is Field)
				{
		    		generalInfo = new FieldInfo(value as Field, _TargetInfoDisplayLanguage);
				}
				else if (value is ArrayDimension)
				{
		    		generalInfo = new ArrayDimensionInfo(value as ArrayDimension, _TargetInfoDisplayLanguage);
				}
				else if (value is ArraySubSymbol)
				{
		    		generalInfo = new ArraySubSymbolInfo(value as ArraySubSymbol, _TargetInfoDisplayLanguage);
				}
				else if (value is FieldSubSymbol)
				{
		    		generalInfo = new FieldSubSymbolInfo(value as FieldSubSymbol, _TargetInfoDisplayLanguage);
				}

				// For null or an unlisted type no page is added, and the panel stays empty because
				// the previous content was already removed.
				if (generalInfo != null)
				{
		    		Controls.Add(generalInfo);
		    		generalInfo.Dock	= DockStyle.Fill;
		    	}

				ResumeLayout();
			}
		}
	}
}
