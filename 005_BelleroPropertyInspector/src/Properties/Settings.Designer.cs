 namespace Bellero.PropertyInspector.Properties
{
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.8.0.0")]
    [global::System.Configuration.SettingsProviderAttribute(typeof(global::Bellero.UI.Shared.CustomSettingsProvider.CustomSettingsProvider))]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{\r\n  \"Rectangle\": 3,\r\n  \"Line\": 2,\r\n  \"TextBox\": 3,\r\n  \"Ellipse\": 3,\r\n  \"Image\": 2,\r\n  \"Doughnut\": 4,\r\n  \"Arc\": 4,\r\n  \"Arch\": 6,\r\n  \"Pie\": 5,\r\n  \"SymPolygon\": 6,\r\n  \"BarScale\": 6,\r\n  \"CircleScale\": 6,\r\n  \"PolyLine\": 2,\r\n  \"Polygon\": 3,\r\n  \"Bezier\": 2,\r\n  \"Path\": 3,\r\n  \"Switch\": 4,\r\n  \"NumericDisplay\": 5,\r\n  \"StringDisplay\": 5,\r\n  \"DateTimeDisplay\": 5,\r\n  \"TimeDisplay\": 5,\r\n  \"Lamp\": 6,\r\n  \"ToggleSwitch\": 5,\r\n  \"CheckBox\": 5,\r\n  \"N-StateLamp\": 6,\r\n  \"RadioButton\": 5,\r\n  \"DropdownList\": 4,\r\n  \"RecipeDropdownList\": 2,\r\n  \"PictureDisplay\": 4,\r\n  \"WebBrowser\": 3,\r\n  \"AlarmSummary\": 3,\r\n  \"TrendGraph\": 3,\r\n  \"IngredientViewer\": 2,\r\n  \"BlockTrend\": 3,\r\n  \"ContentDisplay\": 1,\r\n  \"SlideContentDisplay\": 6,\r\n  \"Variable\": 4,\r\n  \"Target\": 5,\r\n  \"Canvas\": 1,\r\n  \"ViewBox\": 1,\r\n  \"ScrollCanvas\": 4,\r\n  \"ZoomCanvas\": 4,\r\n  \"Grid\": 3,\r\n  \"ScrollGrid\": 6,\r\n  \"DockPanel\": 1,\r\n  \"StackPanel\": 1,\r\n  \"UniformGrid\": 3,\r\n  \"FileManager\": 3,\r\n  \"Pipe\": 5\r\n}")]
        public string FavoriteCountPerType {
            get {
                return ((string)(this["FavoriteCountPerType"]));
            }
            set {
                this["FavoriteCountPerType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{\r\n  \"Variable\": [\r\n    \"DataType\",\r\n    \"Source\",\r\n    \"DeviceAddress\",\r\n    \"InitialValue\"\r\n  ],\r\n  \"Target\": [\r\n    \"TargetInfo\",\r\n    \"Transfer-Type\",\r\n    \"Transfer-IPAddress\",\r\n    \"Preferences-InitialScreenID\",\r\n    \"Preferences-ScreenID\"\r\n  ],\r\n  \"Canvas\": [\r\n    \"Fill\"\r\n  ],\r\n  \"ViewBox\": [\r\n    \"Fill\"\r\n  ],\r\n  \"ScrollCanvas\": [\r\n    \"Fill\",\r\n    \"ScrollDirection\",\r\n    \"ScrollAreaWidth\",\r\n    \"ScrollAreaHeight\"\r\n  ],\r\n  \"ZoomCanvas\": [\r\n    \"Fill\",\r\n    \"ZoomPercent\",\r\n    \"ScrollAreaWidth\",\r\n    \"ScrollAreaHeight\"\r\n  ],\r\n  \"Grid\": [\r\n    \"Fill\",\r\n    \"Rows\",\r\n    \"Columns\"\r\n  ],\r\n  \"ScrollGrid\": [\r\n    \"Fill\",\r\n    \"Rows\",\r\n    \"Columns\",\r\n    \"ScrollDirection\",\r\n    \"ScrollAreaWidth\",\r\n    \"ScrollAreaHeight\"\r\n  ],\r\n  \"DockPanel\": [\r\n    \"Fill\"\r\n  ],\r\n  \"StackPanel\": [\r\n    \"Fill\"\r\n  ],\r\n  \"UniformGrid\": [\r\n    \"Fill\",\r\n    \"Rows\",\r\n    \"Columns\"\r\n  ],\r\n  \"Switch\": [\r\n    \"ClickTrigger\",\r\n    \"Release-Text\",\r\n    \"Release-TextColor\",\r\n    \"Release-Fill\"\r\n  ],\r\n  \"NumericDisplay\": [\r\n    \"CurrentValue\",\r\n    \"IsInputModeEnabled\",\r\n    \"Font-Type\",\r\n    \"TextColor\",\r\n    \"Fill\"\r\n  ],\r\n  \"StringDisplay\": [\r\n    \"CurrentValue\",\r\n    \"IsInputModeEnabled\",\r\n    \"Font-Type\",\r\n    \"TextColor\",\r\n    \"Fill\"\r\n  ],\r\n  \"DateTimeDisplay\": [\r\n    \"CurrentValue\",\r\n    \"IsInputModeEnabled\",\r\n    \"Font-Type\",\r\n    \"TextColor\",\r\n    \"Fill\"\r\n  ],\r\n  \"TimeDisplay\": [\r\n    \"CurrentValue\",\r\n    \"IsInputModeEnabled\",\r\n    \"Font-Type\",\r\n    \"TextColor\",\r\n    \"Fill\"\r\n  ],\r\n  \"Lamp\": [\r\n    \"CurrentValue\",\r\n    \"ClickTrigger\",\r\n    \"Off-Text\",\r\n    \"Off-TextColor\",\r\n    \"On-Text\",\r\n    \"On-TextColor\"\r\n  ],\r\n  \"ToggleSwitch\": [\r\n    \"CurrentValue\",\r\n    \"Off-Text\",\r\n    \"Off-TextColor\",\r\n    \"On-Text\",\r\n    \"On-TextColor\"\r\n  ],\r\n  \"CheckBox\": [\r\n    \"CurrentValue\",\r\n    \"Off-Text\",\r\n    \"Off-TextColor\",\r\n    \"On-Text\",\r\n    \"On-TextColor\"\r\n  ],\r\n  \"N-StateLamp\": [\r\n    \"VariableType\",\r\n    \"ClickTrigger\",\r\n    \"NumberOfStates\",\r\n    \"States-0-Text\",\r\n    \"States-0-TextColor\",\r\n    \"States-0-Fill\"\r\n  ],\r\n  \"RadioButton\": [\r\n    \"CurrentValue\",\r\n    \"Unselect-Text\",\r\n    \"Unselect-TextColor\",\r\n    \"Select-Text\",\r\n    \"Select-TextColor\"\r\n  ],\r\n  \"DropdownList\": [\r\n    \"Items\",\r\n    \"SelectedIndex\",\r\n    \"SelectedValue\",\r\n    \"TextColor\"\r\n  ],\r\n  \"RecipeDropdownList\": [\r\n    \"TextColor\",\r\n    \"Fill\"\r\n  ],\r\n  \"PictureDisplay\": [\r\n    \"DataDriveInRuntime\",\r\n    \"DataFolderInPC\",\r\n    \"DataFolderInRuntime\",\r\n    \"ImageNumber\"\r\n  ],\r\n  \"WebBrowser\": [\r\n    \"URLPath\",\r\n    \"ShowAddressBar\",\r\n    \"ShowToolBar\"\r\n  ],\r\n  \"AlarmSummary\": [\r\n    \"ColumnFilter\",\r\n    \"AlarmMode\",\r\n    \"Fill\"\r\n  ],\r\n  \"TrendGraph\": [\r\n    \"GroupName\",\r\n    \"Channels-1-Variable\",\r\n    \"Channels-1-Stroke\"\r\n  ],\r\n  \"IngredientViewer\": [\r\n    \"BodyFill1\",\r\n    \"BodyFill2\"\r\n  ],\r\n  \"BlockTrend\": [\r\n    \"NumberOfDataPoints\",\r\n    \"Channels-1-Variable\",\r\n    \"Channels-1-Stroke\"\r\n  ],\r\n  \"ContentDisplay\": [\r\n    \"ScreenId\"\r\n  ],\r\n  \"SlideContentDisplay\": [\r\n    \"NumberOfContent\",\r\n    \"ContentIdList\",\r\n    \"SlideNumber\",\r\n    \"CurrentIndex\",\r\n    \"Gesture\",\r\n    \"Direction\"\r\n  ],\r\n  \"Rectangle\": [\r\n    \"Fill\",\r\n    \"Border\",\r\n    \"Thickness\"\r\n  ],\r\n  \"Line\": [\r\n    \"Stroke\",\r\n    \"Thickness\"\r\n  ],\r\n  \"TextBox\": [\r\n    \"Text\",\r\n    \"TextColor\",\r\n    \"Font-Size\"\r\n  ],\r\n  \"Ellipse\": [\r\n    \"Fill\",\r\n    \"Border\",\r\n    \"Thickness\"\r\n  ],\r\n  \"Image\": [\r\n    \"ImagePath\",\r\n    \"ImageLayout-ProportionalMode\"\r\n  ],\r\n  \"Doughnut\": [\r\n    \"InnerRadius\",\r\n    \"Fill\",\r\n    \"Border\",\r\n    \"Thickness\"\r\n  ],\r\n  \"Arc\": [\r\n    \"StartAngle\",\r\n    \"EndAngle\",\r\n    \"Stroke\",\r\n    \"Thickness\"\r\n  ],\r\n  \"Arch\": [\r\n    \"StartAngle\",\r\n    \"EndAngle\",\r\n    \"InnerRadius\",\r\n    \"Fill\",\r\n    \"Border\",\r\n    \"Thickness\"\r\n  ],\r\n  \"Pie\": [\r\n    \"StartAngle\",\r\n    \"EndAngle\",\r\n    \"Fill\",\r\n    \"Border\",\r\n    \"Thickness\"\r\n  ],\r\n  \"SymPolygon\": [\r\n    \"Symmetric-StarShape\",\r\n    \"Symmetric-NumberOfNodes\",\r\n    \"Symmetric-InnerRadius\",\r\n    \"Fill\",\r\n    \"Border\",\r\n    \"Thickness\"\r\n  ],\r\n  \"BarScale\": [\r\n    \"ScaleLabel\",\r\n    \"LabelAttribute-Min\",\r\n    \"LabelAttribute-Max\",\r\n    \"ScaleAttribute-Type\",\r\n    \"ScaleAttribute-MajorDivisions\",\r\n    \"ScaleAttribute-MinorDivisions\"\r\n  ],\r\n  \"CircleScale\": [\r\n    \"ScaleLabel\",\r\n    \"LabelAttribute-Min\",\r\n    \"LabelAttribute-Max\",\r\n    \"ScaleAttribute-Type\",\r\n    \"ScaleAttribute-MajorDivisions\",\r\n    \"ScaleAttribute-MinorDivisions\"\r\n  ],\r\n  \"PolyLine\": [\r\n    \"Stroke\",\r\n    \"Thickness\"\r\n  ],\r\n  \"Polygon\": [\r\n    \"Fill\",\r\n    \"Border\",\r\n    \"Thickness\"\r\n  ],\r\n  \"Bezier\": [\r\n    \"Stroke\",\r\n    \"Thickness\"\r\n  ],\r\n  \"Path\": [\r\n    \"Fill\",\r\n    \"Border\",\r\n    \"Thickness\"\r\n  ],\r\n  \"FileManager\": [\r\n    \"Storages-1-Storage\",\r\n    \"StorageOrientation\",\r\n    \"DisplaySelectedFileInfo\"\r\n  ],\r\n  \"Pipe\": [\r\n    \"CurrentValue\",\r\n\t\"States-0-Fill\",\r\n    \"States-0-Border\",\r\n    \"States-0-FillThickness\",\r\n    \"States-0-BorderThickness\"\r\n  ]\r\n}")]
        public string FavoriteProperties {
            get {
                return ((string)(this["FavoriteProperties"]));
            }
            set {
                this["FavoriteProperties"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastImagePath {
            get {
                return ((string)(this["LastImagePath"]));
            }
            set {
                this["LastImagePath"] = value;
            }
        }
    }
}
