/*
 * Turns the array and structure types in the legacy VariableTypes section into 75-cell
 * tab-separated rows. VariableServiceMigrate reads the rows through VariableTypeRows and puts them
 * ahead of its variable rows. Migrate starts at the VariableTypes node, and
 * AddVariableTypesAndFolder handles the type nodes at each level before recursing into each named
 * folder. Rows accumulate in a single list that is never cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.XPath;

using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30
{
    internal class VariableTypeServiceMigrate : IMigrateServiceVariableType
    {
        #region Fields

        private readonly List<string> _importRows;

        private readonly IVariableTypeServiceReader _variableTypeServiceReader;

        #endregion

        #region Constructors and Destructors

        public VariableTypeServiceMigrate(IServiceLocator serviceLocator)
        {
            this._importRows = new List<string>();
            this._variableTypeServiceReader = serviceLocator.Resolve<IVariableTypeServiceReader>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the live list rather than a copy; it stays empty until Migrate has run.
        /// </summary>
        public List<string> VariableTypeRows
        {
            get
            {
                return this._importRows;
            }
        }

        #endregion

        #region Public Methods and Operators

        public void Migrate()
        {
            Helper.ReportProgress(18, "Migrating variable types...");
            var node = this._variableTypeServiceReader.ServiceXmlNavigator.SelectSingleNode("/SoImagine/Project/Services/VariableTypes");
            if (node == null)
            {
                return;
            }

            this.AddVariableTypesAndFolder(string.Empty, node);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Emits one VariableType row with the name, Type, the element type's last dotted segment
        /// (e.g. "Lib.Int" gives "Int") and the dimensions text.
        /// </summary>
        private void AddArrayType(string path, XPathNavigator arrayType)
        {
            var name = arrayType.GetStringValueFromProperty("Name");
            var type = arrayType.GetStringValueFromProperty("Type");
            var typeName = arrayType.GetStringValueFromProperty("ElementType").Split(VariableTypeDefines.NAME_SEPARATOR_STRING.ToCharArray()).LastOrDefault();
            var dimensison = arrayType.GetStringValueFromProperty("Dimensions");
            this.AddRow("VariableType", name, type, typeName, dimensison);
        }

        /// <summary>
        /// Uses the same 75-cell layout as the variable rows but fills only the first five columns.
        /// </summary>
        private void AddRow(string rowType, string name, string type = "", string typeName = "", string dimensions = "")
        {
            var data = Enumerable.Repeat(VariableTypeDefines.COLUMN_SEPARATOR_STRING, 75).ToArray();
            data[0] = rowType;
            data[1] = VariableTypeDefines.COLUMN_SEPARATOR_STRING + name;
            data[2] = VariableTypeDefines.COLUMN_SEPARATOR_STRING + type;
            data[3] = VariableTypeDefines.COLUMN_SEPARATOR_STRING + typeName;
            data[4] = VariableTypeDefines.COLUMN_SEPARATOR_STRING + dimensions;

            this._importRows.Add(string.Join(string.Empty, data));
        }

        /// <summary>
        /// Emits a Structure row, then one StructureElement row per element, named after the
        /// structure and the element, e.g. "Point.X".
        /// </summary>
        private void AddStructureType(string path, XPathNavigator structureType)
        {
            var name = structureType.GetStringValueFromProperty("Name");
            this.AddRow("VariableType", name, VariableTypeDefines.ValueStructure);

            // Element names are qualified only by the structure name; the folder path passed in is
            // replaced here.
            path = name + VariableTypeDefines.NAME_SEPARATOR_STRING;

            foreach (XPathNavigator node in structureType.SelectChildren(VariableTypeDefines.NodeStructureElement, string.Empty))
            {
                var structureTypeElementName = node.GetStringValueFromProperty("Name");

                var typeName = node.GetStringValueFromProperty("ElementType").Split(VariableTypeDefines.NAME_SEPARATOR_STRING.ToCharArray()).LastOrDefault();

                this.AddRow("StructureElement", path + structureTypeElementName, string.Empty, typeName);
            }
        }

        /// <summary>
        /// Folder rows carry the bare folder name. The dotted folderPath built below is passed
        /// down, but the type rows do not include it.
        /// </summary>
        private void AddVariableTypesAndFolder(string path, XPathNavigator node)
        {
            foreach (XPathNavigator variableTypeNode in node.Select("VariableType"))
            {
                var type = variableTypeNode.GetStringValueFromProperty("Type");

                if (string.Compare(type, VariableTypeDefines.ValueStructure, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.AddStructureType(path, variableTypeNode);
                }
                else if (string.Compare(type, VariableTypeDefines.ValueArray, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.AddArrayType(path, variableTypeNode);
                }
            }

            foreach (XPathNavigator folderNode in node.Select(VariableTypeDefines.NodeFolder))
            {
                var name = folderNode.GetStringValueFromProperty("Name");

                // A folder without a name is skipped together with everything inside it.
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                this.AddRow("Folder", name, string.Empty, string.Empty);

                var folderPath = name;
                if (!string.IsNullOrEmpty(path))
                {
                    folderPath = path + VariableTypeDefines.NAME_SEPARATOR_STRING + name;
                }

                this.AddVariableTypesAndFolder(folderPath, folderNode);
            }
        }

        #endregion
    }
}
