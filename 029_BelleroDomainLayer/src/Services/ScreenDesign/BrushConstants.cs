namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// Enum that defines brush controller types.
    /// </summary>
    public static class BrushControllerTypes
    {
        /// <summary>
        /// Skip brush type.
        /// </summary>
        public const string SkipBrushType = "SkipBrushType";
    }

    /// <summary>
    /// Enum that defines brush property keys.
    /// </summary>
    public static class BrushPropertyKey
    {
        /// <summary>
        /// Angle property identifier.
        /// </summary>
        public const string Angle = "Angle";

        /// <summary>
        /// BackColor property identifier.
        /// </summary>
        public const string BackColor = "BackColor";

        /// <summary>
        /// Brush type property identifier.
        /// </summary>
        public const string BrushType = "Type";

        /// <summary>
        /// Color property identifier.
        /// </summary>
        public const string Color = "Color";

        /// <summary>
        /// Color1 property identifier.
        /// </summary>
        public const string Color1 = "Color1";

        /// <summary>
        /// Color2 property identifier.
        /// </summary>
        public const string Color2 = "Color2";

        /// <summary>
        /// Color index enabled identifier.
        /// </summary>
        public const string ColorIndexEnabled = "ColorIndexEnabled";

        /// <summary>
        /// Color stops property identifier.
        /// </summary>
        public const string ColorStops = "ColorStops";

        /// <summary>
        /// EndX property identifier.
        /// </summary>
        public const string EndX = "EndPointX";

        /// <summary>
        /// EndY property identifier.
        /// </summary>
        public const string EndY = "EndPointY";

        /// <summary>
        /// ForeColor property identifier.
        /// </summary>
        public const string ForeColor = "ForeColor";

        /// <summary>
        /// Height property identifier.
        /// </summary>
        public const string Height = "Height";

        /// <summary>
        /// HorizontalCenter property identifier.
        /// </summary>
        public const string HorizontalCenter = "HorizontalCenter";

        /// <summary>
        /// Logical mode indicator.
        /// </summary>
        public const string IsLogicalMode = "IsLogicalMode";

        /// <summary>
        /// Left property identifier.
        /// </summary>
        public const string Left = "Left";

        /// <summary>
        /// Offset property identifier.
        /// </summary>
        public const string Offset = "Offset";

        /// <summary>
        /// Pattern property identifier.
        /// </summary>
        public const string Pattern = "Pattern";

        /// <summary>
        /// Position property identifier.
        /// </summary>
        public const string Position = "Position";

        /// <summary>
        /// Speed property identifier.
        /// </summary>
        public const string Speed = "Speed";

        /// <summary>
        /// StartX property identifier.
        /// </summary>
        public const string StartX = "StartPointX";

        /// <summary>
        /// StartY property identifier.
        /// </summary>
        public const string StartY = "StartPointY";

        /// <summary>
        /// Top property identifier.
        /// </summary>
        public const string Top = "Top";

        /// <summary>
        /// Transparency property identifier.
        /// </summary>
        public const string Transparency = "Transparency";

        /// <summary>
        /// Value property identifier.
        /// </summary>
        public const string Value = "Value";

        /// <summary>
        /// VerticalCenter property identifier.
        /// </summary>
        public const string VerticalCenter = "VerticalCenter";

        /// <summary>
        /// Width property identifier.
        /// </summary>
        public const string Width = "Width";
    }

    /// <summary>
    /// Enum that defines surface types.
    /// </summary>
    public static class BrushTypes
    {
        /// <summary>
        /// Blink type.
        /// </summary>
        public const int Blink = 5;

        /// <summary>
        /// FillPattern type.
        /// </summary>
        public const int FillPattern = 2;

        /// <summary>
        /// LinearGradientBrush type.
        /// </summary>
        public const int LinearGradient = 4;

        /// <summary>
        /// LinePattern type.
        /// </summary>
        public const int LinePattern = 6;

        /// <summary>
        /// No brush type.
        /// </summary>
        public const int NoBrush = 0;

        /// <summary>
        /// RadialBrush type.
        /// </summary>
        public const int RadialGradient = 3;

        /// <summary>
        /// Solid brush type.
        /// </summary>
        public const int Solid = 1;
    }

    /// <summary>
    /// Enum that defines brush fill pattern.
    /// </summary>
    public static class BrushFillPattern
    {
        /// <summary>
        /// Backward diagonal pattern.
        /// </summary>
        public const int BDiagonalPattern = 5;

        /// <summary>
        /// Half density diagonal pattern.
        /// </summary>
        public const int Dense2Pattern = 0;

        /// <summary>
        /// Half density diagonal pattern.
        /// </summary>
        public const int Dense4Pattern = 1;

        /// <summary>
        /// Forward diagonal pattern.
        /// </summary>
        public const int FDiagonalPattern = 4;

        /// <summary>
        /// Horizontal pattern.
        /// </summary>
        public const int HorizontalPattern = 3;

        /// <summary>
        /// Large checkerboard pattern.
        /// </summary>
        public const int LargeCheckPattern = 7;

        /// <summary>
        /// No pattern.
        /// </summary>
        public const int None = 8;

        /// <summary>
        /// Small checkerboard pattern.
        /// </summary>
        public const int SmallCheckPattern = 6;

        /// <summary>
        /// Solid pattern.
        /// </summary>
        public const int Solid = 9;

        /// <summary>
        /// Vertical pattern.
        /// </summary>
        public const int VerticalPattern = 2;
    }

    /// <summary>
    /// Enum that defines brush line pattern.
    /// </summary>
    public static class BrushLinePattern
    {
        /// <summary>
        /// Dash format.
        /// </summary>
        public const int Dash = 0;

        /// <summary>
        /// DashDot format.
        /// </summary>
        public const int DashDot = 2;

        /// <summary>
        /// DashDotDot format.
        /// </summary>
        public const int DashDotDot = 3;

        /// <summary>
        /// Dot format.
        /// </summary>
        public const int Dot = 1;

        /// <summary>
        /// No pattern format.
        /// </summary>
        public const int None = 4;

        /// <summary>
        /// Solid format.
        /// </summary>
        public const int Solid = 5;
    }

    /// <summary>
    /// Enum that defines screens directories.
    /// </summary>
    public static class GraphicObjectsDirectoryNames
    {
        /// <summary>
        /// Contains the path to drawing objects base directory.
        /// </summary>
        public const string Base = "Base";

        /// <summary>
        /// Contains the path to the cliparts directory.
        /// </summary>
        public const string Clipart = @"./BelleroData/Cliparts/";

        /// <summary>
        /// Contains the path to the layout directory.
        /// </summary>
        public const string Layout = "Layout";

        /// <summary>
        /// Contains the path to the layout objects directory.
        /// </summary>
        public const string LayoutObjects = "LayoutObjects";
    }

    /// <summary>
    /// Enum that defines screen proprety names.
    /// </summary>
    public static class HeaderPropertyNames
    {
        /// <summary>
        /// The Description header property.
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// The Name header property.
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// The Type header property.
        /// </summary>
        public const string Type = "Type";
    }

    /// <summary>
    /// Enum that defines the General column view constants.
    /// </summary>
    public static class NumberDefines
    {
        /// <summary>
        /// Contains a Max application screen ID.
        /// </summary>
        public const int MaxScreenId = 19999;
    }

    /// <summary>
    /// Enum that defines proprety definition keys.
    /// </summary>
    public static class PropertyDefinitionKey
    {
        /// <summary>
        /// Bellero Bindings Generate Property Names
        /// </summary>
        public const string BelleroBindingsGeneratePropertyNames = "BelleroBindingsGeneratePropertyNames";

        /// <summary>
        /// Bellero Container Generate Property Names.
        /// </summary>
        public const string BelleroContainerGeneratePropertyNames = "BelleroContainerGeneratePropertyNames";

        /// <summary>
        /// The belleroPropertyDefinition property.
        /// </summary>
        public const string BelleroPropertyDefinition = "BelleroPropertyDefinition";

        /// <summary>
        /// The CategoryDefinition property.
        /// </summary>
        public const string CategoryDefinition = "CategoryDefinition";

        /// <summary>
        /// The ContainerGenerator property.
        /// </summary>
        public const string ContainerGenerator = "ContainerGenerator";

        /// <summary>
        /// The expression generator property.
        /// </summary>
        public const string ExpressionGenerator = "ExpressionGenerator";

        /// <summary>
        /// The LocationDefinition property.
        /// </summary>
        public const string LocationDefinition = "LocationDefinition";

        /// <summary>
        /// The list of presentation properties.
        /// </summary>
        public const string PresentationProperties = "PresentationProperties";

        /// <summary>
        /// The PropertyDefinition property.
        /// </summary>
        public const string PropertyDefinition = "PropertyDefinition";

        /// <summary>
        /// The ResourceGenerator property.
        /// </summary>
        public const string ResourceGenerator = "ResourceGenerator";

        /// <summary>
        /// The state property.
        /// </summary>
        public const string State = "State";
    }

    /// <summary>
    /// Enum that defines proprety keys.
    /// </summary>
    public static class PropertyKey
    {
        /// <summary>
        /// The Base type property.
        /// </summary>
        public const string BaseType = "BaseType";

        /// <summary>
        /// The bindable property.
        /// </summary>
        public const string Bindable = "Bindable";

        /// <summary>
        /// The BrushPresentationController property.
        /// </summary>
        public const string BrushPresentationController = "BrushPresentationController";

        /// <summary>
        /// The CategoryID property.
        /// </summary>
        public const string CategoryID = "CategoryID";

        /// <summary>
        /// The check enable property.
        /// </summary>
        public const string CheckEnable = "CheckEnable";

        /// <summary>
        /// ChildPropertyResourceKey property.
        /// </summary>
        public const string ChildPropertyResourceKey = "ChildPropertyResourceKey";

        /// <summary>
        /// The Default property.
        /// </summary>
        public const string Default = "Default";

        /// <summary>
        /// The hidden property.
        /// </summary>
        public const string Hidden = "Hidden";

        /// <summary>
        /// Determines whether a property is a binding source
        /// </summary>
        public const string IsBindingSource = "IsBindingSource";

        /// <summary>
        /// Determines whether a property is a binding target.
        /// </summary>
        public const string IsBindingTarget = "IsBindingTarget";

        /// <summary>
        /// Determines whether a property is a operation target.
        /// </summary>
        public const string IsOperationTarget = "IsOperationTarget";

        /// <summary>
        /// The IsPropertyInputEnabledDefaultValue property.
        /// </summary>
        public const string IsPropertyInputEnabledDefaultValue = "IsPropertyInputEnabledDefaultValue";

        /// <summary>
        /// The IsPropertyVisibleDefaultValue property.
        /// </summary>
        public const string IsPropertyVisibleDefaultValue = "IsPropertyVisibleDefaultValue";

        /// <summary>
        /// The items property.
        /// </summary>
        public const string Items = "Items";

        /// <summary>
        /// The Member property.
        /// </summary>
        public const string Member = "Member";

        /// <summary>
        /// The name property.
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// The presentation type of the property.
        /// </summary>
        public const string PresentationType = "PresentationType";

        /// <summary>
        /// ProprtyDescriptionKey property.
        /// </summary>
        public const string PropertyDescriptionKey = "PropertyDescriptionKey";

        /// <summary>
        /// PropertyResourceKey property.
        /// </summary>
        public const string PropertyResourceKey = "PropertyResourceKey";

        /// <summary>
        /// The SubType of the property.
        /// </summary>
        public const string SubType = "SubType";

        /// <summary>
        /// The type of the property.
        /// </summary>
        public const string Type = "Type";

        /// <summary>
        /// The validation property.
        /// </summary>
        public const string Validation = "Validation";

        /// <summary>
        /// The value property.
        /// </summary>
        public const string Value = "Value";

        /// <summary>
        /// Determines whether a property value will be raise event when the property is changed.
        /// </summary>
        public const string Watch = "Watch";

        /// <summary>
        /// XPathValue property.
        /// </summary>
        public const string XPathValue = "XPathValue";

        /// <summary>
        /// Determines the property path of the conditionally changed properties.
        /// </summary>
        public const string ConditionChangeParticipantPath = "ConditionChangeParticipantPath";

        /// <summary>
        /// Determines the property that will be passed to a custom handler for evaluation and determines whether a property is visible or not.
        /// </summary>
        public const string ConditionExecutor = "ConditionExecutor";

        /// <summary>
        /// Determines the default columns that are going to be passed  to a custom handler for Choice property visualization.
        /// </summary>
        public const string DefaultColumns = "DefaultColumns";

        /// <summary>
        /// Determines that the property is conditional determiner for other properties.
        /// </summary>
        public const string IsConditionalDeterminer = "IsConditionalDeterminer";

        /// <summary>
        /// Determines the property is conditionally changed.
        /// </summary>
        public const string IsConditionImpacted = "IsConditionImpacted";

        /// <summary>
        /// Determines the property is a unique identifier of the element in project.
        /// </summary>
        public const string PropertyUniqueIdentifier = "PropertyUniqueIdentifier";
    }

    /// <summary>
    /// Enum that defines Range property keys.
    /// </summary>
    public static class RangPropertyKey
    {
        /// <summary>
        /// The left operator.
        /// </summary>
        public const string LeftOperator = "LhsOperator";

        /// <summary>
        /// The left value.
        /// </summary>
        public const string LeftValue = "LhsValue";

        /// <summary>
        /// The right operator.
        /// </summary>
        public const string RightOperator = "RhsOperator";

        /// <summary>
        /// The right value
        /// </summary>
        public const string RightValue = "RhsValue";
    }
}
