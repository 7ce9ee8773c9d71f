/*
 * Exposes a self-download token's transfer mode and port number, both read and written straight
 * through to the token. It also offers the full list of modes for selection.
 */
using System.Collections;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class SelfDownloadBlockViewModel : AbstractActionBlockViewModel
    {
        public SelfDownloadBlockViewModel(AbstractToken token) : base(token)
        {

            // Lookup from mode name to value, holding only Active and PASV, keyed by each value's
            // ToString text.
            modes = new Dictionary<string, SelfDownloadMode>()
            {
                {SelfDownloadMode.Active.ToString(), SelfDownloadMode.Active},
                {SelfDownloadMode.PASV.ToString(), SelfDownloadMode.PASV},
            };
        }

        private IDictionary<string,SelfDownloadMode> modes;

        public SelfDownloadMode Mode { get => Model.Mode;
            set => Model.Mode = value; }

        /// <summary>
        /// Enum.GetValues returns every SelfDownloadMode value, sorted by underlying value, as a
        /// new array on each read.
        /// </summary>
        public IEnumerable Modes =>
            System.Enum.GetValues(typeof(SelfDownloadMode));

        /// <summary>
        /// The token is fetched anew on every property access rather than held in a field.
        /// </summary>
        private SelfDownloadToken Model => GetModel<SelfDownloadToken>();

        public int PortNumber { get => Model.PortNumber;
            set => Model.PortNumber = value; }
    }
}
