/*
 * Saves the docking manager's layout as XML to a file in the local application data folder and
 * loads it back. When the file cannot be used, loading falls back to a default layout embedded in
 * this assembly. An accessible file is read directly. A missing directory makes the embedded
 * default get copied to the file path and then read. Any other file state, or an exception while
 * copying or reading, leads to deserializing the embedded default stream directly.
 */
using System;
using System.IO;
using System.Reflection;

using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout.Serialization;

using Bellero.UI.Shared.Defines;
using Bellero.UI.Shared.Helpers;

namespace Bellero.Main.DockingLayoutSaveLoad
{
  public static class DockingLayoutHelper
  {
    #region Interface

    public static void SaveDockingLayout(DockingManager dockingManager)
    {
      XmlLayoutSerializer xmlLayoutSerializer = new XmlLayoutSerializer(dockingManager);
      string file = Path.Combine(ResourceHelper.GetLocalApplicationDataFolder(), PathConstants.DockingLayoutFile);

      // save docking layout only if docking layout file is exist
      if (ResourceHelper.IsFileAccessible(file) != FileState.NotExist)
        xmlLayoutSerializer.Serialize(file);
    }

    public static void LoadDockingLayout(DockingManager dockingManager)
    {
      string file = Path.Combine(ResourceHelper.GetLocalApplicationDataFolder(), PathConstants.DockingLayoutFile);
      XmlLayoutSerializer xmlLayoutSerializer = new XmlLayoutSerializer(dockingManager);

      bool isDeserialized = true;

      try
      {
        switch (ResourceHelper.IsFileAccessible(file))
        {
          case FileState.Accessible:
            xmlLayoutSerializer.Deserialize(file);
            break;
          case FileState.DirectoryNotExist:
            // the LocalApplicationData Directory has been removed , so need to copy again
            ResourceHelper.CopyFromResourceFileToLocalFile(Assembly.GetAssembly(typeof(DockingLayoutHelper)), PathConstants.DefaultDockingLayout, file);
            xmlLayoutSerializer.Deserialize(file);
            break;
          default:
            isDeserialized = false;
            break;
        }
      }
      catch (Exception)
      {
        isDeserialized = false;
      }
      finally
      {
        // The finally block also runs after the catch, so a failed copy or parse still ends with
        // the embedded default loaded; an exception from this fallback itself is not caught.
        if (!isDeserialized)
        {
          using (Stream stream = ResourceHelper.GetResourceStream(Assembly.GetAssembly(typeof(DockingLayoutHelper)), PathConstants.DefaultDockingLayout))
            xmlLayoutSerializer.Deserialize(stream);
        }
      }
    }

    #endregion
  }
}
