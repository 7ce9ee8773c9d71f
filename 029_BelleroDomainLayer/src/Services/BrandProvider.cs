namespace Bellero.DomainLayer.Services
{
    using System.Collections.Specialized;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Services;

    public class BrandProvider : IBrandProvider
    {
        private readonly NameValueCollection _appsettings;

        public BrandProvider(NameValueCollection settings)
        {
            this._appsettings = settings;
        }

        public Brand GetBrand()
        {
            // A missing BrandName setting defaults to Zallanex.
            if (this._appsettings["BrandName"] == null)
            {
                return Brand.Zallanex;
            }

            // Any value other than exactly "Zallanex", compared case-sensitively, maps to Peltetro.
            return this._appsettings["BrandName"] == "Zallanex" ? Brand.Zallanex : Brand.Peltetro;
        }
    }
}
