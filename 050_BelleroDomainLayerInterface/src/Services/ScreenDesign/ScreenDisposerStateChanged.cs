namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// Defines the delegate for screen service
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">event arguments</param>
    public delegate void ScreenDisposerStateChanged(object sender, ScreenDisposerStateChangedArgs e);
}
