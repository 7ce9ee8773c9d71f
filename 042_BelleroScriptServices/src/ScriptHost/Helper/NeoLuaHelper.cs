/*
 * Wraps the NeoLua engine in static helpers. One Lua engine and one set of compile options, built
 * in the static constructor, back every global that CreateGlobal returns, and tables come back
 * wrapped as IScriptTable. It also merges tables, attaches metatables, rounds values to integers
 * and copies image folders as PNG files.
 */
using Neo.IronLua;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Bellero.ScriptServices.Interfaces.ScriptHost;

namespace Bellero.ScriptServices.ScriptHost.Helper
{
  using Wrapper;

  public static class NeoLuaHelper
  {
    /// <summary>
    /// Shared by every global created here; the stack-trace debugger lets script errors report Lua
    /// stack traces.
    /// </summary>
    private static LuaCompileOptions compileOptions;
    private static Lua engine;
    private static string[] supportedImageFormats;

    static NeoLuaHelper()
    {
      // Extensions are upper-cased before lookup, so these entries must stay upper-case.
      supportedImageFormats = new[] { ".BMP", ".GIF", ".JPEG", ".JPG", ".PNG", ".TIFF" };

      engine = new Lua();
      compileOptions = new LuaCompileOptions
      {
        DebugEngine = new LuaStackTraceDebugger(),
      };
    }

    public static bool CheckLuaTable(object table)
    {
      return table is LuaTable;
    }

    public static IScriptGlobal CreateGlobal()
    {
      return new LuaGlobalWrapper(engine.CreateEnvironment<LuaGlobal>(), engine, compileOptions);
    }

    public static object CreateReturnValues(params object[] values)
    {
      return new LuaResult(values);
    }

    public static IScriptTable CreateTable()
    {
      return new LuaTableWrapper(new LuaTable());
    }

    /// <summary>
    /// Rebuilds the source folder tree under dest, writing each supported image as a PNG with
    /// read-only cleared, so photo.jpg becomes dest/photo.PNG. Files with other extensions are not
    /// copied, and other exceptions end the current directory's call without reporting.
    /// </summary>
    public static void DirectoryCopy(string source, string dest, string searchPattern, Boolean copySub)
    {
      try
      {
        DirectoryInfo info = new DirectoryInfo(source);

        if (!info.Exists)
          return;

        if (!Directory.Exists(dest))
          Directory.CreateDirectory(dest);

        foreach (FileInfo imageFile in info.EnumerateFiles("*.*"))
        {
          if (supportedImageFormats.Contains(imageFile.Extension.ToUpperInvariant()))
          {
            try
            {
              using (var ms = new MemoryStream())
              {
                Image image = Image.FromFile(imageFile.FullName);

                image.Save(ms, ImageFormat.Png);

                string fileName = Path.Combine(dest, Path.GetFileNameWithoutExtension(imageFile.FullName) + "." + ImageFormat.Png.ToString().ToUpperInvariant());

                File.WriteAllBytes(fileName, ms.ToArray());

                FileAttributes attributes = File.GetAttributes(fileName);
                attributes = attributes & ~FileAttributes.ReadOnly;

                File.SetAttributes(fileName, attributes);

                image.Dispose();

                ms.Flush();
              }
            }
            catch (OutOfMemoryException)
            {
              break;
            }
          }
        }

        if (copySub == false)
          return;

        foreach (var subDir in info.EnumerateDirectories())
        {
          string subDest = Path.Combine(dest, subDir.Name);

          DirectoryCopy(subDir.FullName, subDest, searchPattern, copySub);
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// No tables gives a new empty table; otherwise the wrapper does the work.
    /// </summary>
    public static IScriptTable MergeAndSortTable(params IScriptTable[] tables)
    {
      if (tables == null || tables.Any() == false)
      {
        return CreateTable();
      }

      return LuaTableWrapper.MergeAndSortTable(tables);
    }

    public static IScriptTable MergeTable(params IScriptTable[] tables)
    {
      if (tables == null || tables.Any() == false)
      {
        return CreateTable();
      }

      return LuaTableWrapper.MergeTable(tables);
    }

    public static object SetMetaTable(object self, object meta)
    {
      LuaTable table = self as LuaTable;
      LuaTable metaTable = meta as LuaTable;

      if (table != null && meta != null)
      {
        table.MetaTable = metaTable;

        return table;
      }

      return self;
    }

    /// <summary>
    /// Parses the value's text as a double and rounds to even, so "2.6" gives 3, "2.5" gives 2, and
    /// null or unparsable text gives 0.
    /// </summary>
    public static int ToInt(object value)
    {
      double result = 0;

      if (value != null)
      {
        double.TryParse(value.ToString(), out result);
      }

      return (int)Math.Round(result);
    }

    /// <summary>
    /// Wraps any object without checking that it is a table.
    /// </summary>
    public static IScriptTable Wrap(this object table)
    {
      return new LuaTableWrapper(table);
    }
  }
}
