/*
 * Parses delimited import text, read from a file or given as lines, into ImportRow objects and a
 * column-name-to-index map. GetRows checks an optional ExportType line to pick one of two header
 * mappings and finds the RowType header. It then builds VariableMapping and splits each later line
 * into a row type and its values. Mapping indexes count from the column after RowType, so they
 * index RowValues directly.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Variable.ImportExport;
using Bellero.DomainLayer.Models.Variable;
using System.IO;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
  public class DataProvider : IDataProvider
  {
    private readonly IList<string> importRows;
    /// <summary>
    /// Null until GetRows runs, and empty after a GetRows call that returns null, since it is reset
    /// before the checks.
    /// </summary>
    private List<ImportRow> rows;
    private readonly string _rowTypeColumn = "RowType";
    public DataProvider( string path, string separator )
    {
      importRows = ReadFromFile( path );
      Separator = separator;
    }
    
    public DataProvider( IList<string> importRows, string separator )
    {
      this.importRows = importRows;
      Separator = separator;
    }

    public List<ImportRow> GetCacheRows()
    {
      return rows;
    }
    
    public string Separator { get; }

    public Dictionary<string, int> VariableMapping { get; set; }

    public List<ImportRow> GetRows()
    {
      rows = new List<ImportRow>();
      var splitByDelimiter = new[] { Separator };

      // This line is split on tabs, not on Separator. With no ExportType line the empty string
      // splits into one element, so isLoggingImport stays false.
      var exportTypeRow = ( importRows.FirstOrDefault(x => x.StartsWith("ExportType", System.StringComparison.OrdinalIgnoreCase)) ?? string.Empty).Split('\t');
      var isLoggingImport = false;
      if (exportTypeRow != null && exportTypeRow.Length > 1)
      {
        isLoggingImport = exportTypeRow[1].Contains("LoggingExport");
      }
      // The header is matched case-insensitively here, but the variable mapping needs the first
      // cell to equal "RowType" exactly. Otherwise that mapping is empty and GetRows returns null.
      var headerRow = importRows.FirstOrDefault(x => x.StartsWith(_rowTypeColumn, System.StringComparison.OrdinalIgnoreCase));
      var headerIndex = importRows.IndexOf(headerRow);

      if (headerRow == null)
      {
        return null;
      }

      VariableMapping = isLoggingImport ? ConstructDataLogingColumnAndFieldmaping(headerRow, splitByDelimiter) :
                                          ConstructVariableColumnAndFieldmaping(headerRow, splitByDelimiter);

      if (VariableMapping.Count == 0)
      {
        return null;
      }

      // A header on the last line leaves no data rows, which also returns null rather than an
      // empty list.
      if (importRows.Count <= headerIndex + 1)
      {
        return null;
      }

      for ( int index = headerIndex + 1; index < importRows.Count; index++ )
      {
        ImportRow row = new ImportRow();
        // A line without a separator, blank lines included, gets null RowValues. Example with ";":
        // "V;Tank1;;m3" gives RowType "V" and RowValues ["Tank1", "", "m3"].
        string[] splitRows = importRows[index].Split( splitByDelimiter, 2, System.StringSplitOptions.None );
        row.RowType = splitRows[0];
        row.RowValues = splitRows.Length > 1 ? splitRows[1].Split(splitByDelimiter, System.StringSplitOptions.None) : null;
        rows.Add(row);
      }
      return rows;
    }

    /// <summary>
    /// An IOException propagates to the caller, and any other exception yields null.
    /// </summary>
    public List<string> ReadFromFile( string fullFilePath )
    {
      try
      {
        var readFromFile = new List<string>(File.ReadAllLines(fullFilePath));
        return readFromFile;
      }
      catch ( IOException )
      {
        throw;
      }
      catch
      {
        return null;
      }
    }


    private Dictionary<string, int> ConstructDataLogingColumnAndFieldmaping(string headerRow, string[] splitByDelimiter)
    {
      var variableMapping = new Dictionary<string, int>();
      var header_rows = headerRow.Split( splitByDelimiter, 2, System.StringSplitOptions.None );
      variableMapping.Clear();
      
      // Blank cells are dropped but keep their position, and duplicate names make ToDictionary
      // throw. Example with ";": "RowType;Name;;Unit" maps Name to 0 and Unit to 2.
      var variableNameMapping = header_rows[1].Split(splitByDelimiter, System.StringSplitOptions.None).Select((item, index) => new { item, index }).Where(x => !string.IsNullOrWhiteSpace(x.item)).ToDictionary(x => x.item, y => y.index);
      return variableNameMapping;
      
    }

    private Dictionary<string, int> ConstructVariableColumnAndFieldmaping( string headerRow, string[] splitByDelimiter )
    {
      var variableMapping = new Dictionary<string, int>();
      var header_rows = headerRow.Split( splitByDelimiter, 2, System.StringSplitOptions.None );
      
      if ( header_rows[0] == _rowTypeColumn && header_rows.Length > 1 )
      {
        variableMapping.Clear();
        var headerFields = header_rows[1].Split( splitByDelimiter, System.StringSplitOptions.None );
        // Only public fields of VariableImportData are matched, by exact name, and a repeated
        // header name maps to its first position.
        var modelVariableImportDataProperties = new List<string>( typeof( VariableImportData ).GetFields().Select( x => x.Name ) );
        foreach ( var vmvdp in modelVariableImportDataProperties )
        {
          if ( headerFields.Contains( vmvdp ) )
          {
            variableMapping.Add( vmvdp, System.Array.IndexOf( headerFields, vmvdp ) );
          }
        }
      }
      return variableMapping;
    }
  }
}
