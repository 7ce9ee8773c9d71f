/*
 * Normalizes dotted IP text part by part, then parses it into an IPAddress.
 */
using System;
using System.Linq;
using System.Net;

namespace Bellero.Modules.Download.Helpers
{
    public static class Utilities
    {
        public static IPAddress PrepareAndGetValidIP(string ipAddress)
        {
            if (!string.IsNullOrEmpty(ipAddress))
            {
                // A non-empty string with no dot becomes empty in PrepareIP, and IPAddress.Parse
                // then throws FormatException; null or empty input returns null instead.
                return IPAddress.Parse(PrepareIP(ipAddress));
            }
            return null;
        }

        public static string PrepareIP(string ipAddress)
        {
            string preparedIP = string.Empty;

            if (!string.IsNullOrEmpty(ipAddress) && ipAddress.Contains("."))
            {
                var objFirst = ipAddress.Split('.').ToList();

                if (objFirst != null && objFirst.Count > 0)
                {
                    foreach (var value in objFirst)
                    {
                        int number;
                        if (int.TryParse(value.Trim(), out number))
                        {
                            preparedIP = preparedIP + number + ".";
                        }
                        else
                        {
                            preparedIP = preparedIP + value.Trim() + ".";
                        }
                    }
                    // Removes the dot appended after the last part and any other trailing dots,
                    // e.g. "10.0.0." builds "10.0.0.." and ends as "10.0.0".
                    preparedIP = preparedIP.TrimEnd('.');
                }
            }
            return preparedIP;
        }
    }
}
