namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA
{
    /// <summary>Interface for Property object based  Token.</summary>
    public interface IPropertyObjectSelectToken
    {
        /// <summary>For creating the instance for property object select token.</summary>
        void InitializeSubscription();

        /// <summary>To unsubscribe the property object select token.</summary>
        void UnsubscribeEvents();
    }
}
