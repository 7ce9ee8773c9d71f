namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.DataLogging;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.DataLogging;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Represents a variable token for the data logging object.
    /// </summary>
    public sealed class DataLoggingVariableToken : VariableToken<LoggingGroupChangedArgs, LoggingGroupsRemovedEvent>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DataLoggingVariableToken"/> class.
        /// </summary>
        /// <param name="service">The service corresponds to the selected target.</param>
        /// <param name="parentNode">The token node.</param>
        /// <param name="data">The token dictionary.</param>
        /// <param name="rootObject">The root object.</param>
        public DataLoggingVariableToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject)
            : base(service, parentNode, data, rootObject)
        {
            IsBindingSupport = true;
            Type = TokenTypes.DataLoggingVariable;
            SetTarget();
            // A bare FileName or FolderName is stored under ExportData, so "FileName" becomes
            // "ExportData.FileName".
            if (Property.Equals("FileName") || Property.Equals("FolderName"))
            {
                Property = $"ExportData.{Property}";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLoggingVariableToken"/> class.
        /// </summary>
        /// <param name="service">The service corresponds to the selected target.</param>
        /// <param name="parentNode">The token node.</param>
        /// <param name="node">The ScriptNode object.</param>
        public DataLoggingVariableToken(ITargetService service, TokenNode parentNode, ScriptNode node)
            : base(service, parentNode, node)
        {
            IsBindingSupport = true;
            Type = TokenTypes.DataLoggingVariable;
            // This runs before the target and property are split out of the script text, and those
            // then overwrite both values.
            Property = Property.RemoveHeadToFindFirstChar('.');
            var pair = GetTargetAndProperty(ScriptNode?.ToString());
            Target = pair.Item1;
            Property = pair.Item2;
            SetTarget();
            if (Property.Equals("FileName") || Property.Equals("FolderName"))
            {
                Property = $"ExportData.{Property}";
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the objects in the token.
        /// </summary>
        public override IEnumerable<IPropertyObject> Objects => loggingService?.GetLoggingGroups()?.Select(x => (IPropertyObject)x) ?? new List<IPropertyObject>();

        /// <summary>
        /// Gets the namespace in the token.
        /// </summary>
        protected override string Namespace => "@DataLogging";

        /// <summary>
        /// Gets the type name.
        /// </summary>
        protected override string TypeString => "DataLogging";

        /// <summary>
        /// Gets the service of logging.
        /// </summary>
        private ILoggingService loggingService => Service?.DataLoggingService;
        #endregion

        #region Public Methods

        /// <summary>
        /// Create the default DataLoggingVariableToken.
        /// </summary>
        /// <param name="service">The service corresponds to the selected target.</param>
        /// <param name="parentNode">The parent node of the token.</param>
        /// <param name="rootObject"> The root object.</param>
        /// <returns>The new DataLoggingVariableToken object.</returns>
        public static DataLoggingVariableToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            var defaultData = TOAHelper.CreateDefaultDictionary();
            return new DataLoggingVariableToken(service, parentNode, defaultData, rootObject);
        }

        /// <summary>
        /// Converts the object to the Expression script format.
        /// </summary>
        /// <returns>Returns the object with Expression script format.</returns>
        public override string ToScript()
        {
            // The result looks like "@DataLogging.G.G.FileName" for target G and property
            // "ExportData.FileName". The target is written twice.
            return $"{Namespace}.{GetLoggingTargetName()}";
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Clone the object.
        /// </summary>
        /// <returns>The new cloned object of the DataLoggingVariableToken.</returns>
        protected override IToken CloneInternal()
        {
            // The source token stops listening to group events before the copy is built from its
            // data.
            UnsubscribeEvents();
            return new DataLoggingVariableToken(Service, ParentNode, GetCloneDictionary(false), PropertyObject);
        }

        /// <summary>
        /// Gets the data dictionary of the DataLoggingVariableToken
        /// </summary>
        /// <param name="dictionary">The dictionary container which will contain the data of the token.</param>
        /// <param name="needValidationID">Whether need valid ID for the dictionary.</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            if (dictionary.ContainsKey("Property"))
            {
                // The saved property is prefixed with the target, for example
                // "G.ExportData.FileName".
                dictionary["Property"] = Target + "." + Property;
            }
        }

        /// <summary>
        /// Updates the source object when an existing logging group is removed.
        /// </summary>
        /// <param name="args">The arguments for the remove event.</param>
        protected override void UpdateSourceOnRemove(object args)
        {
            if (!(args is LoggingGroupsRemovedEvent removedEvent))
            {
                return;
            }

            // The screen is marked modified whenever the actual name is among the removed groups,
            // even when the selected object was not removed.
            if (removedEvent.EventArgs?.Item1?.Any(x => x == ActualName) == true)
            {
                UpdateModifiedScreen();
            }

            if (!(removedEvent.EventArgs?.Item1?.Any(x => x == SelectedObjectName) ?? false))
            {
                return;
            }

            UpdateSourceOnRemoveInternal(removedEvent.EventArgs.Item1.First(x => x == SelectedObjectName));
        }

        /// <summary>
        /// Updates the source object when the logging group is renamed.
        /// </summary>
        /// <param name="args">The arguments for the rename event.</param>
        protected override void UpdateSourceOnRename(object args)
        {
            if (!(args is LoggingGroupChangedArgs renameArgs) || renameArgs.EventArgs == null)
            {
                return;
            }

            // The name is captured before the rename handlers run, because they may change
            // ActualName.
            var name = ActualName;

            foreach (var item in renameArgs.EventArgs)
            {
                UpdateSourceOnRenameInternal(item.Item1, item.Item2);
            }

            // A match on either the old or the new name marks the screen modified.
            if (renameArgs?.EventArgs?.Select(e => e.Item1)?.Contains(name) == true
                || renameArgs?.EventArgs?.Select(e => e.Item2)?.Contains(name) == true)
            {
                UpdateModifiedScreen();
            }
        }

        /// <summary>
        /// Gets the binding source dictionary.
        /// </summary>
        /// <returns>The binding source dictionary.</returns>
        protected override IDictionary<string, object> GetBindingSourceDictionary()
        {
            var loggingGroup = GetSelectedObject() as ILoggingGroup;
            return TOAHelper.GetDataLoggingBindingSourceDictionary(ActualName, loggingGroup);
        }

        /// <summary>
        /// Gets the binding type name.
        /// </summary>
        /// <returns>The name.</returns>
        protected override string GetBindingTypeName()
        {
            return "DataLogging";
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Builds the target part of the script from the target and the property.
        /// </summary>
        /// <returns>The target part of the script.</returns>
        private string GetLoggingTargetName()
        {
            var builder = new StringBuilder(Target);
            builder.Append(".");
            builder.Append(Target);
            builder.Append(".");
            var parts = Property?.Split('.');
            // Only the second dotted segment is used, so "ExportData.FileName" gives "FileName". A
            // property with no dot is used as it is.
            builder.Append(parts != null && parts.Length > 1 ? parts[1] : Property);
            return builder.ToString();
        }

        /// <summary>
        /// Sets the target service and names.
        /// </summary>
        private void SetTarget()
        {
            // RemoveHeadToFindFirstChar('.') is applied to Property before the binding lookup. If
            // the binding has no source name, Target keeps its existing value.
            Property = Property.RemoveHeadToFindFirstChar('.');
            var targetName = GetSourceNameFromBinding();
            if (!string.IsNullOrEmpty(targetName))
            {
                Target = targetName;
            }
        }
        #endregion
    }
}
