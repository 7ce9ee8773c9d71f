/*
 * Checks whether another object fits a screen's limits, with ScreenObjectLimitResult reporting
 * which limit applies, and counts the objects, popups and file manager objects under a property
 * object.
 */
namespace Bellero.SharedInterfaces.Interfaces
{
    public enum ScreenObjectLimitResult
    {
        Popup,
        ScreenObject,
        None,
        FileManager
    }

    public interface IScreenObjectLimit
    {
        ScreenObjectLimitResult CanAddObject(int count, int currentPopupCount, IScreen screen, int fileManagerCount);

        void CreateScreenObjectMaxInfo(ScreenObjectLimitResult result);

        bool IsPopup(string type);

        bool IsFileManagerType(string type);

        int GetTotalPopupCount(IPropertyObject propObject);

        int GetTotalFileManagerCount(IPropertyObject propObject);

        /// <summary>
        /// The three counts are ref parameters, so callers must assign them before the call.
        /// </summary>
        void GetTotalObjectsCount(IPropertyObject propObject, ref int objectCount, ref int popupCount, ref int fileManagerCount);
    }
}
