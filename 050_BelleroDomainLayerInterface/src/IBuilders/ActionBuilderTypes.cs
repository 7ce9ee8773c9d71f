namespace Bellero.DomainLayer.Interface.IBuilders
{
    // The types that the action builders (Models.IActionBuilder and the interfaces beside it) take and give.

    /// <summary>
    /// A property that an action builder has modified, for the target device simulator to update
    /// (IActionBuilder.ModifiedProperties, IGesture.GestureModifiedProperties).
    /// </summary>
    public class ParameterLinkInformation
    {
    }

    /// <summary>
    /// The result operand of an action (IActionBuilder.Setup).
    /// </summary>
    public class Operand
    {
    }

    /// <summary>
    /// The arguments of an action (IActionBuilder.Setup).
    /// </summary>
    public class OutParamsCollection
    {
    }

    /// <summary>
    /// The system metadata by which a gesture builder finds the properties it changes.
    /// </summary>
    public interface ISystemMetaData
    {
    }

    /// <summary>
    /// The property values that define the elements a table builder changed (IChangeTable.Change).
    /// </summary>
    public class TargetDataBuilderChangeValues
    {
    }

    /// <summary>
    /// The export context of the binary conversion, handed to IChangeTable.Change.
    /// </summary>
    public class ExportContext
    {
    }
}
