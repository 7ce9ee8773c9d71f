/*
 * Converts the language service data of an older project XML into a language table and imports it
 * into the current project. Migrate reads language regions and language IDs from the service XML
 * and builds rows of string cells shaped like an exported table. It passes those rows to
 * ImportLanguageTable with a tab separator, then sets the default table ID. Finally,
 * SetCurrentLanguageRegion copies the user's language ID into the target preferences.
 */
namespace Bellero.LanreLix.Classes.V30
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml.XPath;
  using DomainLayer.Interface.Services;
  using DomainLayer.Models.ScreenDesign.PropertyValues;
  using Interfaces;
  using Interfaces.V24;
  using LanreLix.Common;
  using SharedInterfaces.Interfaces;
  using V24;

  internal class LanguageServiceMigrate : Interfaces.V30.IMigrateServiceLanguage
  {
    private const string ServicePath = "/SoImagine/Services/LanguageService/";
    private readonly IDomainLayer _domainLayer;
    private readonly IServiceLocator _serviceLocator;

    public LanguageServiceMigrate(IDomainLayer domainLayer, IServiceLocator serviceLocator)
    {
      _domainLayer = domainLayer;
      _serviceLocator = serviceLocator;
    }

    public void Migrate()
    {
      Helper.ReportProgress(37, "Migrating Languages...");
      // These four rows form the table preamble with empty values, so the count row inserted later
      // sits directly after them at index 4.
      var exportProperties = new List<string[]>
                               {
                                 new[] { "sep=", string.Empty },
                                 new[] { "Project Name", string.Empty },
                                 new[] { "Product Version", string.Empty },
                                 new[] { "Export Date/Time", string.Empty },
                               };

      var reader = _serviceLocator.Resolve<ILanguageServiceReader>();

      var languageRegionNodes = reader.ServiceXmlNavigator.Select(
        $"{ServicePath}LanguageRegions/LanguageRegion");

      // The first cell of each header row is its label, and each region then adds one column, so
      // all three rows have the same length.
      var languageHeaderValues = new List<string> { "Language" };
      var fontTypeHeaderValues = new List<string> { "Language Font Type" };
      var regionHeaderValues = new List<string> { "Language ID" };

      foreach (XPathNavigator regionNode in languageRegionNodes)
      {
        var languageHeaderValue = regionNode.GetStringValueFromProperty("LanguageName");
        var fontTypeHeaderValue = regionNode.GetStringValueFromProperty("FontType");
        var regionHeaderValue = regionNode.GetStringValueFromProperty("RegionID");

        languageHeaderValues.Add(languageHeaderValue);
        fontTypeHeaderValues.Add(fontTypeHeaderValue);
        regionHeaderValues.Add(regionHeaderValue);
      }

      exportProperties.Add(languageHeaderValues.ToArray());
      exportProperties.Add(fontTypeHeaderValues.ToArray());
      exportProperties.Add(regionHeaderValues.ToArray());
      // This one-cell row separates the header rows from the text rows.
      exportProperties.Add(new[] { "Text ID" });

      var languageNodes = reader.ServiceXmlNavigator.Select(
        $"{ServicePath}LanguageIDs/LanguageID");

      // The counter starts at 1 and gains one per LanguageID node, so subtracting 1 later gives
      // the node count; for example, three nodes end at 4 and report "3".
      int exportTextIdCount = 1;

      foreach (XPathNavigator cultureNode in languageNodes)
      {
        var textsDefinesNodes = cultureNode.Select(
          $"{Utility.CreatePropertyQuery("TextDefines")}/TextDefines/TextDefine");

        // Each text row starts with the node's numeric LanguageID, followed by its TextDefine
        // texts in document order.
        var textRowValues = new List<string> { cultureNode.GetIntValueFromProperty("LanguageID").ToString() };
        exportTextIdCount++;

        foreach (XPathNavigator textsDefinesNode in textsDefinesNodes)
        {
          var textValue = textsDefinesNode.GetStringValueFromProperty("Text");

          textRowValues.Add(textValue);
        }

        exportProperties.Add(textRowValues.ToArray());
      }

      // The count row can only be added once every LanguageID node has been counted, so it is
      // inserted afterwards among the preamble rows.
      exportProperties.Insert(4, new[] { "Export Text ID Count", (exportTextIdCount - 1).ToString() });

      _domainLayer.ProjectService.TargetService.LanguageService.ImportLanguageTable(exportProperties, "\t", true);

      var languageServiceNode = reader.ServiceXmlNavigator.SelectNode(
        $"{ServicePath}LanguageRegions");

      if (languageServiceNode != null)
      {
        // A missing node or unparsable value leaves defaultRegionId at 0, which the next line
        // turns into 1.
        int.TryParse(languageServiceNode?.SelectSingleNode("Property[@ID='DefaultRegionID']")?.Value, out var defaultRegionId);

        defaultRegionId = defaultRegionId != 0 ? defaultRegionId : 1;

        Utility.DomainLayer.ProjectService.TargetService.LanguageService.SetDefaultTableId(defaultRegionId);
      }

      SetCurrentLanguageRegion();
    }

    private void SetCurrentLanguageRegion()
    {
      var languageIdProperty = _domainLayer.ProjectService.TargetService.Target.GetPropertyFromPath(
        @"Preferences\LanguageID");

      var languageId = _serviceLocator.Resolve<ITargetServiceReader>().GetUserLanguageId();

      // The preference is only overwritten when it exists, has children and the reader returns a
      // non-zero ID; otherwise the existing value stays.
      if (languageIdProperty != null && languageId != 0 && languageIdProperty.Children.Any())
      {
        languageIdProperty.Value = new IntValue(languageId);
        // Clearing IsDefault marks the migrated value as explicitly set rather than a default.
        languageIdProperty.IsDefault = false;
      }
    }
  }
}
