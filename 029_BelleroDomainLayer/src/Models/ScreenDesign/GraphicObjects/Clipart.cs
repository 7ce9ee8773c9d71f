/*
 * Builds a clipart graphic object whose ImagePath property points at a PNG named after the
 * object's type, found under the data folder. Both constructors pass the Theme/Default/Clipart
 * script folder to the base class and then compute ImagePath. The dictionary constructor also
 * refreshes design-time metadata from the script's CategoryDefinition and applies the stored data
 * last. GetPropertiesFromDefinition writes the same path into any ImagePath property built from a
 * script definition.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.IO;

  using Bellero.DomainLayer.Interface;
  using Bellero.DomainLayer.Interface.Services.ScreenDesign;
  using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
  using Bellero.DomainLayer.Services.ScreenDesign;
  using Bellero.ScriptServices.Interfaces;
  using Bellero.SharedInterfaces.Interfaces;
  
  internal sealed class Clipart : GraphicObjectBase
  {
    /// <summary>
    /// Path segments that both constructors hand to the base class as the script folder.
    /// </summary>
    private static readonly string[] belleroScriptFolder = {"Theme", "Default", "Clipart"};
    
    public Clipart(string type, IPropertyFactory _propFactory, IScriptAccessService _scriptAccessService, IEventPublisher publisher, IThemeManager themeManager, IDefaultPropertyStore defaultPropertyStore)
      : base(type, _propFactory, _scriptAccessService, publisher, themeManager, belleroScriptFolder, defaultPropertyStore)
    {
      this.UpdateSpecificProperties();
    }
    
    public Clipart(IDictionary<string, object> data, IPropertyFactory _propFactory, IScriptAccessService _scriptAccessService, IEventPublisher publisher, IThemeManager themeManager, IDefaultPropertyStore defaultPropertyStore)
      : base(data, _propFactory, _scriptAccessService, publisher, themeManager, belleroScriptFolder, defaultPropertyStore)
    {
      this.UpdateSpecificProperties();
      this.designTimeMetadata.Update(new ScriptAccessInformation(this.Script, "CategoryDefinition"), this.Properties.Defaults, "Clipart");
      // Runs after ImagePath is set and the metadata updated, so the stored data is applied to a
      // collection that already holds ImagePath.
      this.FromDictionary(data);
    }

    protected override string ScriptType => "Clipart";

    protected override IList<IProperty> GetPropertiesFromDefinition(string definitionName, string valuesName)
    {
      var properties = base.GetPropertiesFromDefinition(definitionName, valuesName);
      
      // Only an ImagePath property whose value is an IValueContainer is updated; without one, the
      // list is returned unchanged.
      if (properties.FirstOrDefault(p => p.Name == "ImagePath")?.Value is IValueContainer container)
      {
        container.Data = Clipart.ImagePath(this.Type);
      }

      return properties;
    }
    
    /// <summary>
    /// Searches each direct subfolder of the data folder, relative to the current working
    /// directory, for "&lt;type&gt;.png"; e.g. type "Star" could give
    /// "./BelleroData/Cliparts/Shapes/Star.png".
    /// </summary>
    private static string ImagePath(string type)
    {
      var subDirWithPng = string.Empty;
      // If the data folder is missing, the result stays string.Empty. If the folder exists but no
      // subfolder holds the file, FirstOrDefault yields null.
      if(Directory.Exists("./BelleroData/Cliparts/"))
      {
        subDirWithPng = Directory
          .EnumerateDirectories("./BelleroData/Cliparts/", "*", SearchOption.TopDirectoryOnly)
          .Where(x => Directory.EnumerateFiles(x, type + ".png", SearchOption.TopDirectoryOnly).Any())
          .Select(x => x + "/" + type + ".png")
          .FirstOrDefault();

      }

      return subDirWithPng;
    }
    
    private void UpdateSpecificProperties()
    {
      this.Properties["ImagePath"] = Clipart.ImagePath(this.Type);
    }
  }
}
