using System;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    ///     Type of binding data from the client.
    /// </summary>
    public enum BindingSourceType
    {
        /// <summary>
        /// Members have implicit values from zero in this order: Variable 0, GraphicObject 1,
        /// Converter 2, Target 3, Alarm 4, Recipe 5, LanguageTable 6, LanguageID 7. Inserting or
        /// reordering changes the number of every later member, so append only. Variable is also
        /// the default value of the enum.
        /// </summary>
        Variable,
        /// <summary>
        /// The name matches BindingKey.GraphicObject ("GraphicObject"). Renaming the member breaks
        /// any match by name against that key.
        /// </summary>
        GraphicObject,
        /// <summary>
        /// The name matches BindingKey.Converter. The key for "no converter" is
        /// BindingKey.ConverterNone ("None"), which is a string, not a member of this enum.
        /// </summary>
        Converter,
        /// <summary>
        /// Target, Alarm, Recipe, LanguageTable and Variable share their names with the constants
        /// in BindingType. Text matched between the enum and those constants depends on the
        /// spellings staying identical.
        /// </summary>
        Target,
        Alarm,
        /// <summary>
        /// Recipe is 5. RecipeControl has no member of its own; it appears only as a string value
        /// in TOAProperty.Variable.Values.
        /// </summary>
        Recipe,
        /// <summary>
        /// LanguageTable matches BindingType.LanguageTable. BindingKey.IsLanguageTable is a
        /// separate key name and is not this member.
        /// </summary>
        LanguageTable,
        /// <summary>
        /// LanguageID, the last member at 7, has no counterpart in BindingType or BindingKey. Note
        /// the capital "ID", which differs from the "Id" casing used by the keys.
        /// </summary>
        LanguageID
    }

    /// <summary>
    ///     Describes the direction that data flows for a binding.
    /// </summary>
    public enum BindingDirections
    {
        /// <summary>
        ///     Data flows from the source (variable) to the binding target (graphic object).
        /// </summary>
        Oneway,

        /// <summary>
        ///     Data flows in both directions between the variable and graphic object.
        /// </summary>
        Both
    }

    /// <summary>
    ///     Binding mode.
    /// </summary>
    public enum BindingMode
    {
        /// <summary>
        /// The description text is separate from the member name, so renaming OneWay does not
        /// change it. Code that reads the Description attribute gets this string, not "OneWay".
        /// This enum is distinct from BindingDirections, whose member is spelled Oneway.
        /// </summary>
        [System.ComponentModel.Description("CONVERT_ONEWAY")]
        OneWay,
        /// <summary>
        /// TwoWay is 1, and its counterpart in BindingDirections is named Both. The two enums do
        /// not share member names, so map between them explicitly.
        /// </summary>
        [System.ComponentModel.Description("CONVERT_TWOWAY")]
        TwoWay,
        OneTime,
        OneWayToSource
    }

    /// <summary>
    ///     Names of binding types.
    /// </summary>
    public static class BindingType
    {
        /// <summary>
        ///     Alarm binding type.
        /// </summary>
        public const string Alarm = nameof(Alarm);

        /// <summary>
        ///     Graphic object binding type.
        /// </summary>
        public const string GraphicObject = nameof(GraphicObject);

        /// <summary>
        ///     Language table binding type.
        /// </summary>
        public const string LanguageTable = nameof(LanguageTable);

        /// <summary>
        ///     Recipe binding type.
        /// </summary>
        public const string Recipe = nameof(Recipe);

        /// <summary>
        ///     Target binding type.
        /// </summary>
        public const string Target = nameof(Target);

        /// <summary>
        ///     Variable binding type.
        /// </summary>
        public const string Variable = nameof(Variable);

        /// <summary>
        ///     Driver binding type.
        /// </summary>
        public const string Driver = nameof(Driver);
    }

    /// <summary>
    ///     Defines a set of constant values that define how to interpret the data passed in a binding.
    /// </summary>
    public static class BindingKey
    {
        /// <summary>
        ///     The type 
        /// </summary>
        public const string Actions = nameof(Actions);

        /// <summary>
        ///     The type 
        /// </summary>
        public const string Alarm = nameof(Alarm);

        /// <summary>
        ///     The alarm binding file name.
        /// </summary>
        public const string AlarmBinding = "Alarm.Binding.dat";

        /// <summary>
        ///     The type 
        /// </summary>
        public const string AlarmBindObjectType = nameof(AlarmBindObjectType);

        /// <summary>
        ///     The type 
        /// </summary>
        public const string AlarmGroup = nameof(AlarmGroup);

        /// <summary>
        ///     The type 
        /// </summary>
        public const string AlarmGroupId = nameof(AlarmGroupId);

        /// <summary>
        /// The value comes from nameof and equals the constant's name. Renaming the constant also
        /// changes the stored key, unlike the literal-valued keys below.
        /// </summary>
        public const string AlarmGroupName = nameof(AlarmGroupName);

        /// <summary>
        ///     Alarm groups key
        /// </summary>
        public const string AlarmGroupObjects = nameof(AlarmGroupObjects);

        /// <summary>
        ///     The type 
        /// </summary>
        public const string AlarmRecord = nameof(AlarmRecord);

        /// <summary>
        ///     The key designating a array of alarm ids.
        /// </summary>
        public const string Alarms = nameof(Alarms);

        /// <summary>
        ///     The value type
        /// </summary>
        public const string AlarmType = "Level";

        /// <summary>
        ///     Parameter value for all alarms
        /// </summary>
        public const string AllAlarms = Alarm;

        /// <summary>
        ///     The binding default type key.
        /// </summary>
        public const string BindingDefaultType = nameof(BindingDefaultType);

        /// <summary>
        ///     Pattern used to locate binding files.
        /// </summary>
        public const string BindingExtension = ".binding.dat";

        /// <summary>
        ///     Uses to find extension.
        /// </summary>
        public const string BindingExtensionPattern = "*" + BindingExtension;

        /// <summary>
        ///     The bindings.
        /// </summary>
        public const string Bindings = nameof(Bindings);

        /// <summary>
        ///     The binding type
        /// </summary>
        public const string BindingType = nameof(BindingType);

        /// <summary>
        ///     Children key
        /// </summary>
        public const string Children = nameof(Children);

        /// <summary>
        ///     The content key
        /// </summary>
        public const string Contents = nameof(Contents);

        /// <summary>
        ///     The converter
        /// </summary>
        public const string Converter = nameof(Converter);

        /// <summary>
        ///     The type 
        /// </summary>
        public const string ConverterName = nameof(ConverterName);

        /// <summary>
        ///     The constand for None
        /// </summary>
        public const string ConverterNone = "None";

        /// <summary>
        ///     The binding destination property.
        /// </summary>
        public const string Destination = nameof(Destination);

        /// <summary>
        ///     Value to represent Driver Variables in each type of binding file/data.
        /// </summary>
        public const string DriverId = nameof(DriverId);

        /// <summary>
        ///     The enum values  list
        /// </summary>
        public const string EnumValuesList = nameof(EnumValuesList);

        /// <summary>
        ///      Value to represent attribute: 'Expression' Eg: Expression = "[Variable]:Methods.Add({[Variable],4})".
        /// </summary>
        public const string Expression = nameof(Expression);

        /// <summary>
        ///     The fall back value key
        /// </summary>
        public const string FallbackValue = nameof(FallbackValue);

        /// <summary>
        ///     The family id key
        /// </summary>
        public const string FamilyId = nameof(FamilyId);

        /// <summary>
        ///     FamilyName attribute to contain the name of the family
        /// </summary>
        public const string FamilyName = nameof(FamilyName);

        /// <summary>
        ///     Value to represent the graphic object
        /// </summary>
        public const string GraphicObject = nameof(GraphicObject);

        /// <summary>
        ///     Value to represent in each attribute 'GroupId'
        /// </summary>
        public const string GroupId = nameof(GroupId);

        /// <summary>
        ///     Value to represent attribute GroupName in data binding
        /// </summary>
        public const string GroupName = nameof(GroupName);

        /// <summary>
        ///     Value to represent in each attribute 'Id'
        /// </summary>
        public const string Id = nameof(Id);

        /// <summary>
        ///     Value to represent attribute 'IngredientName' in data binding file
        /// </summary>
        public const string IngredientName = nameof(IngredientName);

        /// <summary>
        ///     Value to represent attribute: 'IsArrayIndirect' in data binding file
        /// </summary>
        public const string IsArrayIndirect = nameof(IsArrayIndirect);

        /// <summary>
        ///     Value to represent attribute: 'IsBlockTrend' in data binding file.
        /// </summary>
        public const string IsBlockTrend = nameof(IsBlockTrend);

        /// <summary>
        ///     Contains info if the Variable refers to another variable's id.
        /// </summary>
        public const string IsExpression = nameof(IsExpression);

        /// <summary>
        ///     The is language table key
        /// </summary>
        public const string IsLanguageTable = nameof(IsLanguageTable);

        /// <summary>
        ///     Contains info if the Variable refers to another variable's id.
        /// </summary>
        public const string IsReferenceVariable = nameof(IsReferenceVariable);

        /// <summary>
        ///     Value to represent attribute: 'IsUndefined' in data binding file.
        /// </summary>
        public const string IsUndefined = nameof(IsUndefined);

        /// <summary>
        ///     The graphical object or target property to be affected by expression
        /// </summary>
        public const string LeftValue = nameof(LeftValue);

        /// <summary>
        ///     Used by the LIST Converter
        /// </summary>
        public const string ListOperations = nameof(ListOperations);

        /// <summary>
        /// "Mode" is also the key TOAProperty.SelfDownloadOperator.Keys.Mode. The same text serves
        /// different contexts, so the key alone does not identify where it came from.
        /// </summary>
        public const string Mode = nameof(Mode);

        /// <summary>
        ///     The type 
        /// </summary>
        public const string Name = nameof(Name);

        /// <summary>
        ///     Value to represent attribute: 'ObjectType' in data binding.
        /// </summary>
        public const string ObjectType = nameof(ObjectType);

        /// <summary>
        ///     The type 
        /// </summary>
        public const string OperationLog = nameof(OperationLog);

        /// <summary>
        ///     Value to represent in each attribute 'PanelId'
        /// </summary>
        public const string PanelId = nameof(PanelId);

        /// <summary>
        ///     Value to represent in attribute PanelName in data binding file
        /// </summary>
        public const string PanelName = nameof(PanelName);

        /// <summary>
        ///     The binding properties.
        /// </summary>
        public const string Properties = nameof(Properties);

        /// <summary>
        ///     The binding property.
        /// </summary>
        public const string Property = nameof(Property);

        /// <summary>
        ///     The id of control
        /// </summary>
        public const string RecipeControlId = "ControlId";

        /// <summary>
        /// The value is a literal, so renaming the constant keeps the stored key unchanged. This is
        /// the opposite of the nameof keys around it. RecipeControlId just above is a literal too:
        /// its value "ControlId" differs from its constant name and equals
        /// TOAProperty.RecipeControlVariable.Keys.ControlId.
        /// </summary>
        public const string RecipeBindingIdentifier = "RecipeBindingIdentifier";

        /// <summary>
        ///     The Right value key
        /// </summary>
        public const string RightValue = nameof(RightValue);

        /// <summary>
        ///     ScreenDesignItemType
        /// </summary>
        public const string ScreenDesignItemType = nameof(ScreenDesignItemType);

        /// <summary>
        ///     Value to represent attribute: 'ScreenId' in data binding.
        /// </summary>
        public const string ScreenId = nameof(ScreenId);

        /// <summary>
        ///     The type 
        /// </summary>
        public const string ScreenType = nameof(ScreenType);

        /// <summary>
        ///     Value to represent attribute: 'Script' in data binding.
        /// </summary>
        public const string Script = nameof(Script);

        /// <summary>
        ///     The source variable.
        /// </summary>
        public const string Source = nameof(Source);

        /// <summary>
        /// The value comes from nameof, so renaming the constant changes the key. Note that
        /// TargetName differs from the keys TOAProperty.*.Keys.Target, which are "Target".
        /// </summary>
        public const string TargetName = nameof(TargetName);

        /// <summary>
        ///     Target property will execute action.
        /// </summary>
        public const string TargetProperty = nameof(TargetProperty);

        /// <summary>
        ///     Value to represent attribute: 'Trigger' in data binding file.
        /// </summary>
        public const string Trigger = nameof(Trigger);

        /// <summary>
        ///     The type key
        /// </summary>
        public const string Type = nameof(Type);

        /// <summary>
        ///     Value to represent attribute: 'Type' in data binding file.
        /// </summary>
        public const string TypeValue = "Binding";

        /// <summary>
        ///     The binding Driver Id OR Handler.
        /// </summary>
        public const string UndefinedValue = "[undefined]";

        /// <summary>
        /// "ValidationID" is the same text as TOAProperty.ValidationID, so both classes name the
        /// same attribute. Changing either spelling alone makes them disagree. The value comes from
        /// nameof, so renaming the constant changes the text.
        /// </summary>
        public const string ValidationID = nameof(ValidationID);

        /// <summary>
        ///     Value to represent in the attribute  'Value' for binding type
        /// </summary>
        public const string Value = nameof(Value);

        /// <summary>
        ///     Value to represent attribute: 'Variable' in data binding file.
        /// </summary>
        public const string Variable = nameof(Variable);

        /// <summary>
        ///     The binding variable.
        /// </summary>
        public const string VariableBinding = Variable + BindingExtension;

        /// <summary>
        ///     The type 
        /// </summary>
        public const string VariableName = nameof(VariableName);

        /// <summary>
        ///     While loading the binding its parent gets linked to the it's children.The name of this attribute is 'Parent' in Data Binding file.
        /// </summary>
        public const string VariableParent = "Parent";

        /// <summary>
        ///     The json pattern for variables.
        /// </summary>
        public const string Variables = nameof(Variables);
    }
}
