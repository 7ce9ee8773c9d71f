/*
 * Builds and stores the tree model for a system keypad in screen design, either numeric or string,
 * depending on the type string passed in. The constructor records the script service and script
 * folder, then calls CreateProperties. That call lazily builds a Lua table: the PropertyDefinition
 * and PropertyValues files from the Base folder come first, and any Bellero script for the type is
 * merged over them. The property factory turns that table into default properties, and the
 * FontType value is then converted into a font resource. GetSaveDictionary writes only non-default
 * properties, and SetTreeDictionary rebuilds the properties from saved data while carrying the
 * earlier font resource link over.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.IO;
  using System.Linq;

  using Bellero.DomainLayer.Helpers;
  using Bellero.DomainLayer.Interface;
  using Bellero.DomainLayer.Interface.Helpers;
  using Bellero.DomainLayer.Interface.Models.Resource;
  using Bellero.DomainLayer.Interface.Models.ScreenDesign;
  using Bellero.DomainLayer.Interface.Models.Universe;
  using Bellero.DomainLayer.Interface.Models.Validations;
  using Bellero.DomainLayer.Interface.Services;
  using Bellero.DomainLayer.Interface.Services.Resource;
  using Bellero.DomainLayer.Interface.Services.ScreenDesign;
  using Bellero.DomainLayer.Models.ScreenDesign.Constants;
  using Bellero.DomainLayer.Services;
  using Bellero.DomainLayer.Services.Resource;
  using Bellero.DomainLayer.Services.ScreenDesign;
  using Bellero.Infrastructure.Constants;
  using Bellero.ScriptServices.Interfaces;
  using Bellero.ScriptServices.Interfaces.ScriptHost;
  using Bellero.ScriptServices.ScriptHost.Helper;
  using Bellero.SharedInterfaces.Interfaces;
  using Bellero.Utilities;

  using WPFLocalizeExtension.Extensions;

  /// <inheritdoc cref="KeypadModel" />
  [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassWithVirtualMembersNeverInherited.Global")]
  internal sealed class KeypadModel : DataModel, IUniverseItem, ITreeModel, IDescription
  {
    #region fields

    /// <summary>
    /// Static, so every instance shares the service most recently passed to any constructor;
    /// BelleroScript reads it through this field.
    /// </summary>
    private static IScriptAccessService scriptAccessService;

    /// <summary>
    /// Set to true in the constructor, so a new keypad shows as a search match until something
    /// clears it.
    /// </summary>
    private bool isSearchMatch;

    private bool isSelected;

    /// <summary>
    /// Turns property data dictionaries into IProperty objects, both at construction and when saved
    /// data is loaded.
    /// </summary>
    private IPropertyFactory mPropertyFactory;

    /// <summary>
    /// The keypad's item type string; compared with the NumBox and StringBox names to choose the
    /// display label and the script subfolder.
    /// </summary>
    private string mType;

    /// <summary>
    /// Cache behind NewScript; once the table is built it is reused and never rebuilt.
    /// </summary>
    private IScriptTable script;

    #endregion

    #region properties

    /// <summary>
    /// Resolved from the service locator on every access and may be null, which
    /// UpdatePropertyFromMetaData checks before use.
    /// </summary>
    private IDesignTimeMetadata mDesignTimeMetadata => DomainServiceLocator.Default.Resolve<IDesignTimeMetadata>();

    private IResourceService resourceService => DomainServiceLocator.Default.Resolve<IResourceService>();

    #endregion

    #region constructors and destructors

    /// <inheritdoc cref="KeypadModel" />
    public KeypadModel(
      IScriptAccessService scriptService,
      IEventPublisher publisher,
      IPropertyFactory propertyFactory,
      string type)
      : base(scriptService, publisher)
    {
      // A later construction replaces this shared value for every existing keypad as well.
      scriptAccessService = scriptService;
      // Must be set before CreateProperties, because building the script looks up the bellero
      // script file under this folder.
      BelleroScriptFolder = new[] { "SystemKeypad" };

      Children = new ObservableCollection<IUniverseItem>();
      mType = type;
      mPropertyFactory = propertyFactory;

      // Must come after mType and BelleroScriptFolder are set, because building the script reads
      // both of them.
      this.CreateProperties();

      this.isSearchMatch = true;
    }

    #endregion

    #region public properties

    /// <summary>
    /// Holds linked children
    /// </summary>
    public ObservableCollection<IUniverseItem> Children { get; }

    /// <inheritdoc />
    public string Description { get; set; }

    /// <inheritdoc cref="ITreeModel" />
    public string DisplayLabel
    {
      get
      {
        var displayLabel = string.Empty;
        // Only NumBox gets the numeric label; any other type, StringBox included, gets the string
        // label. The English text is used when localization returns null.
        if (this.Type == ScreenDesignItemType.NumBox.ToString())
        {
          displayLabel = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "SYSTEM_NUMERIC_KEYPAD")
                         ?? "System Numeric Keypad";
        }
        else
        {
          displayLabel = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "SYSTEM_STRING_KEYPAD")
                         ?? "System String Keypad";
        }

        return displayLabel;
      }

      // Assigned values are discarded; the label always comes from Type and localization, and
      // UpdateDisplayLabel only re-announces it.
      set
      {
      }
    }

    /// <inheritdoc />
    public bool IsSearchMatch
    {
      get => isSearchMatch;
      set
      {
        // No equality check, so every assignment raises PropertyChanged even when the value is
        // unchanged.
        isSearchMatch = value;
        this.OnPropertyChanged();
      }
    }

    /// <inheritdoc />
    public bool IsSelected
    {
      get => this.isSelected;
      set
      {
        this.isSelected = value;
        this.OnPropertyChanged();
      }
    }

    /// <inheritdoc />
    public string ItemImageSource => PackUri.ScreenIcon;

    /// <inheritdoc />
    public ITreeModel RootItem { get; set; }

    /// <inheritdoc />
    public override object Script => this.NewScript;

    /// <inheritdoc cref="IUniverseItem" />
    public IUniverseItem UniverseParent { get; set; }

    #endregion

    #region properties

    /// <summary>
    /// BelleRo target script
    /// </summary>
    private IScriptTable BelleroScript
    {
      get
      {
        // A null path means no Bellero script exists for this type, and NewScript then holds only
        // the Base defaults.
        var belleroScriptFilePath =
          ScriptFilePathHelper.GetBelleroScriptFilePath(Type, BelleroScriptFolder);
        if (belleroScriptFilePath == null)
        {
          return null;
        }

        return scriptAccessService.Get(belleroScriptFilePath, false);
      }
    }

    /// <summary>
    /// Subfolders under BelleRoScripts which contains script
    /// </summary>
    private string[] BelleroScriptFolder { get; set; }

    /// <summary>
    /// Directory of script default folder
    /// </summary>
    private string DefaultDirectoryName =>
      Path.Combine(
        DomainServiceLocator.Default.Resolve<IApplicationEnvService>().CommonScriptsRootPath,
        "SystemKeypad",
        "Base");

    /// <summary>
    /// New script of Model
    /// </summary>
    private IScriptTable NewScript
    {
      get
      {
        // GetDefaultProperties reads NewScript several times, and this cache makes every read
        // return the same table.
        if (this.script != null) return this.script;

        this.script = NeoLuaHelper.CreateTable();

        // Definitions are loaded before values, and the bellero script is merged last, so its
        // entries are layered over the defaults from the Base folder.
        this.SetScript(this.script, "PropertyDefinition");
        this.SetScript(this.script, "PropertyValues");

        if (this.script != null)
        {
          var belleroScript = this.BelleroScript;
          // Merging last lets the type's Bellero script entries sit on top of the Base definitions
          // and values.
          if (belleroScript != null) this.script.Merge(belleroScript);
        }

        return this.script;
      }
    }

    #endregion

    #region public methods

    /// <inheritdoc />
    public void UpdateDisplayLabel()
    {
      this.OnPropertyChanged(nameof(this.DisplayLabel));
    }

    #endregion

    #region properties

    /// <summary>
    /// Get the type of this model.
    /// </summary>
    public override string Type => mType;

    #endregion

    #region methods

    /// <inheritdoc />
    public override IDictionary<string, object> GetSaveDictionary()
    {
      IDictionary<string, object> data = new Dictionary<string, object>();
      data.Add("Name", this.Name);
      data.Add("Type", this.Type);
      data.Add("Description", this.Description);
      // A keypad is always written with Folder set to false.
      data.Add("Folder", false);

      List<object> properties = new List<object>();
      if (this.Properties != null)
      {
        // Only properties that differ from their default and have a value are saved, so a keypad
        // left entirely on defaults saves an empty Properties list. SetTreeDictionary refills the
        // missing entries from the defaults.
        foreach (IProperty property in this.Properties.Where(x => !x.IsDefault && x.Value != null))
        {
          properties.Add(property.GetSaveDictionary());
        }
      }

      data.Add("Properties", properties);

      return data;
    }

    /// <inheritdoc />
    public IDictionary<string, object> GetTreeDictionary()
    {
      // The tree format is identical to the save format.
      return this.GetSaveDictionary();
    }

    /// <inheritdoc />
    public void LabelUpdate()
    {
    }

    /// <inheritdoc />
    public void SetTreeDictionary(IDictionary<string, object> data)
    {
      // The default data of the current properties is taken first and the saved values are merged
      // over it, so properties missing from the saved data keep their defaults.
      var props = Common.CreateDefaultData(this.Properties);
      FontResourceSource resourceSource = null;
      // The font resource that FontType currently points to is captured before the property list
      // is rebuilt, so the link can be transferred to the new value afterwards.
      var existingProperty = this.Properties.FirstOrDefault(x => x.Name == "FontType");
      if (existingProperty != null)
      {
        if (existingProperty.Value is IResourceValue existingValue
            && existingValue.Source is FontResourceSource source)
        {
          resourceSource = source;
        }
      }

      if (data.ContainsKey("Properties"))
        Common.MergeData(props, data["Properties"] as IList<object>);

      var templateDict = new Dictionary<string, object>
                           {
                             { "Properties", props }
                           };
      var newProps = this.mPropertyFactory.GetPropertiesFromData(templateDict);
      // The rebuilt properties are appended to the existing Properties collection; a null result
      // adds nothing.
      newProps?.ForEach(p => this.Properties.Add(p));

      // Category metadata is applied again so the newly added properties receive it too.
      UpdatePropertyFromMetaData();

      existingProperty = this.Properties.FirstOrDefault(x => x.Name == "FontType");
      // The font handling below runs only when a font resource was found before the rebuild.
      if (existingProperty != null && resourceSource != null)
      {
        if (existingProperty.Value is IResourceValue existingValue)
        {
          if (existingValue.Source is FontResourceSource source)
          {
            // When the new value is already a font resource, the service receives the new resource
            // ID together with the one captured earlier.
            this.resourceService.SetResource(source.ResourceID, resourceSource.ResourceID, "FontType");
          }
        }
        else if (existingProperty.Value is IValueContainer valueContainer)
        {
          // When the new value is still raw data, it is converted into a font resource and stored
          // back on the property.
          existingProperty.Value =
            this.resourceService.SetResource(
              existingProperty,
              valueContainer.Data,
              "FontType");
        }
      }

      (newProps as IDisposable)?.Dispose();
      // The whole collection is validated once the rebuild and the font handling are complete.
      this.ValidatePropertiesCollection(this.Properties);
    }

    /// <inheritdoc />
    public void UpdateComment(IDictionary<int, IScreenModel> list)
    {
      // The description is simply a copy of the keypad's Name.
      this.Description = this.Name;
    }

    /// <inheritdoc />
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
       "ReSharper",
       "VirtualMemberCallInConstructor")]
    protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
    {
      // The item is keyed by Type as the keypad ID, which is the value GetExistingErrors filters
      // on.
      return new KeypadModelFeedbackItem(errorIdentifier, propertyName, this.Type);
    }

    /// <inheritdoc />
    protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
    {
      // The keypad feedback items held by the target service are narrowed to this Type and
      // property. A non-null result is returned even when it is empty; the base lookup is used
      // only when TargetService or its result is null.
      var feedbackItems = (this.TargetService?.GetFeedbackItemsByType(FeedbackItemType.Keypad))
        ?.Cast<KeypadModelFeedbackItem>()
        .Where(item => item.KeypadID == this.Type && item.PropertyName == propertyName);
      return feedbackItems ?? base.GetExistingErrors(propertyName);
    }

    /// <inheritdoc />
    protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
    {
      // No property-level checks exist for keypads, so every call returns an empty list.
      return new List<IFeedbackItem>();
    }

    #endregion

    #region methods

    private void AddProperties(IList<IProperty> props)
    {
      // Null input leaves the existing Defaults untouched.
      if (props == null)
      {
        return;
      }

      this.Properties.Defaults = props;
    }

    private void CreateProperties()
    {
      var props = this.GetDefaultProperties("PropertyDefinition", "PropertyValues");
      this.AddProperties(props);
      UpdatePropertyFromMetaData();

      var existingProperty = this.Properties.FirstOrDefault(x => x.Name == "FontType");
      if (existingProperty != null)
      {
        // The raw data is captured before Value is cleared, and SetResource then builds the font
        // resource value from that data.
        var valueContainer = existingProperty.Value as IValueContainer;
        var data = valueContainer?.Data;
        existingProperty.Value = null;
        existingProperty.Value =
          this.resourceService.SetResource(existingProperty, data, "FontType");
      }
    }

    private IList<IProperty> GetDefaultProperties(string definitionName, string valuesName)
    {
      IList<IProperty> properties = null;

      if (this.NewScript == null)
      {
        return null;
      }

      // Both entries must be present; if either is missing, the method returns an empty list.
      if (this.NewScript.ContainsKey(definitionName) && this.NewScript.ContainsKey(valuesName))
      {
        // The definition entry is called as a function, while the values entry is read directly as
        // a table.
        var definition = this.NewScript.Invoke(definitionName);
        var values = this.NewScript[valuesName];
        var propsData = CommonHelper.GetPropertiesDataFromScript(definition, values);

        var templateDict = new Dictionary<string, object>
                             {
                               { "Properties", propsData }
                             };
        properties = this.mPropertyFactory.GetPropertiesFromData(templateDict);
      }

      // The result is null only on the early return above; in every other case it is a list,
      // possibly empty.
      return properties ?? new List<IProperty>();
    }

    private void SetScript(IScriptTable table, string fileName)
    {
      // For StringBox this resolves to
      // CommonScriptsRootPath/SystemKeypad/Base/KeypadLabel/PropertyDefinition.lua; every other
      // type, NumBox included, uses NumkeyLabel instead.
      ScriptFilePathHelper.SetScript(
        Path.Combine(
          Path.Combine(this.DefaultDirectoryName),
          this.mType == ScreenDesignItemType.StringBox.ToString() ? "KeypadLabel" : "NumkeyLabel",
          fileName + ".lua"),
        table,
        DataModel.scriptAccessor);
    }

    private void UpdatePropertyFromMetaData()
    {
      if (this.mDesignTimeMetadata == null)
      {
        return;
      }

      // Script returns the cached NewScript table, and its CategoryDefinition entry drives how the
      // current properties are updated for this Type.
      this.mDesignTimeMetadata.Update(
        new ScriptAccessInformation((dynamic)this.Script, "CategoryDefinition"),
        this.Properties,
        this.Type);
    }

    #endregion
  }
}
