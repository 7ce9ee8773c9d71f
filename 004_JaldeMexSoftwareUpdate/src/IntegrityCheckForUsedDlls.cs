using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace JaldeMex.SoftwareUpdate
{
    public static class IntegrityCheckForUsedDlls
    {
        /// <summary>
        /// Checks the maker's own libraries that the calling program uses from its folder (those
        /// named like the program, e.g. JaldeMex.*): each must carry the same public key as the
        /// program itself. Returns the paths of those that don't or can't be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> DllIntegrityCheck()
        {
            var problemFiles = new List<string>();
            var program = Assembly.GetCallingAssembly();
            var programDirectory = Path.GetDirectoryName(program.Location);
            var programName = program.GetName();
            var programKey = programName.GetPublicKeyToken() ?? new byte[0];
            var makerPrefix = programName.Name.Split('.')[0] + ".";

            foreach (var reference in program.GetReferencedAssemblies())
            {
                var path = Path.Combine(programDirectory, reference.Name + ".dll");
                if (!reference.Name.StartsWith(makerPrefix, StringComparison.Ordinal) || !File.Exists(path))
                {
                    continue; // not one of the maker's libraries
                }
                try
                {
                    var key = AssemblyName.GetAssemblyName(path).GetPublicKeyToken() ?? new byte[0];
                    if (!key.SequenceEqual(programKey))
                    {
                        problemFiles.Add(path);
                    }
                }
                catch (Exception ex)
                {
                    Global.Log.Error("DllIntegrityCheck: cannot read " + path, ex);
                    problemFiles.Add(path);
                }
            }
            return problemFiles;
        }
    }
}
