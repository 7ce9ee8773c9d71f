using System;
using System.Windows;
using Bellero.Shared;
using Bellero.Shared.Helpers;

namespace Bellero.Main
{
    /// <summary>
    /// Reads the startup arguments once; both properties are fixed after construction.
    /// </summary>
    class ArgumentParser
    {
        [CoverageExclude]
        public ArgumentParser(StartupEventArgs args) : this(args?.Args)
        {
        }

        public ArgumentParser(string[] args)
        {
            if (args == null)
            {
                return;
            }

            foreach (string argument in args)
            {
                // Any argument other than "NoSplash" is taken as the project path, so when several
                // are given the last one wins.
                if (argument.Equals("NoSplash", StringComparison.OrdinalIgnoreCase))
                {
                    this.ShowSplash = false;
                }
                else
                {
                    this.ProjectPath = argument;
                }
            }
        }

        /// <summary>
        ///     Gets the Project path
        /// </summary>
        public string ProjectPath { get; }

        /// <summary>
        ///     Gets a value indicating whether to display the Splash screen or not.
        /// </summary>
        public bool ShowSplash { get; } = true;
    }
}
