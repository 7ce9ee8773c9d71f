namespace Bellero.Core
{
    /// <summary>What a duplicate wizard copies, and what a row of its binding page sets for each copy.</summary>
    public enum DuplicateType
    {
        Variable,
        Screen,
        /// <summary>A variable bound to the copied object: each copy is bound to the next variable.</summary>
        VariableBinding,
        /// <summary>A recipe bound to the copied object: each copy is bound to the next recipe.</summary>
        Recipe,
        /// <summary>A variable of a device: each copy gets the next device address.</summary>
        VariableDeviceAddress
    }

    /// <summary>Tells that the increment of a duplicate row has changed the next values it shows.</summary>
    public delegate void NotifyIncrementChanged();
}
