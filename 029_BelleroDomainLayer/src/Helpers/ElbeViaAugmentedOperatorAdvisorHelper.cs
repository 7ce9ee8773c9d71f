using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// Contains the helper methods around Elbeviaaugmented
    /// </summary>
    internal static class ElbeViaAugmentedOperatorAdvisorHelper
    {
        /// <summary>
        /// The binding values keyed by their former names.
        /// </summary>
        private static readonly Dictionary<string, string> BindingElbeviaaugmentValue;

        /// <summary>Initializes static members of the <see cref="ElbeViaAugmentedOperatorAdvisorHelper"/> class.</summary>
        static ElbeViaAugmentedOperatorAdvisorHelper()
        {
            // Keys are former binding names and values are their current names; each key may
            // appear only once, because Add throws on a duplicate while the static constructor
            // runs.
            BindingElbeviaaugmentValue = new Dictionary<string, string>();
            BindingElbeviaaugmentValue.Add("Vijeo360Service", "ElbeViaAugmentedOperatorAdvisor");
            BindingElbeviaaugmentValue.Add("Vijeo360ServiceEquipment", "ElbeViaAugmentedOperatorAdvisorEquipment");
            BindingElbeviaaugmentValue.Add("HitachiKokusaiHikeAPIDriver", "KEAPIDriver");
            BindingElbeviaaugmentValue.Add("HiKEAPIEquipment", "KEAPIEquipment");
        }

        /// <summary>
        /// Retrives the elbeviaaugment value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Value of the Elbeviaaugment</returns>
        public static object RetriveElbeviaaugmentValue(string key)
        {
            // TryGetValue throws on a null key; an unknown key gives null, not the key itself.
            if (BindingElbeviaaugmentValue.TryGetValue(key, out string value))
            {
                return value;
            }

            return null;
        }
    }
}
