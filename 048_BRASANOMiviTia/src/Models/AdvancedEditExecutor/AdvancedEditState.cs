/*
 * Advanced edit states: Initial is 0, Editing is 1, Edited is 2, and Canceled is explicitly -1.
 */
namespace BRASANO.MiviTia.Models.AdvancedEditExecutor
{
    public enum AdvancedEditState
    {
        Initial,
        Editing,
        Edited,
        Canceled = -1
    }
}
