/*
 * Holds the naming data for one imported variable: its ingredient, its own name and type, and
 * optional details about its parent.
 */
using System;

namespace Bellero.DomainLayer.Services.Recipe
{
    class ImportVariableInformation
    {
        public string IngredientName;
        public string Name;
        public string ParentFolderName;
        public string ParentName;
        public string ParentType;
        public string Type;

        public ImportVariableInformation(string ingredientName, string name, string type)
        {
            this.IngredientName = ingredientName;
            this.Name = name;
            this.Type = type;
            // ParentName starts as an empty string, while ParentFolderName and ParentType stay
            // null until assigned.
            ParentName = "";
        }
    }
}
