/*
 * Reads the raw process command line into a format ID, an input file name and an output file name,
 * then hands them to Converter. After the program path, tokens are split on single spaces: the
 * token after /FORMAT becomes the format, the tokens after /OUT become the output name, and all
 * other tokens join into the input name. Failures end the process after a key press: exit code 2
 * for an empty command line, 3 for a missing format or output name, 6 for a quote mismatch, and 8
 * when conversion fails.
 */
using System;

namespace SymbolsConverter
{
    class Program
    {
        static string InputFileName = string.Empty;
        static string OutputFileName = string.Empty;
        static string Format = string.Empty;

        static void Main(string[] args)
        {
            // ParseCommandLine exits by itself with code 2 or 3; it returns false only for an
            // unbalanced quote in a file name.
            if (!ParseCommandLine())
            {
                Console.WriteLine("Conversion not possible! Press a key");
                Console.ReadKey();
                Environment.Exit(6);
            }

            Converter Cvt = new Converter()
            {
                SourceFormat = Program.Format,
                InputFileName = Program.InputFileName,
                OutputFileName = Program.OutputFileName,
            };

            if (!Cvt.Convert())
            {
                Console.WriteLine("Conversion Failed! Press a key");
                Console.ReadKey();
                Environment.Exit(8);
            }
        }

        static bool ParseCommandLine()
        {
            // The first token is the program path; a quoted path containing spaces is skipped
            // until the token that closes its quote.
            bool first = true;
            bool appQuoted = false;
            bool success = true;

            // Parse command line
            if (!string.IsNullOrEmpty(Environment.CommandLine))
            {
                bool flagFormat=false;
                bool flagFileNameOut = false;
                // Splitting on single spaces gives empty tokens for repeated spaces, and those are
                // ignored below, so the parts of an input name are rejoined with exactly one
                // space.
                foreach (string s in Environment.CommandLine.Split(' '))
                {
                    if (first)
                    { // skip app name
                        if (appQuoted || s.StartsWith("\""))
                        {
                            // For the program path "C:\My App\x.exe" in quotes, the token
                            // beginning "C:\My keeps first true and the token ending x.exe" clears
                            // it. A lone quote token keeps first true because it only opens the
                            // quote.
                            first = !(s.EndsWith("\"") && (appQuoted || s.Length > 1));
                            appQuoted = true;
                        }
                        else
                            first = false;
                    }
                    else
                    {
                        string p = s;  
                        if (!string.IsNullOrWhiteSpace(p))
                        {
                            if (flagFormat)
                            {
                                // Only the next non-blank token is taken, and a second /FORMAT
                                // appends to the existing value instead of replacing it.
                                Program.Format += p;
                                flagFormat = false;
                            }
                            else if (flagFileNameOut)
                            {
                                if (Program.OutputFileName.StartsWith("\""))
                                    Program.OutputFileName += " ";
                                Program.OutputFileName += p;
                                // A quoted output name keeps collecting tokens until one ends with
                                // a quote, e.g. "C:\My Lib.x" arrives as "C:\My and Lib.x" and is
                                // rejoined with the separating space.
                                if (!Program.OutputFileName.StartsWith("\"") || p.EndsWith("\""))
                                { flagFileNameOut = flagFormat=false; }
                            }
                            else if (p.ToUpper() == "/FORMAT")
                            {
                                // Switches match case-insensitively through ToUpper, and each
                                // switch cancels the other's pending value.
                                flagFormat = true;
                                flagFileNameOut = false;
                            }
                            else if (p.ToUpper() == "/OUT")
                            {
                                flagFormat= false;
                                flagFileNameOut = true;
                            }
                            else
                            {
                                // Every token that is neither a switch nor a switch's value lands
                                // here, so stray words anywhere on the line become part of the
                                // input name.
                                if (!string.IsNullOrEmpty(Program.InputFileName))
                                    Program.InputFileName += " ";
                                Program.InputFileName += p;
                            }
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine("Bad command Line - Press a key");
                Console.ReadKey();
                Environment.Exit(2);
            }

            if (string.IsNullOrWhiteSpace(Program.Format))
            {
                Console.WriteLine("Missing Format - Press a key");
                Console.ReadKey();
                Environment.Exit(3);
            }

            // Strips one pair of surrounding quotes, so the quoted name "C:\My Lib.x" becomes
            // C:\My Lib.x. A quote at only one end prints an error and makes the method return
            // false, which Main turns into exit code 6.
            if (Program.InputFileName.StartsWith("\""))
            {
                Program.InputFileName = Program.InputFileName.Substring(1);
                if (Program.InputFileName.EndsWith("\""))
                    Program.InputFileName = Program.InputFileName.Substring(0, Program.InputFileName.Length - 1);
                else
                {
                    Console.WriteLine("Command Line Error: missing \" in source file name");
                    success = false;
                }
            }
            else if (Program.InputFileName.EndsWith("\""))
            {
                Console.WriteLine("Command Line Error: missing \" in source file name");
                success = false;
            }

            if (string.IsNullOrWhiteSpace(Program.OutputFileName))
            {
                Console.WriteLine("Missing Output file name  - Press a key");
                Console.ReadKey();
                Environment.Exit(3);
            }

            // Same quote handling as for the input name, applied after the check for an empty
            // output name.
            if (Program.OutputFileName.StartsWith("\""))
            {
                Program.OutputFileName = Program.OutputFileName.Substring(1);
                if (Program.OutputFileName.EndsWith("\""))
                    Program.OutputFileName = Program.OutputFileName.Substring(0, Program.OutputFileName.Length - 1);
                else
                {
                    Console.WriteLine("Command Line Error: missing \" in destination file name");
                    success = false;
                }
            }
            else if (Program.OutputFileName.EndsWith("\""))
            {
                Console.WriteLine("Command Line Error: missing \" in destination file name");
                success = false;
            }

            return success;
        }

    }
}
