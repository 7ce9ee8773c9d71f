/*
 * Tracks copy and paste state (a copy count, the last copy information and pasted object data) and
 * makes sure a property object has a "Location" collection holding integer "Row" and "Column"
 * properties.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.GalbeNor.Interfaces.Models;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class CopyPastePositionInfo : ICopyPastePositionInfo
    {
        public int CopyCount { get; set; }
        public ICopyInformation LastUsedCopyInformation { get; set; }
        public IDictionary<string, object> PastedObjectData { get; set; }

        /// <summary>
        /// Erstellt eine Row und Column Property.
        /// </summary>
        /// <param name="obj">property object.</param>
        /// <remarks>UserStory 640567</remarks>
        public void CreateColumnRowProperty(IPropertyObject obj)
        {
            // The "as" cast gives null when the entry is not a PropertyCollectionCore, and a new
            // collection is then built.
            var column = obj.Properties["Location"] as PropertyCollectionCore;

            if (column is null)
            {
                // A Location property is added first, and its slot is then assigned the new
                // collection.
                IProperty targetAction = new Property("Location");
                obj.Properties.Add(targetAction);
                column = new PropertyCollectionCore(false);
                // The collection's callback hands back the owning object.
                column.GetPropertyObject = () => { return obj; };
                obj.Properties["Location"] = column;
            }

            // Only the first Property named Location is marked non-default, because the loop stops
            // at that match.
            foreach (var property in obj.Properties)
            {
                var p = property as Property;
                if (p != null && p.Name == "Location")
                {
                    p.IsDefault = false;
                    break;
                }
            }

            // Existing children are checked first, so calling this again adds no duplicate Row or
            // Column.
            bool hasRow = false, hasColumn = false;
            foreach (var property in column.Children)
            {
                if (property.Name == "Row")
                    hasRow = true;
                if (property.Name == "Column")
                    hasColumn = true;
            }

            if (!hasRow)
            {
                // A missing entry gets a fresh IntValue.
                var property = new Property("Row") { Type = "Int" };
                property.Value = new IntValue();
                column.Add(property);
            }

            if (!hasColumn)
            {
                var property = new Property("Column") { Type = "Int" };
                property.Value = new IntValue();
                column.Add(property);
            }
        }
    }
}
