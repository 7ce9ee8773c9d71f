using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.CommonControls.ColorControls;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels.TargetChange;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Windows;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.PropertyInspector.ViewModels.ImageBrowser;

namespace Bellero.PropertyInspector.ViewModels
{
	/// <summary>
	/// Static helpers that decide which properties of a screen object get an editor in the property
	/// inspector, create that editor, list the primary properties and dispose editors. All state
	/// comes from the arguments, apart from the static PropertyMarker field.
	/// </summary>
	public static class PropertyViewModelExtensions
	{
		#region Fields and Properties

		public static IPropertyMarkerContainer PropertyMarker;

		#endregion

		#region PublicMethods		

		/// <summary>
		/// Method to check whether a view model should be created for the given property of the given property object
		/// </summary>
		/// <param name="property">Property instance</param>
		/// <param name="propertyObject">Property object holding the property</param>
		/// <returns>True if the property passes the filter</returns>
		public static bool CanCreateProperty(IProperty property, IPropertyObject propertyObject)
		{
			// Objects whose parent is an IScreen use the stricter root filter, which also hides
			// "Location". When propertyObject is null, the null-conditional makes the test false,
			// so the ordinary filter is used.
			return propertyObject?.Parent is IScreen ? PropertyFilterForRootObject(property) : PropertyFilter(property);
		}

		/// <summary>
		/// Method to create the PropertyViewModel based on Root PropInspMetadata
		/// </summary>
		/// <param name="property">Property instance</param>
		/// <param name="undoGroup">undo/redo grouping instance</param>
		/// <param name="graphicObj">graphic object</param>
		/// <param name="focusManager">screen focus manager</param>
		/// <param name="factoryAggregator">factory aggregator holding all factories</param>
		/// <param name="targetService">Target service</param>	 
		/// <param name="rootMetadata">Property inspector meta object</param>	
		/// <returns>Created instance for PropertyViewModel or its derived class</returns>
		public static AbstractPropertyViewModel CreateViewModel(this IProperty property,
		                                                        IUndoRedoGroup undoGroup,
		                                                        IPropertyObject graphicObj,
		                                                        IScreenFocusManager focusManager,
		                                                        IFactoryAggregator factoryAggregator,
		                                                        ITargetService targetService,														
																IPropertyMarkerContainer propertyMarkerContainer,
		                                                        IUnityContainer unityContainer,
		                                                        PropertyInspectorMetadata rootMetadata = null)
		{
			// This stays null unless a presentation type is given and it maps to an editor. A null
			// result means the property type switch below decides.
			AbstractPropertyViewModel retVal = null;

			// 1. call the logic which creates viewmodel based on the presentation type
			if (!string.IsNullOrEmpty(rootMetadata?.PresentationType))
			{
				// A non-empty presentation type from the metadata takes priority over
				// property.Type. A property whose type is "Enum" but whose hint is "Font" gets the
				// font editor, not the enum editor.
				retVal = CreateViewModelBasedOnPresentationType(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
			}

			// The presentation-type lookup returns null when neither of its lists knows the hint.
			// Only then is the property's own type used.
			if (retVal != null) return retVal;

            // Type names are matched with case-sensitive string comparison. An unknown,
            // differently cased or null type falls to the default case and gets the plain
            // PropertyViewModel, so every property still gets an editor.
            switch (property.Type)
            {
                // Brush and Color properties share one editor, which also receives the metadata.
                case "Brush":
                case "Color":
                    return new BrushPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,propertyMarkerContainer,unityContainer,rootMetadata);
                case "Enum":
			        IEnumerable<IEnumValueItem> enumValueList = null;
			        // The selectable items come from the property itself, so enum, range-enum and
			        // frames-enum editors show only the values that property defines.
			        enumValueList = EnumHelper.GetEnumValueBasedOnProperty(property);
                    return new EnumPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, enumValueList);

                // Same value source as "Enum", but the range-enum editor receives it.
                case "ConverterRangeEnum":
                    IEnumerable<IEnumValueItem> valueList = EnumHelper.GetEnumValueBasedOnProperty(property);
                    return new RangeEnumPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, valueList);
                // This branch is reached only when no "FramesEnum" presentation hint was given.
                // With the hint, the presentation-type lookup builds the same editor first.
                case "FramesEnum":
                    IEnumerable<IEnumValueItem> framesValueList = EnumHelper.GetEnumValueBasedOnProperty(property);
                    return new EnumFramesPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,propertyMarkerContainer, unityContainer, framesValueList);
                case "Struct":
				// A click trigger is edited like a struct, with its members as nested editors
				// built from the metadata.
				case "ClickTrigger":
					return new StructPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
				case "StringList":
					// The string-list and variable-data-type editors receive null in the last
					// argument instead of the metadata.
					return new StringListPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, null);
				case "VariableDataTypeList":
					return new VariableDataTypeViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, null);
                

				// "StructList" and "List" share the same list editor, and both pass the metadata
				// on.
				case "StructList":
				case "List":
					return new StructListPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer,rootMetadata);
            
				case "Criteria":
                    return new CriteriaPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
				
				case "TargetInfo":															   
					return new TargetChangeViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
				
				case "Range":
					return new RangePropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);

				case "VariableString":
					return new VariableStringPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
				// "Int" and "IntProperty" are two type names for the same integer editor.
				case "Int":
				case "IntProperty":
					return new IntPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);

				// Fallback for every type not listed above.
				default:
					return new PropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,propertyMarkerContainer,unityContainer);

			}
		}

		#region create viewModel based on root PresentationType

		/// <summary>
		/// Method to create the PropertyViewModel Based On Root PresentationType
		/// </summary>
		/// <param name="property">Property instance</param>
		/// <param name="undoGroup">undo/redo grouping instance</param>
		/// <param name="graphicObj">graphic object</param>
		/// <param name="focusManager">screen focus manager</param>
		/// <param name="factoryAggregator">factory aggregator holding all factories</param>
		/// <param name="targetService">Target service</param>
		/// <param name="rootMetadata">Property inspector meta object</param>	
		/// <returns>Created instance for PropertyViewModel or its derived class, or null if no PresentationType matches</returns>
		public static AbstractPropertyViewModel CreateViewModelBasedOnPresentationType(IProperty property,
		                                                        IUndoRedoGroup undoGroup,
		                                                        IPropertyObject graphicObj,
		                                                        IScreenFocusManager focusManager,
		                                                        IFactoryAggregator factoryAggregator,
		                                                        ITargetService targetService,														  
																IPropertyMarkerContainer propertyMarkerContainer,
		                                                        IUnityContainer unityContainer,
		                                                        PropertyInspectorMetadata rootMetadata = null)
		{
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "AlarmGroupLabel")
			{
				// The hints in this method are checked in order and the first match wins. Any hint
				// also listed in the second lookup is therefore always handled here.
				return new AlarmGroupLabelViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "DataFolderBrowser")
			{
				return new DataFolderBrowserViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "VariableAddress")
			{
				return new VariableAddressViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "BaseAddress")
			{
				return new BaseAddressViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "ImagePath")
			{
				return new ImageBrowserViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "IconPath")
            {
                return new IconPathViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "MomentaryBitDelay")
            {
                return new MomentaryDelayPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "Font")
            {
                return new FontViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "FontAttributeStruct")
			{
				// The struct view model is used only to produce its placeholder. The placeholder
				// is what the inspector shows, not the struct view model itself.
				FontAttributeStructViewModel viewModel = new FontAttributeStructViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
				return viewModel.GetPlaceholderViewModel();
			}
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "ShadowPreset")
			{
				// Same pattern as the font attribute struct: build the struct view model, then
				// return its placeholder.
				ShadowPresetStructViewModel shadowPresetViewModel = new ShadowPresetStructViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
				return shadowPresetViewModel.GetPlaceholderViewModel();
			}
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "FolderBrowser")
            {
                return new FolderBrowserViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "WebBrowser")
            {
                return new WebBrowserViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "InitialScreenID")
            {
                return new InitialScreenIDViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "DateTimeFormat")
            {
                return new DateTimeFormatViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "TimeFormat")
            {
                return new TimeFormatViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "Password")
            {
                return new PasswordViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "Date")
            {
                return new DateViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "GroupId")
            {
                return new UserGroupPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "States")
            {
                // The states editor needs the metadata; most editors in this method do not receive
                // it.
                return new StatesViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer,rootMetadata);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "PanelId")
            {
                return new ScreenIdPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "LanguageIdEnum")
			{
				return new LanguageIdEnumViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "Frames")
            {
                return new FramesViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "FramesEnum")
            {
                // Same construction as the "FramesEnum" type case. Values are read from the
                // property, not from the metadata.
                IEnumerable<IEnumValueItem> framesValueList = EnumHelper.GetEnumValueBasedOnProperty(property);
                return new EnumFramesPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, framesValueList);
            }
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "DisplayType")
			{
				// The display-type editor receives null instead of the metadata.
				return new DisplayTypeViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, null);
			}
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "PanelId")
            {
                return new ScreenIdPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
            //Create Viewmodel based on Root PresentationType
            if (rootMetadata.PresentationType == "VariableTextBox")
            {
                return new VariableTextBoxViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "Transparency")
			{
				return new TransparencyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "RecipeID")
			{
				return new RecipeIDViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "MultilineText")
            {
                return new MultilineTextBoxViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "ColumnsSelector")
			{
				return new ColumnsSelectorViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
			}

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "ColumnsActiveSelector")
            {
                return new ColumnsActiveSelectorViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer,rootMetadata);
            }

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "ColumnsHistoricalSelector")
            {
                return new ColumnsHistoricalSelectorViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
            }

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "Int" || rootMetadata.PresentationType == "Bool" || rootMetadata.PresentationType == "Double" || rootMetadata.PresentationType == "Long" || rootMetadata.PresentationType == "ULong")
			{
				// The numeric and boolean hints all share the initial-value editor. For example,
				// "Int", "Bool", "Double", "Long" and "ULong" all produce a
				// VariableInitialValuePropertyViewModel.
				return new VariableInitialValuePropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "VariableDimension")
			{
				return new VariableDimensionViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "ContentIdList")
			{
				return new ContentIdListViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
			}

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "DoubleCurrentValue")
			{
				return new DoubleValuePropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			// No hint above matched, so the second list is tried. Its null result tells
			// CreateViewModel to fall back to the property type.
			return CreateViewModelBasedOnPresType(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
		}

		#endregion

		#region create viewModel based on PresentationType

		/// <summary>
		/// Method to create the PropertyViewModel Based On PresentationType
		/// </summary>
		/// <param name="property">Property instance</param>
		/// <param name="undoGroup">undo/redo grouping instance</param>
		/// <param name="graphicObj">graphic object</param>
		/// <param name="focusManager">screen focus manager</param>
		/// <param name="factoryAggregator">factory aggregator holding all factories</param>
		/// <param name="targetService">Target service</param>
		/// <returns>Created instance for PropertyViewModel or its derived class, or null if no PresentationType matches</returns>
		private static AbstractPropertyViewModel CreateViewModelBasedOnPresType(IProperty property,
		                                                        IUndoRedoGroup undoGroup,
		                                                        IPropertyObject graphicObj,
		                                                        IScreenFocusManager focusManager,
		                                                        IFactoryAggregator factoryAggregator,
		                                                        ITargetService targetService,
																IPropertyMarkerContainer propertyMarkerContainer,
		                                                        IUnityContainer unityContainer,
		                                                        PropertyInspectorMetadata rootMetadata = null)
		{
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "OperationLog")
			{
				// Second part of the presentation-type lookup, checked in order. The result is
				// null when nothing matches.
				return new OperationLogPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "VariableAddress")
			{
				return new VariableAddressViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "BaseAddress")
			{
				return new BaseAddressViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "ImagePath")
			{
				return new ImageBrowserViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "IconPath")
			{
				return new IconPathViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "Font")
			{
				return new FontViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "FolderBrowser")
			{
				return new FolderBrowserViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "InitialScreenID")
			{
				return new InitialScreenIDViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "DateTimeFormat")
			{
				return new DateTimeFormatViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "TimeFormat")
			{
				return new TimeFormatViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "Password")
			{
				return new PasswordViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "TimeOfDay" || rootMetadata.PresentationType == "Time" || rootMetadata.PresentationType == "DateTime")
			{
				// Time of day, time and date-time hints share one date/time editor.
				return new DateTimeViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "SecurityLevel")
			{
				return new SecurityLevelPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "BoolToEnum")
			{
				return new BoolToEnumViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "FileManagerSortColumn")
			{
				return new FileManagerSortColumnEnumViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "AlarmSummarySortColumn")
			{
				return new AlarmSummarySortColumnViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "TargetToDataLocation")
			{
				// The four data-location hints share one editor and differ only in the key passed
				// as the last argument. Changing a key changes what that editor is given.
				return new TargetToDataLocationViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer,"PI_DATALOCATION_INTERNAL");
			}
            //Create Viewmodel based on PresentationType
            if (rootMetadata.PresentationType == "LocalStorageDataLocation")
			{
				return new TargetToDataLocationViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer,"PI_DATALOCATION_LOCALSTORAGE");
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "InternalDataLocation")
            {
                return new TargetToDataLocationViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, "PI_SAVEIN_INTERNAL");
            }
            //Create Viewmodel based on PresentationType
            if (rootMetadata.PresentationType == "BackupMemoryDataLocation")
            {
                return new TargetToDataLocationViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, "PI_SAVEIN_BACKUPMEMORY");
            }
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "ExportImportDataLocation")
			{
				return new ExportImportPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
            //Create Viewmodel based on PresentationType
            if (rootMetadata.PresentationType == "PictureDisplayProperty")
            {
                return new PictureDisplayPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "LoggingGroupEnum")
			{
				return new VariableSourceEnumViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

            //Create Viewmodel based on PresentationType
            if (rootMetadata.PresentationType == "IntToEnum")
            {
                return new IntToEnumViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,propertyMarkerContainer, unityContainer);
            }

			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "DataSourceIntToEnum")
			{
				return new DataSourceIntToEnumViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "IntToEnumColorSet")
			{
				return new IntToEnumColorSetViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "StorageTypeToEnum")
			{
				return new StorageTypeToEnumViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "StorageCollection")
			{
				return new StorageCollectionViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "CustomEnum")
			{
				return new CustomEnumViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "TrendGraphChannel")
            {
                // Both trend graph channel hints build the same channel editor with the metadata.
                return new TrendGraphChannelsViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer,rootMetadata);
            }
            //Create Viewmodel based on PresentationType
            if (rootMetadata.PresentationType == "TrendGraphDivideModeChannel")
            {
                return new TrendGraphChannelsViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
            }
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "NoOfCertificationList")
			{
				return new CertificationPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "FileBrowse")
			{
				return new OpcCertificationFileBrowserViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "IngredientColumnSelection")
			{
				return new IngredientColumnSelectionViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "FontType")
			{
				return new FontTypeViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "RangeConvertor")
			{
				return new RangeConditionViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "ColorID")
			{
				// "ColorID" and "ColorCode" share one editor. The ColorSelectorType argument picks
				// whether the selector works with color IDs or color codes.
				return new CustomColorValueViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, ColorSelectorType.ID);
			}
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "ColorCode")
			{
				return new CustomColorValueViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, ColorSelectorType.RGB);
			}

			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "AlarmGroup")
            {
                return new AlarmGroupPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
            }
			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "ExpressionEditorBrowser")
			{
				return new ExpressionEditorBrowserViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "VariablePropertyString")
			{
				return new VariablePropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "OverwriteInputRange")
			{
				return new IngredientOverwriteViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}

			//Create Viewmodel based on PresentationType
			if (rootMetadata.PresentationType == "IngredientVariablePropertyString")
			{
				return new IngredientVariableViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "ValidatedInt")
			{
				return new ValidatedIntPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer,rootMetadata);
			}
			//Create Viewmodel based on Root PresentationType
			if (rootMetadata.PresentationType == "ColumnWidth")
			{
				return new ColumnWidthPropertyViewModel(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer);
			}
		    // No presentation hint matched, so null signals the caller to fall back to the
		    // property type switch.
		    return null;
		}

		#endregion

		/// <summary>
		/// Extension method to dispose disposable properties
		/// </summary>
		/// <param name="collection">Collection instance</param>
		public static void DisposeDisposables(this IPropertyCollection collection)
		{
			//Apply "OfType" extension to get instances of IDisposable implementation
			foreach (IDisposable disposableProperty in collection.OfType<IDisposable>())
			{
				// Only elements that implement IDisposable are disposed; all others are skipped.
				// An empty collection does nothing.
				disposableProperty.Dispose();
			}
		}

		/// <summary>
		/// Extension method that returns collection of default and global default delaration properties
		/// </summary>
		/// <param name="propObj">Property Container instance</param>
		/// <returns>Collection of Default and global properties</returns>
		public static IEnumerable<IProperty> GetDefaultProperties(this IPropertyObject propObj)
		{
			// Global defaults come first, then defaults. Union drops properties that appear in
			// both, so each one is returned once.
			return propObj.Properties.GlobalDefaults.Union(propObj.Properties.Defaults);
		}

		/// <summary>
		/// Extension method returns property list based on source and objectModel
		/// </summary>
		/// <param name="source">observable collection of AbstractPropertyViewModel</param>
		/// <param name="objectModel">PropertyObject based on cc file</param>
		/// <returns>Instance of IList<string></returns>
		public static IList<string> GetPrimaryProperties(this ObservableCollection<AbstractPropertyViewModel> source, IPropertyObject objectModel)
		{
			// The result stays empty when the object has no script, or the script has no
			// "PropertyDefinition" entry.
			IList<string> primaryProp = new List<string>();

			if (objectModel?.Script != null && (objectModel?.Script as IScriptTable).ContainsKey("PropertyDefinition"))
			{
				// Runs the script's "PropertyDefinition" function with no arguments. Its mapped
				// result is a table of property definitions.
				var propDef = (objectModel.Script as IScriptTable)?.Invoke("PropertyDefinition", null);
				IDictionary<string, object> ScriptTable = propDef.Mapping();
				// Each value is one property definition. Values that are not dictionaries are
				// skipped.
				var propertyDefinitions = ScriptTable.Values;
				foreach (var p in propertyDefinitions)
				{
					var prop = p as IDictionary<string, object>;
					if (prop != null)
					{
						if (prop.ContainsKey("Primary"))
						{
							// The value's text form is parsed with bool.Parse. "true" and "False"
							// are accepted in any case. Any other text, such as "1" or "yes",
							// throws FormatException and ends the whole call.
							bool primary = bool.Parse(prop["Primary"].ToString());
							if (primary)
							{
								// A definition marked primary but without a "Name" entry is
								// ignored.
								if (prop.ContainsKey("Name"))
								{
									string propertyName = prop["Name"].ToString();
									// The name must match an existing editor exactly, with
									// case-sensitive ordinal comparison. Primary properties that
									// were filtered out, such as names starting with "_" or
									// "Location" on a root object, have no editor and are left
									// out.
									var propertyModelBasedOnName = source.FirstOrDefault(x => string.Equals(x.Name, propertyName, StringComparison.Ordinal));
									if (propertyModelBasedOnName != null)
									{
										// The order follows the script table's value order. If two
										// definitions name the same property, that name is added
										// twice.
										primaryProp.Add(propertyName);
									}
								}
							}
						}
					}
				}
			}

			// Contains only names that are marked primary and have an editor in source.
			return primaryProp;
		}

		#endregion

		#region Private Methods

		/// <param name="source">Property collection instance</param>
		/// <param name="undoGroup">undo/redo grouping instance</param>
		/// <param name="graphicObj">graphic object</param>
		/// <param name="focusManager">screen focus manager</param>
		/// <param name="factoryAggregator">factory aggregator holding all factories</param>
		/// <param name="targetService">Target service</param>
		/// <returns>Created instance for PropertyViewModel or its derived class</returns>
		public static ObservableCollection<AbstractPropertyViewModel> ToViewModels(this IPropertyCollection source,
		                                                                           IUndoRedoGroup undoGroup,
		                                                                           IPropertyObject graphicObj,
		                                                                           IScreenFocusManager focusManager,
		                                                                           IFactoryAggregator factoryAggregator,
		                                                                           ITargetService targetService,
		                                                                           IPropertyMarkerContainer propertyMarkerContainer,
		                                                                           IUnityContainer unityContainer)
		{
			//Initalize collection property instance
			ObservableCollection<AbstractPropertyViewModel> retVal = new ObservableCollection<AbstractPropertyViewModel>();

			//Iterate each property
			source.Where(x =>
			             {
				             // graphicObj must not be null here, unlike in CanCreateProperty,
				             // where a null object selects the ordinary filter. Parent is read
				             // again for every property.
				             if (graphicObj.Parent is IScreen)
				             {
					             return PropertyFilterForRootObject(x);
				             }
				             return PropertyFilter(x);
			             })
			      .ForEach(x => retVal.Add(CreateViewModel(x, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)));

			//Return property instance
			return retVal;
		}

		/// <summary>
		/// Ordinary filter: shows every property whose name does not start with an underscore.
		/// </summary>
		private static bool PropertyFilter(IProperty prop)
		{
			// Ordinal check, so a name with a leading underscore, such as "_Internal", is always
			// hidden.
			return !prop.Name.StartsWith("_", StringComparison.Ordinal);
		}

		/// <summary>
		/// Filter for objects placed directly on a screen: underscore names are hidden as in
		/// PropertyFilter, and so is "Location".
		/// </summary>
		private static bool PropertyFilterForRootObject(IProperty prop)
		{
			// "Location" must match exactly, including case. A property named "location" is still
			// shown.
			return !prop.Name.StartsWith("_", StringComparison.Ordinal) && !(prop.Name == "Location");
		}

		#endregion		
	}
}
