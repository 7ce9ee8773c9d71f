/*
 * Reads drag or clipboard data of a given type, returning null instead of letting any exception
 * from the data object escape.
 */
using System;
using System.Windows;

namespace Bellero.Infrastructure.Helpers
{
    public static class DataObjectExtension
    {
        public static object GetClipboardData(this IDataObject dataObject, Type format)
        {
            try
            {
                return dataObject.GetData(format);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
