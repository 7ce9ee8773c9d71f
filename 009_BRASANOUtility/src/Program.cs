/*
 * Runs the utility either as one command line or as an interactive prompt, and holds the state
 * that every command shares. Interactive input is split into tokens by GetParameters. Tokens are
 * grouped into chained commands by GetChainedCommands, and each group is dispatched through the
 * Commands table; a chain stops at the first non-success result. An optional /endpointAddressGUID
 * switch connects a pipe used for logging and progress. Load must run before save or simulate,
 * which rely on DomainLayer, BrasanoMigrate and SourceProjectPath being set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.LanreLix;
using Bellero.LanreLix.Classes;
using Bellero.LanreLix.Interfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.Utilities;
using Bellero.Utilities.Interfaces;
using BRASANOUtility.Classes;
using BRASANOUtility.Classes.Commands;
using BRASANOUtility.Interfaces;

namespace BRASANOUtility
{
	internal class Program
	{
		internal static string DestinationPath { get; set; }

		internal static IDomainLayer DomainLayer
		{ get;
			set;
		}

		internal static ProgressReportServiceProxy ProgressReportServiceProxy { get; set; }

		/// <summary>
		/// Non-null while a project is loaded. Commands check it and CloseProject clears it.
		/// </summary>
		internal static IBrasanoMigrate BrasanoMigrate { get; set; }
		/// <summary>
		/// Set by load. Backup-mode save can repoint it when the source file is moved to a backup
		/// name.
		/// </summary>
		internal static string SourceProjectPath { get; set; }
		/// <summary>
		/// Dispatch matches keys case-sensitively, while chain splitting lower-cases tokens first.
		/// </summary>
		private static readonly Dictionary<string, ICommand> Commands = new Dictionary<string, ICommand>
			{
				{ "load", new LoadProject() },
				{ "save", new SaveProject(true) },
				{ "close", new CloseProject() },
				{ "simulate", new SimulateProject() },
				{ "swb", new SaveProject(false) }
			};

		/// <summary>
		/// Returns ErrorBadCommand for an unknown first token. Help takes priority when the text
		/// contains /? anywhere, or -h or --help with spaces on both sides. Otherwise the command
		/// receives the tokens after its name.
		/// </summary>
		private static CommandLineErrorCodes ExecuteCommand(string commandText, string[] commandParts)
		{
			if (commandParts.Length == 0 || !Commands.ContainsKey(commandParts[0]))
			{
				ConsoleLogger.Log(EventLogEntryType.Error, "Invalid command.");
				return CommandLineErrorCodes.ErrorBadCommand;
			}

			if (commandText.Contains("/?") || commandText.Contains(" -h ") || commandText.Contains(" --help "))
			{
				Console.WriteLine(Commands[commandParts[0]].GetHelpText());
				return CommandLineErrorCodes.ErrorSuccess;
			}
			else
			{
				return Commands[commandParts[0]].Execute(commandParts.Skip(1).ToArray());
			}

		}

		/// <summary>
		/// Starts a new group at each token that names a command in any case; Item1 is the group's
		/// text and Item2 its tokens. A simulate group's switches are also appended to the first
		/// load group, so "load a.vxdz simulate /simulationFolder=C:\s" gives load the tokens load,
		/// a.vxdz and /simulationFolder=C:\s. Expects at least one token.
		/// </summary>
		private static List<Tuple<string, List<string>>> GetChainedCommands(List<string> commandParts)
		{
			var result = new List<Tuple<string, List<string>>>();
			int lastCommand = 0;
			var currentCommand = new StringBuilder();
			currentCommand.Append(commandParts[0]);
			for (int i = 1; i < commandParts.Count; i++)
			{
				if (Commands.ContainsKey(commandParts[i].ToLowerInvariant()))
				{
					result.Add(new Tuple<string, List<string>>(currentCommand.ToString().Trim(), commandParts.GetRange(lastCommand, i - lastCommand)));
					currentCommand = new StringBuilder();
					lastCommand = i;
				}
				currentCommand.Append(" " + commandParts[i]);
			}
			result.Add(new Tuple<string, List<string>>(currentCommand.ToString().Trim(), commandParts.GetRange(lastCommand, commandParts.Count - lastCommand)));
			var loadCommand = result.FirstOrDefault(x => x.Item2[0] == "load");
			var simulateCommand = result.FirstOrDefault(x => x.Item2[0] == "simulate");
			if (loadCommand != null && simulateCommand != null)
			{
				loadCommand.Item2.AddRange(simulateCommand.Item2.Skip(1));
			}

			return result;
		}

		/// <summary>
		/// Splits on spaces outside double quotes and strips the quotes, so load "C:\My
		/// Files\a.vxdz" gives load and C:\My Files\a.vxdz. The appended space flushes the last
		/// token, and runs of spaces produce no blank tokens.
		/// </summary>
		private static List<string> GetParameters(string command)
		{
			// Default parameters
			var parameters = new List<string>();

			// Command could have double quotes (") in it
			command += " ";
			int paramStart = 0;
			var isInsideDoubleQuotes = false;
			for (var i = 0; i < command.Length; i++)
			{
				if (!isInsideDoubleQuotes && (command[i] == ' '))
				{
					// Not inside double quotes and end of current param
					string param = command.Substring(paramStart, i - paramStart);
					if (!string.IsNullOrWhiteSpace(param))
					{
						parameters.Add(param.Replace("\"", string.Empty));
					}

					paramStart = i + 1;
				}
				else if (command[i] == '"')
				{
					isInsideDoubleQuotes = !isInsideDoubleQuotes;
				}
			}

			return parameters;
		}

		private static int Main(string[] args)
		{
			if (args.Length > 0)
			{
				var endpointRegex = new Regex(@"/endpointAddressGUID=[a-zA-Z0-9]*", RegexOptions.Compiled);
				// Substring(21) skips the 21 characters of /endpointAddressGUID= to take the id
				// that names the pipe.
				var guid = args.FirstOrDefault(endpointRegex.IsMatch)?.Substring(21);
				if (!string.IsNullOrWhiteSpace(guid))
				{
					try
					{
						ProgressReportServiceProxy = new ProgressReportServiceProxy("net.pipe://localhost/BRASANOUtility_" + guid + "/ProgressReportService");

						ProgressReportServiceProxy.Open();
						ProgressReportServiceProxy.Endpoint.Binding.SendTimeout = TimeSpan.MaxValue;
						ProgressReportServiceProxy.Endpoint.Binding.SendTimeout = TimeSpan.MaxValue;
					}
					catch (Exception)
					{
						// A failed connection leaves the proxy null, so logging stays on the
						// console and progress reports are dropped.
						ProgressReportServiceProxy = null;
					}
				}
			}

			// With no arguments, the prompt reads lines until quit, q or end of input, and help
			// prints every command's help text.
			if (args.Length == 0)
			{
				WriteConsoleComment("Type 'help' to get a list of commands with format of commands.\nType '<command> /?' to get the format of the specific command.");
				Console.WriteLine(Environment.NewLine);
				while (true)
				{
					WriteConsoleCommand("cmd>");
					var commandText = Console.ReadLine();
					if (commandText == null)
					{
						break;
					}

					if (!string.IsNullOrWhiteSpace(commandText))
					{
						var commandTextLower = commandText.ToLowerInvariant().Trim();
						if (commandTextLower == "quit" || commandTextLower == "q")
						{
							break;
						}

						if (commandTextLower == "help" || commandTextLower == "/?" || commandTextLower == "-h" || commandTextLower == "--help")
						{
							foreach (var command in Commands)
							{
								WriteConsoleComment(command.Key);
								Console.WriteLine();
								Console.WriteLine(command.Value.GetHelpText());
								Console.WriteLine();
							}

							continue;
						}

						var chainedCommands = GetChainedCommands(GetParameters(commandText));
						foreach (var chainedCommand in chainedCommands)
						{
							// A failing command ends the rest of this line's chain, but the prompt
							// keeps running.
							if (ExecuteCommand(chainedCommand.Item1, chainedCommand.Item2.ToArray()) != CommandLineErrorCodes.ErrorSuccess)
							{
								break;
							}
						}
					}
				}
			}
			else
			{
				var errorCode = CommandLineErrorCodes.ErrorSuccess;
				// Only the first argument is lower-cased, so it dispatches in any case. Later
				// command names must already be lower-case to execute.
				args[0] = args[0].ToLowerInvariant();
				var chainedCommands = GetChainedCommands(args.ToList());
				foreach (var chainedCommand in chainedCommands)
				{
					errorCode = ExecuteCommand(chainedCommand.Item1, chainedCommand.Item2.ToArray());
					if (errorCode != CommandLineErrorCodes.ErrorSuccess)
					{
						break;
					}
				}

				ProgressReportServiceProxy?.Close();

				// The exit code is the last executed command's result, so the first failure
				// becomes the process exit code.
				return (int)errorCode;
			}


			// Reached only after "quit" or end of input in interactive mode; any loaded project is closed before
			// exiting.
			if (BrasanoMigrate != null)
			{
				new CloseProject().Execute();
			}

			ProgressReportServiceProxy?.Close();

			return 0;
		}
		/// <summary>
		/// Writes without a newline in dark magenta and then restores the previous colour, so input
		/// follows the prompt on the same line.
		/// </summary>
		private static void WriteConsoleCommand(string command)
		{
			var originalConsoleColor = Console.ForegroundColor;
			Console.ForegroundColor = ConsoleColor.DarkMagenta;
			Console.Write(command);
			Console.ForegroundColor = originalConsoleColor;
		}

		/// <summary>
		/// Same pattern in yellow, used for command names and the welcome hint.
		/// </summary>
		private static void WriteConsoleComment(string comment)
		{
			var originalConsoleColor = Console.ForegroundColor;
			Console.ForegroundColor = ConsoleColor.Yellow;
			Console.Write(comment);
			Console.ForegroundColor = originalConsoleColor;
		}
	}
}
