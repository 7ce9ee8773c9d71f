/*
 * Scope choices: all screens, all contents, or one screen or content by id.
 */
namespace Bellero.PropertyInspector.Defines
{
    public enum ScreenContentEnum
    {
        AllScreens,
        AllContents,
        ScreenId,
        ContentId
    }
}
