using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Bellero.Modules.Simulation.Helpers
{
    /// <summary>
    /// Helper class to update config file contents
    /// </summary>
    public static class TargetConfigHelper
    {
        /// <summary>
        /// Gets the generated contents
        /// </summary>
        /// <param name="outputPath">Target path to update</param>
        /// <param name="fileName">Config settings file</param>
        /// <param name="theme">Theme name</param>
        /// <param name="colorSetId">Color set id</param>
        /// <returns>String builder object</returns>
        public static StringBuilder GetGeneratedTargetConfig ( string outputPath, string fileName, string theme, int colorSetId )
        {
            var belleroConfigData = new StringBuilder ( );
            // When the file exists it is merged; otherwise fresh text is built. Either way nothing
            // is written to disk here, and the caller has to save the result.
            var belleroConfigFile = Path.Combine ( outputPath, fileName );
            if ( File.Exists ( belleroConfigFile ) )
            {
                belleroConfigData = UpdateContents ( belleroConfigFile, theme, colorSetId );
            }
            else
            {
                belleroConfigData = CreateContents ( theme, colorSetId );
            }
            return belleroConfigData;
        }

        /// <summary>
        /// Method to create the content for the config settings file
        /// </summary>
        /// <param name="theme">Theme name</param>
        /// <param name="colorSetId">Color set id</param>
        /// <returns>String builder object</returns>
        private static StringBuilder CreateContents ( string theme, int colorSetId )
        {
            return new StringBuilder ( )
                .AppendLine ( "return {" )
                .AppendLine ( "\tPreferences = {" )
                .AppendLine ( string.Format ( CultureInfo.InvariantCulture, "\t\tThemeName = '{0}',", theme ) )
                .AppendLine ( string.Format ( CultureInfo.InvariantCulture, "\t\tColorSetID = {0},", colorSetId ) )
                .AppendLine ( "\t}," )
                .AppendLine ( "}" );
        }

        /// <summary>
        /// Method to update config settings file contents
        /// </summary>
        /// <param name="path">Target path</param>
        /// <param name="theme">Theme name</param>
        /// <param name="colorSetId">Color set id</param>
        /// <returns>String builder object</returns>
        private static StringBuilder UpdateContents ( string path, string theme, int colorSetId )
        {
            var builder = new StringBuilder ( );
            var preference = false;
            var index = 0;
            // The matches below are plain substring checks. They only work when the file uses the
            // exact tab indentation that CreateContents writes.
            string [] contents = File.ReadAllLines ( path );
            var cleanedContents = new System.Collections.Generic.List<string> ( );
            for ( int i = 0; i < contents.Length; i++ )
            {
                if ( contents [ i ].Contains ( "\tPreferences = {" ) )
                {
                    preference = true;
                    index = i;
                }
                // Every existing ThemeName or ColorSetID line is dropped, wherever it sits in the
                // file, so the new values are never duplicated.
                if ( !contents [ i ].Contains ( "\t\tThemeName = " ) && !contents [ i ].Contains ( "\t\tColorSetID = " ) )
                {
                    cleanedContents.Add ( contents [ i ] );
                }
            }
            if ( !preference )
            {
                // Inserting at index 1 assumes the first line opens the table ("return {"). An empty
                // file gets fresh contents instead.
                if ( cleanedContents.Count == 0 )
                {
                    return CreateContents ( theme, colorSetId );
                }
                cleanedContents.Insert ( 1, "\tPreferences = {" );
                cleanedContents.Insert ( 2, string.Format ( CultureInfo.InvariantCulture, "\t\tThemeName = '{0}',", theme ) );
                cleanedContents.Insert ( 3, string.Format ( CultureInfo.InvariantCulture, "\t\tColorSetID = {0},", colorSetId ) );
                cleanedContents.Insert ( 4, "\t}," );
            }
            else
            {
                // Lines with ThemeName or ColorSetID are only removed after the Preferences line,
                // so the index recorded earlier still points at that line. For example,
                // Preferences at line 1 puts the two values at lines 2 and 3.
                cleanedContents.Insert ( index + 1, string.Format ( CultureInfo.InvariantCulture, "\t\tThemeName = '{0}',", theme ) );
                cleanedContents.Insert ( index + 2, string.Format ( CultureInfo.InvariantCulture, "\t\tColorSetID = {0},", colorSetId ) );
            }
            foreach ( string line in cleanedContents )
            {
                builder.AppendLine ( line );
            }
            return builder;
        }
    }
}
