/*
 * Copies a folder tree of scripts into an output folder, decrypting and decompressing .luae files
 * into .lua files and copying .lua files unchanged. ExpansionFiles first rejects paths that
 * contain a reserved Windows device name, then runs the encrypted files through WriteFile and
 * Decrypt before copying the plain files. Output subfolders are created as needed, and existing
 * output files are overwritten.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Console = System.Console;

namespace Bellero.ScriptServices.ScriptHost.Wrapper
{
    public class LuaFileExpansion
    {
        private static readonly byte[] Method = {0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07};

        private static readonly byte[] NewTripleDesHeader = {0x5D, 0x33, 0x75, 0x55, 0xBD, 0x4C, 0x58, 0xC8, 0xE7, 0x7F};
        private static readonly byte[] Property = {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18};

        /// <summary>
        /// Returns false only for a rejected or missing folder; any exception while processing is
        /// written to the console, the remaining files are skipped, and true is still returned.
        /// </summary>
        public virtual bool ExpansionFiles(string inputPath, string outputPath)
        {
            if (IsInvalidPath(inputPath) || IsInvalidPath(outputPath))
            {
                return false;
            }

            if (!Directory.Exists(inputPath))
            {
                return false;
            }

            try
            {
                // In a Windows search pattern the trailing "?" matches zero or one character, so
                // both .lua and .luae are found, along with other four-letter extensions that the
                // filters below drop.
                var fileList = Directory.GetFiles(inputPath, "*.lua?", SearchOption.AllDirectories);

                foreach (var path in fileList.Where(x => Path.GetExtension(x) == ".luae")
                                             .Select(x => new { input = x, output = Path.ChangeExtension(x.Replace(inputPath, outputPath), "lua") })
                                             .ToList())
                {
                    WriteFile(path.input, path.output);
                }

                // Plain files are copied after decryption with overwrite on, so if X.lua and
                // X.luae both exist, the plain X.lua ends up in the output.
                foreach (var path in fileList.Where(x => Path.GetExtension(x) == ".lua").ToList())
                {
                    CopyFile(path, path.Replace(inputPath, outputPath));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Expception: {0}", e.Message);
            }
            return true;
        }

        private void CopyFile(string inputFileName, string outputFileName)
        {
            if (!Directory.Exists(Path.GetDirectoryName(outputFileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(outputFileName));
            }

            File.Copy(inputFileName, outputFileName, true);
        }

        private void Decrypt(Stream inputStream, Stream outputStream)
        {
            // The fixed-length header is skipped, not checked, so the input stream must be
            // seekable.
            inputStream.Seek(NewTripleDesHeader.Length, SeekOrigin.Begin);

            var provider = new TripleDESCryptoServiceProvider();
            var cryptoStream = new CryptoStream(inputStream, provider.CreateDecryptor(Property, Method), CryptoStreamMode.Read);
            // The decrypted bytes are raw deflate data; disposing this stream also closes the
            // crypto stream beneath it.
            using (var gzipStream = new DeflateStream(cryptoStream, CompressionMode.Decompress))
            {
                gzipStream.CopyTo(outputStream);
            }
        }

        private bool IsInvalidPath(string path)
        {
            // A reserved name must fill a whole path segment, optionally followed by an extension:
            // "C:\out\CON\x" and "C:\out\nul.txt" match, but "C:\console" does not.
            return Regex.IsMatch(path, "(^|\\\\|/)(CON|PRN|AUX|NUL|CLOCK\\$|COM[0-9]|LPT[0-9])(\\.|\\\\|/|$)", RegexOptions.IgnoreCase);
        }

        private void WriteFile(string inputFileName, string outputFileName)
        {
            if (!Directory.Exists(Path.GetDirectoryName(outputFileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(outputFileName));
            }

            using (var inputStream = new FileStream(inputFileName, FileMode.Open, FileAccess.Read))
            {
                // FileMode.Create truncates any earlier output of the same name.
                using (var outputStream = new FileStream(outputFileName, FileMode.Create, FileAccess.Write))
                {
                    FileSecurity fSecurity = File.GetAccessControl(outputFileName);
                    File.SetAccessControl(outputFileName, fSecurity);

                    Decrypt(inputStream, outputStream);
                }
            }
        }
    }
}
