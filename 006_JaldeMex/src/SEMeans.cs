namespace JaldeMex
{
    /// <summary>
    /// What a button stands for; SEButton takes its colours from it.
    /// </summary>
    public enum SEMeans
    {
        SEMeans_Default = 0,
        Normal = 1,
        Standard,
        Primary,
        Secondary,
        Action,
        Altert,
        Assign,
        Update,
        Ok,
        Cancel,
        CANCELLATION,
        INFORMATION,
        SendingVerdictValue,
        Other,
    }
}
