namespace Domain.Core.DownloadManagement
{
    /// <summary>
    /// The security version a panel reports: V0 to V4 tell how a password is hashed for it; the rest
    /// name what the download asks the user to log in for.
    /// </summary>
    public enum SecurityVersions
    {
        V0,
        V1,
        V2,
        V3,
        V4,
        Unlimited,
        INVALID_PASSWORD,
        RUNTIME_USER_MANAGEMENT,
        AGILIS_ACCESS_MANAGEMENT,
        AGILIS_ACCESS_MANAGEMENT_AND_RUNTIME_USER_VERSION_3,
    }
}
