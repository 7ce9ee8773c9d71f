namespace Bellero.Modules.ScreenDesign.Controls.TOA.Models;
public enum ConnectAreaId
{
    /// <summary>
    /// Zero means no connection area and is the enum's default value.
    /// </summary>
    None = 0,
    Top = 1,
    Bottom = 2,
    ParameterBottom = 3,
    Parameter = 4
}
