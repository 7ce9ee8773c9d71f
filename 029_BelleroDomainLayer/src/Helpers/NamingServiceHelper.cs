using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// Contains the helper methods around naming event
    /// </summary>
    public static class NamingServiceHelper
    {
        /// <summary>
        /// Gets the name of the next.
        /// </summary>
        /// <param name="namingService">The naming service.</param>
        /// <param name="templateName">Name of the template.</param>
        /// <param name="maxCount">The maximum count.</param>
        /// <param name="modelType">Type of the model.</param>
        /// <param name="parentKey">The parent key.</param>
        /// <param name="additionalInfo">The additional information.</param>
        /// <param name="existingCollection">The existing collection.</param>
        /// <returns>Name of the event</returns>
        private static string GetNextName(
            INamingService namingService,
                  string templateName,
                  int maxCount,
                  CopyModelType modelType,
                int? parentKey = null,
                object additionalInfo = null,
                   ICollection<string> existingCollection = null)
        {
            // In the first try, we use the given template name
            // If it exists in the configurationModel, we try the N,
            // but N is deleted from the template name.
            if (existingCollection == null)
            {
                // The template name itself is used if it is free, so the first copy keeps its name
                // without a number.
                if (!namingService.DoesSuggestedNameExist(templateName, modelType, parentKey, additionalInfo))
                {
                    return templateName;
                }
            }
            else if (!existingCollection.Contains(templateName) && !namingService.DoesSuggestedNameExist(templateName, modelType, parentKey, additionalInfo))
            {
                return templateName;
            }

            // Name + number: strip the trailing number and count up from it.
            var removeNumberRegex = Regex.Match(templateName, @"[0-9]+$");
            var name = string.Empty;
            int initialNumber = 1;

            if (removeNumberRegex.Success)
            {
                // TryParse fails on digit runs beyond the int range. In that case initialNumber is
                // 0, it becomes 1, and the whole run of digits is stripped instead.
                var isPrefixNumber = int.TryParse(removeNumberRegex.Value, out initialNumber);

                if (initialNumber == 0)
                {
                    initialNumber = 1;
                }

                if (isPrefixNumber)
                {
                    // TrimEnd removes any trailing characters that belong to the number's digit
                    // set, not just the exact suffix. For example, "Pump12" strips to "Pump" and
                    // counting goes on from 12; "Pump21" with initial number 21 also strips to
                    // "Pump".
                    name = templateName.TrimEnd(initialNumber.ToString(System.Globalization.CultureInfo.InvariantCulture).ToCharArray());
                }
                else
                {
                    name = TrimEndOfTrailingNumbers(templateName);
                }
            }
            else
            {
                name = templateName;
            }

            string nextName = string.Empty;

            for (int i = 0; i < maxCount; i++)
            {
                nextName = name + initialNumber++;

                // Wraps back to 1 when int.MaxValue + 1 overflows to a negative number, so no
                // negative suffix is produced after the wrap.
                if (initialNumber < 0)
                {
                    initialNumber = 1;
                }

                // At this point some number are used.
                if (existingCollection == null)
                {
                    if (!namingService.DoesSuggestedNameExist(nextName, modelType, parentKey, additionalInfo))
                    {
                        break;
                    }
                }
                else if (!existingCollection.Contains(nextName) && !namingService.DoesSuggestedNameExist(nextName, modelType, parentKey, additionalInfo))
                {
                    break;
                }

                // After maxCount tries without finding a free name, an empty string is returned. A
                // maxCount of 0 or less also returns an empty string.
                if (i == maxCount - 1)
                {
                    nextName = string.Empty;
                    break;
                }
            }

            return nextName;
        }

        /// <summary>
        /// Gets the next available duplicate name.
        /// </summary>
        /// <param name="namingService">The naming service.</param>
        /// <param name="templateName">Name of the template.</param>
        /// <param name="maxCount">The maximum count.</param>
        /// <param name="modelType">Type of the model.</param>
        /// <param name="existingCollection">The existing collection.</param>
        /// <param name="parentId">Id of the parent.</param>
        /// <param name="additionalInfo">The additional information.</param>
        /// <returns>Get the name of the next available duplicate</returns>
        public static string GetNextAvailableDuplicateName(INamingService namingService,
                                                       string templateName,
                                                       int maxCount,
                                                       CopyModelType modelType,
                                                       ICollection<string> existingCollection,
                                                       int? parentId = null,
                                                       object additionalInfo = null) => GetNextName(namingService, templateName, maxCount, modelType, parentId, additionalInfo, existingCollection);

        /// <summary>
        /// Gets the next available name.
        /// </summary>
        /// <param name="namingService">The naming service.</param>
        /// <param name="templateName">Name of the template.</param>
        /// <param name="maxCount">The maximum count.</param>
        /// <param name="modelType">Type of the model.</param>
        /// <param name="parentId">Id of the parent.</param>
        /// <param name="additionalInfo">The additional information.</param>
        /// <returns>Get the name of the next available</returns>
        public static string GetNextAvailableName(this INamingService namingService,
                                                      string templateName,
                                                      int maxCount,
                                                      CopyModelType modelType,
                                                      int? parentId = null,
                                                      object additionalInfo = null)
        {
            return GetNextName(namingService, templateName, maxCount, modelType, parentId, additionalInfo);
        }

        /// <summary>
        /// Trims the endof trailing numbers.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Parsed Number</returns>
        private static string TrimEndOfTrailingNumbers(string name)
        {
            var suggestedName = name;

            char[] suggestedNameArray = name.ToCharArray();
            int arrayLength = suggestedNameArray.Length;
            // Every trailing digit is removed. A name made only of digits ends up empty and is
            // then restored to the original.
            while (int.TryParse(suggestedNameArray[arrayLength - 1].ToString(), out _))
            {
                name = name.Remove(arrayLength - 1);
                suggestedNameArray = name.ToCharArray();
                arrayLength = suggestedNameArray.Length;

                if (arrayLength < 1)
                {
                    break;
                }
            }

            if (string.IsNullOrEmpty(name))
            {
                name = suggestedName;
            }

            return name;
        }
    }
}
