using System.Threading.Tasks;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Works out the database sizes per storage location (SRAM, USB, SD card).
    /// </summary>
    public interface IDbCalculation
    {
        void GetSizeForSDCard();

        Task GetSizeForSDCardAsync();

        void GetSizeForSram();

        Task GetSizeForSramAsync();

        void GetSizeForUSB();

        Task GetSizeForUSBAsync();

        void RevalidateDbCalculation();
    }
}
