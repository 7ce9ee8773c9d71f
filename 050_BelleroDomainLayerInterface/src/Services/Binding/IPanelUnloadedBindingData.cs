using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Binding;

namespace Bellero.DomainLayer.Interface.Services.Binding
{
    /// <summary>
    /// The OBT Panel. 
    /// Holds the Binding info which is not loaded in the global OBT Screen.
    /// </summary>
    public interface IPanelUnloadedBindingData
    {
        /// <summary>
        /// Ids of binding sources bound to alarm records, keyed by alarm record.
        /// </summary>
        Dictionary<AlarmRecordBindingSourceKeyValuePair, List<Guid>> AlarmSourceCollection { get; }

        /// <summary>
        /// Binding sources keyed by source, each a map from guid to source.
        /// </summary>
        Dictionary<BindingSourceKeyValuePair, Dictionary<Guid, IBindingSource>> BindingSourceMapper { get; set; }

        /// <summary>
        /// Ids of binding sources bound to recipe ingredients, keyed by ingredient.
        /// </summary>
        Dictionary<RecipeBindingSourceKeyValuePair, List<Guid>> RecipeIngredientSourceCollection { get; }

        /// <summary>
        /// To Change the Binding source depending upon the modifications in Alarm, Recipe and Language
        /// </summary>
        void ChangeBindingSource();

        /// <summary>
        /// Clears all held unloaded binding data.
        /// </summary>
        void ClearElements();

        /// <summary>
        /// Get the Binding Information related to the specified Panel id.
        /// </summary>
        /// <param name="panelId">The panel id or Alarm group id / Recipe Family id</param>
        /// <param name="type">Binding source type either Alarm or Recipe</param>
        /// <returns>Dictionary which contains the list of Target and its Binding Source Properties and Information</returns>
        IDictionary<string, object> GetBindingSource(int panelId, string type, string targetName, string targetProperty);

        /// <summary>
        /// Panels that bind to the given alarm, as pairs of a string key and a panel id.
        /// </summary>
        List<KeyValuePair<string, int>> GetPanelIdFromAlarm(int alarmGroupId, string alarmGroupName, int alarmRecordId,
            string alarmName);

        /// <summary>
        /// Panels that bind to the given converter.
        /// </summary>
        List<KeyValuePair<string, int>> GetPanelIdFromConverter(int converterId, string converterName);

        /// <summary>
        /// Panels that bind to the given data logging group.
        /// </summary>
        List<KeyValuePair<string, int>> GetPanelIdFromDataLogging(int groupId, string name);

        /// <summary>
        /// Panels that bind to the given language text.
        /// </summary>
        List<KeyValuePair<string, int>> GetPanelIdFromLanguageText(int textId, string name);

        /// <summary>
        /// Panels that bind to the given recipe ingredient, identified by family, group and
        /// ingredient names and ids.
        /// </summary>
        List<KeyValuePair<string, int>> GetPanelIdFromRecipe(string familyName, string groupName, string ingredientName,
            int familyId, int groupId, int ingredientId);

        /// <summary>
        /// Panels that bind to the given target key and name.
        /// </summary>
        List<KeyValuePair<string, int>> GetPanelIdFromTarget(int key, string name);

        /// <summary>
        /// Panels that bind to the given variable.
        /// </summary>
        List<KeyValuePair<string, int>> GetPanelIdFromVariable(int variableID, string name);

        /// <summary>
        /// Loads unloaded binding data saved at the path.
        /// </summary>
        void Load(string path);

        /// <summary>
        /// Records a panel's binding info when the panel is unloaded so it can be saved and queried
        /// without the panel.
        /// </summary>
        void PopulateUnloadedBindingData(int panelId, string type, IDictionary<string, object> panelBindingInfo);

        /// <summary>
        /// Collects the held binding info into a list ready for saving.
        /// </summary>
        IList<object> PrepareBindingInfoForSave();

        /// <summary>
        /// Refreshes binding source info of the panel after it is loaded.
        /// </summary>
        void UpdateDataAfterload(string type, int panelId);

        /// <summary>
        /// Updates variable names in the held sources, keyed by variable id.
        /// </summary>
        void UpdateVariableSourceInfo(Dictionary<int, string> variableInfo);
    }
}
