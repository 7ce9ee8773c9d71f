namespace TortaTor.TabManagement
{
    /// <summary>
    /// The caption buttons of the header: the brand FormButton of the SE controls, which shows
    /// the image of ButtonImages named after its style.
    /// </summary>
    public class FormButton : JaldeMex.FormButton
    {
    }
}
