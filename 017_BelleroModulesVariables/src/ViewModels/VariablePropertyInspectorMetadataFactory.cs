/*
 * Builds the property-inspector metadata for one variable as a dictionary keyed by property name.
 * Each entry carries a category, presentation type, binding flags and localization keys, and some
 * add a condition executor with a comma-separated list of participant property keys.
 * CreateCategorizationMetadata pulls the application and variable services from an IoC container
 * held as a resource and adds Source and DeviceAddress itself. It then passes the same dictionary
 * to three private helpers in turn. The helpers only call Add, so a key added twice would throw
 * and abort the whole build.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Variables.ViewModels
{
   /// <summary>
   /// Keeps no state, so every call builds a fresh dictionary and fresh condition executors.
   /// </summary>
   public class VariablePropertyInspectorMetadataFactory : IPropertyInspectorMetadataFactory
   {
      /// <summary>
      /// Returns null when the object's Type is not "Variable", and a one-entry dictionary (key
      /// string.Empty, value null) when the object is not an IVariable or has a blank name.
      /// Otherwise it returns the full metadata. propertyObject must be non-null, because its Type
      /// is read before any check.
      /// </summary>
      public Dictionary<string, PropertyInspectorMetadata>
         CreateCategorizationMetadata(IPropertyObject propertyObject)
      {
         // The as cast yields null both when the resource is missing and when it holds something
         // other than a Unity container; the null check below covers both cases.
         var environmentService = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
         IApplicationEnvService appService = null;
         IVariableService variableService = null;

         // With no container, appService stays null, which later sends Retentive down its
         // non-Peltetro branch. variableService also stays null, which leaves the Comments entry
         // out entirely.
         if (environmentService != null)
         {
            appService = environmentService.Resolve<IApplicationEnvService>();
            variableService = environmentService.Resolve<IVariableService>();
         }

         // Both services are resolved before this check, so a non-variable object still triggers
         // both Resolve calls before the null return. The string comparison is ordinal and
         // case-sensitive, so a Type of "variable" also returns null.
         if (propertyObject.Type != "Variable") return null;

         // An object can report Type "Variable" without implementing IVariable; the cast then
         // yields null and the next check catches it.
         var variable = propertyObject as IVariable;

         // Whitespace-only names count as blank, so a name of "  " takes this branch. The result
         // is non-null but holds no usable metadata, which keeps it distinct from the null
         // returned for non-variable objects.
         if (variable == null || string.IsNullOrWhiteSpace(variable.Name))
         {
            return new Dictionary<string, PropertyInspectorMetadata>
            {
               {string.Empty, null}
            };
         }
         // Entries are added in this order: Source, DeviceAddress, InitialValue, Value, the eleven
         // common entries, then Comments when a variable service exists.
         var categorizationDictionary = new Dictionary<string, PropertyInspectorMetadata>();

         // Source is a condition determiner with the Source condition type. Its participant path
         // lists eight keys: DeviceAddress, InitialValue, Retentive, Size, EnableVariableLength,
         // Value, StringEncode and BaseAddress. The path is joined from two literals, and the
         // trailing comma after Retentive is what keeps "Retentive" and "Size" from merging into
         // one name.
         categorizationDictionary.Add("Source", new PropertyInspectorMetadata
         {
            CategoryID = 1,
            PresentationType = "LoggingGroupEnum",
            IsBindingSource = false,
            IsBindingTarget = false,
            PropertyUniqueIdentifier = "Source",
            IsConditionImpacted = true,
            IsConditionalDeterminer = true,
            ConditionExecutor = new VariableConditionExecutor(VariableConditionExecutor.VariableConditionTypes.Source),
            ConditionChangeParticipantPath = "DeviceAddress,InitialValue,Retentive,"
                                             + "Size,EnableVariableLength,Value,StringEncode,BaseAddress",
            PropertyResourceKey = "PI_SOURCE",
            PropertyDescriptionKey = "PI_DES_VARIABLE_SOURCE"
         });
         // DeviceAddress names only itself in its participant path. It also appears in the Source
         // and BaseAddress paths, which ties those three entries together.
         categorizationDictionary.Add("DeviceAddress", new PropertyInspectorMetadata
         {
            PresentationType = "VariableAddress",
            CategoryID = 1,
            IsBindingSource = false,
            IsBindingTarget = false,
            PropertyUniqueIdentifier = "DeviceAddress",
            IsConditionImpacted = true,
            PropertyResourceKey = "PI_DEVICEADDRESS",
            IsConditionalDeterminer = true,
            ConditionExecutor = new VariableConditionExecutor(VariableConditionExecutor.VariableConditionTypes.DeviceAddress),
            ConditionChangeParticipantPath = "DeviceAddress",
            PropertyDescriptionKey = "PI_DES_VARIABLE_EXTERNALADDRESS"
         });

         // Must run exactly once, because every branch of the helper adds both InitialValue and
         // Value and a second call would throw on the duplicate keys.
         CreateVariableTypeCategorizationDictionary(categorizationDictionary, variable);
         // The helper reads appService, which may be null here, and variable.IsArray, which is
         // safe because the guard above has already rejected a null variable.
         CreateCommonCategorizationDictionary(categorizationDictionary, appService, variable);

         // Without a variable service the folder cannot be looked up, so no Comments entry is
         // added at all.
         if (variableService != null)
         {
            var currentFolder = variableService.FindFolderById(variable.FolderId);
            // A folder lookup that finds nothing makes the null-conditional pass null, which the
            // helper treats the same as a non-symbol folder.
            CreateCommentsCategorizationDictionary(categorizationDictionary, currentFolder?.IsSymbolFolder);
         }

         return categorizationDictionary;
      }

      public Dictionary<string, PropertyInspectorMetadata> GetPresentationProperties(IPropertyObject propertyObject)
      {
         return null;
      }

      /// <summary>
      /// Adds the Comments entry in one of two forms. They differ only in
      /// IsPropertyInputEnabledDefaultValue, which is set to false for a symbol folder and left at
      /// its default otherwise.
      /// </summary>
      private void CreateCommentsCategorizationDictionary(Dictionary<string, PropertyInspectorMetadata> categorizationDictionary, bool? isSymbolFolder)
      {
         // Only true takes this branch, so the test is equivalent to isSymbolFolder == true. Both
         // null (folder not found) and false fall through to the second form.
         if (isSymbolFolder != null && (bool)isSymbolFolder)
         {
            categorizationDictionary.Add(VariablePropertyNames.Comments, new PropertyInspectorMetadata
            {
               CategoryID = 1,
               IsPropertyInputEnabledDefaultValue = false,
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = VariablePropertyNames.Comments,
               IsConditionImpacted = false,
               IsConditionalDeterminer = false,
               PropertyResourceKey = "PI_COMMENTS",
               PropertyDescriptionKey = "PI_DES_VARIABLE_COMMENTS"
            });
            // Ends the method here so the second Add never runs for symbol folders; without it
            // Comments would be added twice and Dictionary.Add would throw.
            return;
         }
         categorizationDictionary.Add(VariablePropertyNames.Comments, new PropertyInspectorMetadata
         {
            CategoryID = 1,
            IsBindingSource = false,
            IsBindingTarget = false,
            PropertyUniqueIdentifier = VariablePropertyNames.Comments,
            IsConditionImpacted = false,
            IsConditionalDeterminer = false,
            PropertyResourceKey = "PI_COMMENTS",
            PropertyDescriptionKey = "PI_DES_VARIABLE_COMMENTS"
         });
      }

      /// <summary>
      /// Adds the eleven entries shared by every variable type. Retentive is chosen by brand, and
      /// DataType's default input state depends on whether the variable is an array.
      /// </summary>
      private void CreateCommonCategorizationDictionary(
         Dictionary<string, PropertyInspectorMetadata> categorizationDictionary, IApplicationEnvService appService, IVariable variable)
      {
         // Input Range is a determiner whose participant path "Min,Max" covers the two bound
         // entries added next. The key contains a space, and that exact spelling is repeated in
         // DataType's path, so renaming it means changing both places.
         categorizationDictionary.Add("Input Range", new PropertyInspectorMetadata
         {
            CategoryID = 1,
            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
            IsBindingSource = false,
            IsBindingTarget = false,
            PropertyUniqueIdentifier = "Input Range",
            IsConditionImpacted = true,
            IsConditionalDeterminer = true,
            ConditionExecutor = new VariableConditionExecutor(VariableConditionExecutor.VariableConditionTypes.InputRange),
            ConditionChangeParticipantPath = "Min,Max",
            PropertyResourceKey = "PI_INPUTRANGE"
         });
         // Min and Max are binding sources but not binding targets. Both are condition-impacted
         // without being determiners, and both accept only the ResetAndConstant binding types.
         categorizationDictionary.Add("Min", new PropertyInspectorMetadata
         {
            CategoryID = 1,
            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
            IsBindingSource = true,
            IsBindingTarget = false,
            IsConditionImpacted = true,
            PropertyUniqueIdentifier = "Min",
            PropertyResourceKey = "PI_INPUTMIN",
            PropertyDescriptionKey = "PI_DES_VARIABLE_MIN"
         });
         categorizationDictionary.Add("Max", new PropertyInspectorMetadata
         {
            CategoryID = 1,
            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
            IsBindingSource = true,
            IsBindingTarget = false,
            IsConditionImpacted = true,
            PropertyUniqueIdentifier = "Max",
            PropertyResourceKey = "PI_INPUTMAX",
            PropertyDescriptionKey = "PI_DES_VARIABLE_MAX"
         });
         // EnableVariableLength uses the same VariableType condition type as DataType, but its
         // participant path names only Size.
         categorizationDictionary.Add("EnableVariableLength", new PropertyInspectorMetadata
         {
            CategoryID = 1,
            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
            IsBindingSource = false,
            IsBindingTarget = false,
            IsConditionImpacted = true,
            IsConditionalDeterminer = true,
            ConditionExecutor = new VariableConditionExecutor(VariableConditionExecutor.VariableConditionTypes.VariableType),
            ConditionChangeParticipantPath = "Size",
            PropertyUniqueIdentifier = "EnableVariableLength",
            PropertyResourceKey = "PI_ENABLEVARIABLELENGTH",
            PropertyDescriptionKey = "PI_DES_VARIABLE_ENABLEVARIABLELENGRH"
         });
         // Minimal entry with no category, identifier or resource key; only the presentation type
         // (null) and the two binding flags are set.
         categorizationDictionary.Add("VariableLength", new PropertyInspectorMetadata
         {
            PresentationType = null,
            IsBindingSource = false,
            IsBindingTarget = false
         });
         // Size has no description key and no executor of its own. It is named in the Source,
         // EnableVariableLength and DataType participant paths.
         categorizationDictionary.Add("Size", new PropertyInspectorMetadata
         {
            CategoryID = 1,
            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
            IsBindingSource = false,
            IsBindingTarget = false,
            IsConditionImpacted = true,
            PropertyUniqueIdentifier = "Size",
            PropertyResourceKey = "PI_NO_OF_BYTES"
         });
         // StringEncode is named in the Source and DataType paths but has no executor or
         // description key.
         categorizationDictionary.Add("StringEncode", new PropertyInspectorMetadata
         {
            CategoryID = 1,
            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
            IsBindingSource = false,
            IsBindingTarget = false,
            IsConditionImpacted = true,
            PropertyUniqueIdentifier = "StringEncode",
            PropertyResourceKey = "PI_STRINGENCODE"
         });

         // The two brands differ in the retentive help text. Only the non-Peltetro branch attaches
         // a RetentiveEnabled condition executor. A missing application service falls into that
         // non-Peltetro branch.
         if (appService != null && appService.Brand == Brand.Peltetro)
         {
            categorizationDictionary.Add("Retentive", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               IsBindingSource = false,
               IsBindingTarget = false,
               IsConditionImpacted = true,
               PropertyUniqueIdentifier = "Retentive",
               PropertyResourceKey = "PI_RETENTIVE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_RETENTIVE_PELTETRO"
            });
         }
         else
         {
            // Only this Retentive form carries an executor, and unlike the other entries with
            // executors it sets no participant path.
            categorizationDictionary.Add("Retentive", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               IsBindingSource = false,
               IsBindingTarget = false,
               IsConditionImpacted = true,
               PropertyUniqueIdentifier = "Retentive",
               PropertyResourceKey = "PI_RETENTIVE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_RETENTIVE_ZALLANEX",
               ConditionExecutor = new VariableConditionExecutor(VariableConditionExecutor.VariableConditionTypes.RetentiveEnabled)
            });
         }

         // Input is enabled by default only for non-array variables, so IsArray true gives false
         // here. The participant path lists twelve keys, which covers most of this dictionary. The
         // literal is split in two, and the comma after "Size" ends the first part.
         categorizationDictionary.Add("DataType", new PropertyInspectorMetadata
         {
            CategoryID = 1,
            IsBindingSource = false,
            IsBindingTarget = false,
            PropertyUniqueIdentifier = "DataType",
            IsConditionalDeterminer = true,
            IsConditionImpacted = true,
            IsPropertyInputEnabledDefaultValue = !variable.IsArray,
            PropertyResourceKey = "PI_DATATYPENAME",
            ConditionExecutor = new VariableConditionExecutor(VariableConditionExecutor.VariableConditionTypes.VariableType),
            ConditionChangeParticipantPath = "DataType,BaseAddress,DataSharing,EnableVariableLength,Size,"
                                             + "NumberOfWords,StringEncode,Input Range,Source,InitialValue,Value,Retentive"
         });
         // DataSharing names only itself in its participant path, as DeviceAddress does.
         categorizationDictionary.Add("DataSharing", new PropertyInspectorMetadata
         {
            CategoryID = 1,
            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
            IsBindingSource = false,
            IsBindingTarget = false,
            IsConditionImpacted = true,
            PropertyUniqueIdentifier = "DataSharing",
            IsConditionalDeterminer = true,
            ConditionExecutor = new VariableConditionExecutor(VariableConditionExecutor.VariableConditionTypes.DataSharing),
            ConditionChangeParticipantPath = "DataSharing",
            PropertyDescriptionKey = "PI_DES_VARIABLE_DATASHARING",
            PropertyResourceKey = "PI_DATASHARING"
         });
         // string.Join produces "Source,DeviceAddress", the same comma-separated form as the
         // literal paths. The trailing comma in the array initializer adds no element.
         categorizationDictionary.Add("BaseAddress", new PropertyInspectorMetadata
         {
            PresentationType = "BaseAddress",
            CategoryID = 1,
            IsBindingSource = false,
            IsBindingTarget = false,
            PropertyUniqueIdentifier = "BaseAddress",
            IsConditionImpacted = true,
            IsConditionalDeterminer = true,
            PropertyResourceKey = "PI_BASEADDRESS",
            PropertyDescriptionKey = "PI_DES_VARIABLE_BASEADDRESS",
            ConditionExecutor = new VariableConditionExecutor(VariableConditionExecutor.VariableConditionTypes.BaseAddress),
            ConditionChangeParticipantPath = string.Join(",", new[] { "Source", "DeviceAddress", })
         });
      }

      /// <summary>
      /// Adds exactly two entries, InitialValue and Value, and picks InitialValue's presentation
      /// type from the data type. BOOL maps to Bool. BYTE, INT, DINT, SINT, UINT, UDINT and USINT
      /// map to Int. LINT maps to Long, and ULINT, LWORD, WORD and DWORD map to ULong. REAL and
      /// LREAL map to Double. DATE, DATE_AND_TIME, TIME and TIME_OF_DAY map to Date, DateTime, Time
      /// and TimeOfDay. Any other type gets none.
      /// </summary>
      private void CreateVariableTypeCategorizationDictionary(Dictionary<string, PropertyInspectorMetadata> categorizationDictionary, IVariable variable)
      {
         // Branches are tested in order and exactly one runs. A new data type needs its own branch
         // before the final else, or it receives the fallback entry with no presentation type.
         if (variable.VariableType == VariableTypes.BOOL)
         {
            categorizationDictionary.Add("InitialValue", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
               PresentationType = "Bool",
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = "InitialValue",
               IsConditionImpacted = true,
               PropertyResourceKey = "PI_INITIALVALUE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_INITIALVALUE"
            });
            // Value is read-only in every branch: input is disabled by default, it uses the
            // ReadOnlyStringTemplate presentation, and it uses the CommonIntegerBindingReadOnly
            // binding set even for REAL or DATE.
            categorizationDictionary.Add("Value", new PropertyInspectorMetadata
            {
               PropertyResourceKey = "PI_VALUE",
               PropertyUniqueIdentifier = "Value",
               IsConditionImpacted = true,
               IsPropertyInputEnabledDefaultValue = false,
               PresentationType = "ReadOnlyStringTemplate",
               CategoryID = 1,
               IsBindingSource = true,
               IsBindingTarget = true,
               SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBindingReadOnly
            });
         }
         else if (variable.VariableType == VariableTypes.BYTE || variable.VariableType == VariableTypes.INT
                  ||
                  variable.VariableType == VariableTypes.DINT || variable.VariableType == VariableTypes.SINT ||
                  variable.VariableType == VariableTypes.UINT || variable.VariableType == VariableTypes.UDINT ||
                  variable.VariableType == VariableTypes.USINT)
         {
            // BYTE shares the Int branch with the signed and unsigned integer types, while WORD
            // and DWORD go to the ULong branch below.
            categorizationDictionary.Add("InitialValue", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
               PresentationType = "Int",
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = "InitialValue",
               IsConditionImpacted = true,
               PropertyResourceKey = "PI_INITIALVALUE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_INITIALVALUE"
            });
            categorizationDictionary.Add("Value", new PropertyInspectorMetadata
            {
               PropertyResourceKey = "PI_VALUE",
               PropertyUniqueIdentifier = "Value",
               IsConditionImpacted = true,
               IsPropertyInputEnabledDefaultValue = false,
               PresentationType = "ReadOnlyStringTemplate",
               CategoryID = 1,
               IsBindingSource = true,
               IsBindingTarget = true,
               SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBindingReadOnly
            });
         }
         else if (variable.VariableType == VariableTypes.LINT)
         {
            // LINT alone maps to Long; ULINT is handled by the ULong branch.
            categorizationDictionary.Add("InitialValue", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
               PresentationType = "Long",
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = "InitialValue",
               IsConditionImpacted = true,
               PropertyResourceKey = "PI_INITIALVALUE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_INITIALVALUE"
            });
            categorizationDictionary.Add("Value", new PropertyInspectorMetadata
            {
               PropertyResourceKey = "PI_VALUE",
               PropertyUniqueIdentifier = "Value",
               IsConditionImpacted = true,
               IsPropertyInputEnabledDefaultValue = false,
               PresentationType = "ReadOnlyStringTemplate",
               CategoryID = 1,
               IsBindingSource = true,
               IsBindingTarget = true,
               SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBindingReadOnly
            });
         }
         else if (variable.VariableType == VariableTypes.ULINT || variable.VariableType == VariableTypes.LWORD
                  || variable.VariableType == VariableTypes.WORD || variable.VariableType == VariableTypes.DWORD)
         {
            // ULINT shares this branch with LWORD, WORD and DWORD, so all four edit their initial
            // value through the ULong presentation.
            categorizationDictionary.Add("InitialValue", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
               PresentationType = "ULong",
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = "InitialValue",
               IsConditionImpacted = true,
               PropertyResourceKey = "PI_INITIALVALUE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_INITIALVALUE"
            });
            categorizationDictionary.Add("Value", new PropertyInspectorMetadata
            {
               PropertyResourceKey = "PI_VALUE",
               PropertyUniqueIdentifier = "Value",
               IsConditionImpacted = true,
               IsPropertyInputEnabledDefaultValue = false,
               PresentationType = "ReadOnlyStringTemplate",
               CategoryID = 1,
               IsBindingSource = true,
               IsBindingTarget = true,
               SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBindingReadOnly
            });
         }
         else if (variable.VariableType == VariableTypes.REAL || variable.VariableType == VariableTypes.LREAL)
         {
            // REAL and LREAL both use the Double presentation for the initial value.
            categorizationDictionary.Add("InitialValue", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
               PresentationType = "Double",
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = "InitialValue",
               IsConditionImpacted = true,
               PropertyResourceKey = "PI_INITIALVALUE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_INITIALVALUE"
            });
            categorizationDictionary.Add("Value", new PropertyInspectorMetadata
            {
               PropertyResourceKey = "PI_VALUE",
               IsPropertyInputEnabledDefaultValue = false,
               PresentationType = "ReadOnlyStringTemplate",
               CategoryID = 1,
               IsBindingSource = true,
               IsBindingTarget = true,
               SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBindingReadOnly
            });
         }
         else if (variable.VariableType == VariableTypes.DATE)
         {
            categorizationDictionary.Add("InitialValue", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
               PresentationType = "Date",
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = "InitialValue",
               IsConditionImpacted = true,
               PropertyResourceKey = "PI_INITIALVALUE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_INITIALVALUE"
            });
            categorizationDictionary.Add("Value", new PropertyInspectorMetadata
            {
               PropertyResourceKey = "PI_VALUE",
               PropertyUniqueIdentifier = "Value",
               IsConditionImpacted = true,
               IsPropertyInputEnabledDefaultValue = false,
               PresentationType = "ReadOnlyStringTemplate",
               CategoryID = 1,
               IsBindingSource = true,
               IsBindingTarget = true,
               SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBindingReadOnly
            });
         }
         else if (variable.VariableType == VariableTypes.DATE_AND_TIME)
         {
            categorizationDictionary.Add("InitialValue", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
               PresentationType = "DateTime",
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = "InitialValue",
               IsConditionImpacted = true,
               PropertyResourceKey = "PI_INITIALVALUE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_INITIALVALUE"
            });
            categorizationDictionary.Add("Value", new PropertyInspectorMetadata
            {
               PropertyResourceKey = "PI_VALUE",
               IsPropertyInputEnabledDefaultValue = false,
               PresentationType = "ReadOnlyStringTemplate",
               CategoryID = 1,
               IsBindingSource = true,
               IsBindingTarget = true,
               PropertyUniqueIdentifier = "Value",
               IsConditionImpacted = true,
               SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBindingReadOnly
            });
         }
         else if (variable.VariableType == VariableTypes.TIME)
         {
            categorizationDictionary.Add("InitialValue", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
               PresentationType = "Time",
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = "InitialValue",
               IsConditionImpacted = true,
               PropertyResourceKey = "PI_INITIALVALUE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_INITIALVALUE"
            });
            categorizationDictionary.Add("Value", new PropertyInspectorMetadata
            {
               PropertyResourceKey = "PI_VALUE",
               PropertyUniqueIdentifier = "Value",
               IsConditionImpacted = true,
               IsPropertyInputEnabledDefaultValue = false,
               PresentationType = "ReadOnlyStringTemplate",
               CategoryID = 1,
               IsBindingSource = true,
               IsBindingTarget = true,
               SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBindingReadOnly
            });

         }
         else if (variable.VariableType == VariableTypes.TIME_OF_DAY)
         {
            categorizationDictionary.Add("InitialValue", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
               PresentationType = "TimeOfDay",
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = "InitialValue",
               IsConditionImpacted = true,
               PropertyResourceKey = "PI_INITIALVALUE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_INITIALVALUE"
            });
            categorizationDictionary.Add("Value", new PropertyInspectorMetadata
            {
               PropertyResourceKey = "PI_VALUE",
               IsPropertyInputEnabledDefaultValue = false,
               PresentationType = "ReadOnlyStringTemplate",
               CategoryID = 1,
               IsBindingSource = true,
               IsBindingTarget = true,
               SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBindingReadOnly
            });
         }
         else
         {
            // Fallback for any type not matched above; InitialValue here leaves PresentationType
            // unset.
            categorizationDictionary.Add("InitialValue", new PropertyInspectorMetadata
            {
               CategoryID = 1,
               SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
               IsBindingSource = false,
               IsBindingTarget = false,
               PropertyUniqueIdentifier = "InitialValue",
               IsConditionImpacted = true,
               PropertyResourceKey = "PI_INITIALVALUE",
               PropertyDescriptionKey = "PI_DES_VARIABLE_INITIALVALUE"
            });
            // Value matches the typed branches, so only InitialValue differs between the fallback
            // and a recognised type.
            categorizationDictionary.Add("Value", new PropertyInspectorMetadata
            {
               PropertyResourceKey = "PI_VALUE",
               PropertyUniqueIdentifier = "Value",
               IsConditionImpacted = true,
               IsPropertyInputEnabledDefaultValue = false,
               PresentationType = "ReadOnlyStringTemplate",
               CategoryID = 1,
               IsBindingSource = true,
               IsBindingTarget = true,
               SupportedBindingTypes = BindSupportedMarkerHelper.CommonIntegerBindingReadOnly
            });
         }
      }
   }
}
