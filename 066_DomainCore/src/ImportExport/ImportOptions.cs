using System;
using System.IO;
using Domain.Core.Common;

namespace Domain.Core.ImportExport
{
    /// <summary>How a file is imported: the delimiter of its values and where the import reports its progress.</summary>
    public class ImportOptions
    {
        public string Delimiter { get; set; }

        public IProgress<ProgressEventArgs> Progress { get; set; }
    }

    /// <summary>The file to import does not exist.</summary>
    public class CouldNotFindFileException : FileNotFoundException
    {
        public CouldNotFindFileException(string fileName)
            : base("The file to import does not exist.", fileName)
        {
        }
    }
}
