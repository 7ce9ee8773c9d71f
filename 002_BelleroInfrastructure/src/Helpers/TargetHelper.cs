/*
 * Reads the UnsupportedTargets app setting once, in the static constructor, into a map from
 * runtime series to excluded models, which CanSupportModel consults.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Bellero.Infrastructure.Helpers
{
    public class KanpaiTargetDefines
    {
        public const string ValidateRuntimeSeries = @"TargetInfo.RuntimeSeries";
        public const string KanpaiSeriesName = "HMIGTO-Series";
        public const string GP4000SeriesName = "GP4000";
    }
    public class TargetHelper
    {
        private static Dictionary<string, IEnumerable<string>> unsupportedModels;

        public static bool CanSupportModel(string runtimeSeries, string runtimeModel)
        {
            bool returnValue = true;
            // A series missing from the setting is supported.
            if (unsupportedModels != null && unsupportedModels.TryGetValue(runtimeSeries, out var unsupportedModel))
            {
                // A series listed without models supports none; otherwise a model is supported
                // unless it appears, compared case-sensitively. With GP4000:M1,M2, M1 is refused
                // and M3 allowed.
                returnValue = unsupportedModel != null && !unsupportedModel.Contains(runtimeModel);
            }
            return returnValue;
        }
        static TargetHelper()
        {
            UpdateUnsupportedModels();
        }

        private static void UpdateUnsupportedModels()
        {
            var unsupportedRuntimes = ConfigurationManager.AppSettings["UnsupportedTargets"]?.Split(';');
            unsupportedModels = new Dictionary<string, IEnumerable<string>>();
            if (unsupportedRuntimes != null)
            {
                for (int i = 0; i < unsupportedRuntimes.Length; i++)
                {
                    // Entries are separated by ';' and split at ':'; text after a second colon is
                    // ignored, and an empty entry, such as one after a trailing ';', adds an empty
                    // series key.
                    var unsupportedRuntime = unsupportedRuntimes[i]?.Split(':');
                    if (unsupportedRuntime != null && unsupportedRuntime.Length >= 2)
                    {
                        // Dictionary.Add throws on a repeated series, which fails the static
                        // constructor.
                        unsupportedModels.Add(unsupportedRuntime[0], unsupportedRuntime[1].Split(','));
                    }
                    else if (unsupportedRuntime != null && unsupportedRuntime.Length == 1)
                    {
                        unsupportedModels.Add(unsupportedRuntime[0], null);
                    }
                }
            }
        }
    }
}
