/*
 * Loads binding definitions from disk and answers binding-source lookups for three kinds of
 * target: variables, alarms and recipes. One target service is shared by the variable, alarm and
 * recipe loaders. Load reads each "*.binding.dat" file in a directory and hands its parsed JSON to
 * the loader that matches the file's derived name. GetBindingSource sends a lookup to a loader
 * according to a target-type string. ClearElements empties all three loaders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.Binding.Recipe;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Binding.Variable
{
    public sealed class GlobalLoadBindingData : IDisposable, IGlobalLoadBindingData
    {
        public GlobalLoadBindingData(ITargetService targetService)
        {
            VariableLoadBindingData = new VariableLoadBindingData(targetService);
            AlarmLoadBindingData = new AlarmLoadBindingData(targetService);
            RecipeLoadBindingData = new RecipeLoadBindingData(targetService);
        }

        public IAlarmLoadBindingData AlarmLoadBindingData { get; }
        public IRecipeLoadBindingData RecipeLoadBindingData { get; }

        public IVariableLoadBindingData VariableLoadBindingData { get; }

        public void ClearElements()
        {
            VariableLoadBindingData.ClearElements();
            AlarmLoadBindingData.ClearElements();
            RecipeLoadBindingData.ClearElements();
        }

        /// <summary>
        /// Only finalization is suppressed here; nothing is done with the three loaders.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Any bindingTargetType not listed below leaves propertyList null, so callers get null.
        /// "Alarm", "AlarmGroup" and "OperationLog" share the alarm loader, which also receives the
        /// type string.
        /// </summary>
        public IDictionary<string, Dictionary<string, IBindingSource>> GetBindingSource(string targetId,
            string bindingTargetType)
        {
            IDictionary<string, Dictionary<string, IBindingSource>> propertyList = null;

            switch (bindingTargetType)
            {
                case "Variable":
                    propertyList = VariableLoadBindingData.GetBindingSource(targetId);
                    break;
                case "Recipe":
                    // Recipe ids must be integer text, parsed invariantly: "12" becomes 12, while
                    // non-numeric text makes Convert.ToInt32 throw FormatException.
                    propertyList =
                        RecipeLoadBindingData.GetBindingSource(Convert.ToInt32(targetId, CultureInfo.InvariantCulture),
                            bindingTargetType);
                    break;
                case "Alarm":
                case "AlarmGroup":
                case "OperationLog":
                    propertyList = AlarmLoadBindingData.GetBindingSource(targetId, bindingTargetType);
                    break;
            }

            return propertyList;
        }

        /// <summary>
        /// A missing directory is a silent no-op. Files load in the order Directory.GetFiles
        /// returns them, and that order is not guaranteed to be sorted.
        /// </summary>
        public void Load(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            var fileList = Directory.GetFiles(path, "*.binding.dat");
            foreach (var file in fileList)
            {
                LoadFromPath(file);
            }
        }


        private void LoadFromPath(string file)
        {
            string json;
            using (var reader = File.OpenText(file))
            {
                json = reader.ReadToEnd();
            }

            // Variable and Alarm files are expected to have a JSON array at the root. If the root
            // is not a list, the as-cast yields null and that null is passed on.
            var bindingData = JsonHelper.Deserialize(json) as List<object>;

            // Only the derived names "Variable", "Recipe" and "Alarm" are dispatched. Any other
            // matching file is read and parsed but then ignored.
            var fileName = file.GetFileNameWithoutMultipleExtension();
            switch (fileName)
            {
                case "Variable":
                    VariableLoadBindingData.LoadProperties(bindingData);
                    break;
                case "Recipe":
                    // Recipe files carry an object root, so the JSON text is parsed again and cast
                    // to a dictionary. The list cast above is not used for this case.
                    Dictionary<string, object> bindingDataDictionary = (JsonHelper.Deserialize(json) as Dictionary<string, object>);
                    RecipeLoadBindingData.LoadProperties(bindingDataDictionary);
                    break;
                case "Alarm":
                    AlarmLoadBindingData.LoadProperties(bindingData);
                    break;
            }
        }
    }
}
