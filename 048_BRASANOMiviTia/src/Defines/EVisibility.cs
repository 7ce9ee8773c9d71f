namespace BRASANO.MiviTia.Defines
{
    /// <summary>
    /// The values of an object's "Visibility" property.
    /// </summary>
    public enum EVisibility
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }
}
