using System.Collections.Generic;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.IBuilders;

namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// ActionBuilder classes aggregate other properties to provide [GenericObject].Method(Parameters) representation of actions.
    /// </summary>
    public interface IActionBuilder : IConfigurableProperty,IPropertyObject
    {
        /// <summary>
        /// This function will indicate which properties a given action builder has modified --
        /// this will allow the Target Device Simulator to selectively update which values have been added.
        /// </summary>
        /// <returns></returns>
        IEnumerable<ParameterLinkInformation> ModifiedProperties();

        /// <summary>
        /// Exposed for specific target device simulator use cases.
        /// Set up the Result and the Arguments and their associated property changed handling --
        /// there is no call to refresh.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="arguments"></param>
        void Setup( Operand result, OutParamsCollection arguments );

        /// <summary>
        /// Exposed for specific target device simulator use cases.
        /// Set up the Restricted property for refresh handling.
        /// </summary>
        /// <param name="enable"></param>
        /// <param name="dependentProperty"></param>        
        void SetRestrictedProperty( bool enable, string dependentProperty );

        /// <summary>
        /// This function is used to create a new object of the an action type by use of
        /// the "prototype" interface.
        /// </summary>
        /// <returns></returns>
        IActionBuilder CreateNew();

        /// <summary>
        /// We want Deep Copy.Clone creates a copy that references the collections available and we want new instances.
        /// </summary>
        /// <returns> New copy of the prototype with matching other collection entries</returns>
        IActionBuilder DeepCopy();
    }

    /// <summary>
    /// Wrapper around the control panel action. PerformActionCalled records whether the action ran.
    /// </summary>
    public interface IDynamicControlPanel
    {
        bool PerformActionCalled { get; set; }
        void PerformActionWrapper();
    }
    /// <summary>
    /// Action builder whose source can be read.
    /// </summary>
    public interface IArrowActionBuilder  : IActionBuilder
    {
        /// <summary>
        /// Exposed for animation controls to be able read the source by Runtime Application animation control.
        /// </summary>
        /// <returns></returns>
        object GetSource();
    }

    /// <summary>
    /// Returns the properties changed for each gesture, using the system metadata.
    /// </summary>
    public interface IGesture
    {
        /// <summary>
        /// One Builder per Gesture objct.
        /// </summary>
        /// <param name="systemMetaData"></param>
        /// <returns></returns>
        IEnumerable<ParameterLinkInformation> GestureModifiedProperties(ISystemMetaData systemMetaData);
    }

    /// <summary>
    /// Read, Write and Execute for result operations. Read and Write walk the source and
    /// destination collections together.
    /// </summary>
    public interface IResultOperation 
    {
        /// <summary>
        /// Iterate over the source collection and the destination collection setting equivalent data value on each item.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        void Read(ICollection<IProperty> source, ICollection<IProperty> destination);

        /// <summary>
        /// Iterate over the source and the destination collection setting the data elemen on the first message parameter
        /// to point to the selected variable on the trigger.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        void Write(ICollection<IProperty> source, ICollection<IProperty> destination);

        /// <summary>
        /// Iterate over the transient collection and set the data element on the first message parameters so that
        /// when ready, packaging can be read from them at todata.
        /// </summary>
        void Execute();
    }


    /// <summary>
    /// Names used by a multiplexed source.
    /// </summary>
    public interface IMultiplexedSource
    {
        string ReceiverOperand { get;}
        string MultiplexName { get; }
        string ParameterName { get;} 
    }

    /// <summary>
    /// Interface created for facilitating the Font combo in TextBox and Extracting/Reading the fonts.
    /// This is for both platform defined [and Published Fonts].
    /// </summary>
    public interface IFonts
    {
        string FontName { get; }
    }

    /// <summary>
    /// This is to enable Multiple UDT Structures.
    /// </summary>
    public interface IMultiUDTStructs
    {
        #region Properties

        /// <summary>
        /// Whether the structure is set to auto.
        /// </summary>
        bool IsAuto { get; }

        #endregion
    }

    /// <summary>
    /// Field and object names for percentage output.
    /// </summary>
    public interface IPercentageOutput
    {
        string FieldName {get;}
        string ObjectName {get;}
    }

    /// <summary>
    /// Sets the boolean operand from the given list.
    /// </summary>
    public interface ISwitchAction
    {
        void SetBooleanOperand(IList<IProperty> list);
    }

    /// <summary>
    /// Executable program state. Exists checks a relative path in the given file system.
    /// </summary>
    public interface IExecutableProgram
    {
        bool AutoEnabled { get; }

        bool Exists(string filesystem, string relativePath, bool isCflag);

        bool ReleaseInProcess { get; }
    }

    /// <summary>
    /// Dereferences a caution message.
    /// </summary>
    public interface ICautionMessageDereference
    {
        ICautionMessage CautionMessageDeref();
    }

    /// <summary>
    /// Dereferences an error message.
    /// </summary>
    public interface IErrorMessageDereference
    {
        IErrorMessage ErrorMessageDeref();
    }

    /// <summary>
    /// Dereferences the alarm list messages.
    /// </summary>
    public interface IAlarmListMessageDereference
    {
        IList<IAlarmListMessage> AlarmListMessageDeref();
    }

    /// <summary>
    /// Dereferences the caution summary object.
    /// </summary>
    public interface IChangeChangeCautionSummaryDereference
    {
        IChangeChangeCautionSummaryObject ChangeChangeCautionSummaryDeref();
    }

    /// <summary>
    /// Dereferences a summary message.
    /// </summary>
    public interface ISummaryMessageDereference
    {
        ISummaryMessage SummaryMessageDeref();
    }

    /// <summary>
    /// Dereferences the target language message.
    /// </summary>
    public interface ILanguageSwitchDereference
    {
        ITargetLanguage TargetLanguageMessageDeref();
    }

    /// <summary>
    /// This interface is used for the get the localized string for
    /// message
    /// </summary>
    public interface IMessageLocalizable
    {
        ILocalizable GetLocalizedString();

        IFontProperty GetFontTypeProperty();
    }

    /// <summary>
    /// Alarm window layout values. All of them are exposed as strings.
    /// </summary>
    public interface IAlarmWindowsZeroInfo
    {
        string XaisStart { get; }

        string NofAlarmMessage { get; }

        string NofGuidanceMessage { get; }

        string MessageWidth { get; }

        string MessageHeight { get; }

        string YAxisOffset { get; }

        string MarginWidth { get; }

        string MarginHeight { get; }
    }

    /// <summary>
    /// Returns the variable names as strings.
    /// </summary>
    public interface IWriteClientProtectCount
    {
        IList<string> GetVariableStringList();
    }

    /// <summary>
    /// This interface defines the contract for changing tables
    /// </summary>
    public interface IChangeTable
    {
        #region Function

        /// <summary>
        /// This function is called from the Binary Conversion Context and is used by the builders
        /// that support Tables (array inputs) to change a property/properties within their Table property.
        /// </summary>
        /// <param name="context">Export Context</param>
        /// <param name="route">Tokens which were packed and decoded here to move down the chain of builders.</param>
        /// <returns>Collection of property values defining changed elements.</returns>
        TargetDataBuilderChangeValues Change( ExportContext context, IEnumerable<object> route );

        /// <summary>
        /// Creates a new instance of the same kind, as the prototype pattern does.
        /// </summary>
        IChangeTable CreateNew();

        /// <summary>
        /// Copies with new collection instances rather than shared references.
        /// </summary>
        IChangeTable DeepCopy();

        #endregion
    }

    /// <summary>
    /// To validate PCApplications
    /// </summary>
    public interface IPCApplicationValidator
    {
        #region Function

        /// <summary>
        /// Reports whether the PC application validates.
        /// </summary>
        bool ValidateStatus();

        #endregion
    }

    /// <summary>
    /// Drop-down item lists for alarms, operation logs and field selectors.
    /// </summary>
    public interface IAlarmDropDownReference
    {
        IList<IProperty> AlarmDropDownListDeref();
    }

    public interface IOperationLogDropDownReference
    {
        IList<IProperty> OperationLogDropDownDeref();
    }

    public interface IFieldSelectorDropDownReference
    {
        IList<IProperty> FieldSelectorDropDownListDeref();
    }

    /// <summary>
    /// Key code for the operation log message.
    /// </summary>
    public interface IOperationLogMessage
    {
        IKeyCode GetKeyCode();
    }
}
