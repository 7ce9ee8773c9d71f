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
    Parameter = 4,

    /// <summary>
    /// The first of the areas where a value block joins a parameter slot (Parameter and the
    /// slots after it); such areas join only when both ends are free.
    /// </summary>
    Left = Parameter,
    ValueToAssign = 5,
    GotoMenu = 6,
    Action = 7,
    Action2 = 8,
    AfterConnector = 9,
    RhsParameter = 10,
    RHSParameter = 11,
    LeftParameter = 12,
    RightParameter = 13,
    Parameter2 = 14,
    Parameter3 = 15,
    Parameter4 = 16,
    LeftHandSide = 17,
    RightHandSide = 18,
    Connector2 = 19
}
