namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA
{
    /// <summary>Represents a interface Trigger.</summary>
    public interface ITrigger
    {
        /// <summary>Gets or sets the name of the script.</summary>
        /// <value>The name of the script.</value>
        string ScriptName { get; set; }
    }
}
