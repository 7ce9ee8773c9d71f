/*
 * Declares the Prism pub/sub event types that the variables module publishes and subscribes to.
 * Each carries a payload such as a variable item view model, a folder, a type item, a grid
 * property change or a collection key string, and there is one argument class shared by the two
 * feedback-selection events.
 */
using Bellero.DomainLayer.Interface.Models.Variable;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.Variables.ViewModels
{
    public class DeviceAddressPropertiesChanged : PubSubEvent<VariableItemViewModel>
    {
    }

    public class SelectedVariableChanged : PubSubEvent<VariableItemViewModel>
    {
    }

    public sealed class SelectedVariableFolderChanged : PubSubEvent<IVariableFolder>
    {
    }

    public class SelectedVariableTypeChanged : PubSubEvent<UserDefinedDataType.ViewModels.VariableTypeItemViewModel>
    {
    }

    public class StructFeedbackSelected : PubSubEvent<VariableFeedbackSelectedEventArgs>
    {
    }

    public class UdtItemPropertyChanged : PubSubEvent<Infrastructure.Events.DataGridItemPropertyChangeEventArgs> { }

    public class VariableCollectionRefreshEvent : PubSubEvent<string>
    {
    }

    public class VariableFeedbackSelected : PubSubEvent<VariableFeedbackSelectedEventArgs>
    {
    }

    /// <summary>
    /// Pairs a variable ID with a property name; StructFeedbackSelected and
    /// VariableFeedbackSelected both carry it, and both values stay settable after construction.
    /// </summary>
    public class VariableFeedbackSelectedEventArgs
    {
        private string property;
        private int variableID;

        public VariableFeedbackSelectedEventArgs(int variableId, string property)
        {
            this.variableID = variableId;
            this.property = property;
        }

        public int VariableID
        {
            get { return variableID; }
            set { variableID = value; }
        }

        public string Property
        {
            get { return property; }
            set { property = value; }
        }
    }

    public class VariableItemPropertyChanged : PubSubEvent<Infrastructure.Events.DataGridItemPropertyChangeEventArgs> { }
}
