// Stand-in for the FlxDotNetClient library, the update/licence server's .NET client: the local
// client object, its registered products, their profile data and communication settings. Every
// request to the server is refused: a product gets no update notification, and a profile upload
// fails with ServerResponseException. Written from the callers in JaldeMex.SesuBrick and
// JaldeMex.SesuDataCollectorBrick.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using FlxConnectClient;

namespace FlxDotNetClient
{
    /// <summary>The licence identity the client presents; the stand-in has none.</summary>
    public static class IdentityClient
    {
        public static byte[] IdentityData
        {
            get { return new byte[0]; }
        }
    }

    public interface IComm
    {
        string Server { get; set; }
        string ProxyServer { get; set; }
        ICredentials ProxyCredentials { get; set; }
        bool ProxyUseDefaultCredentials { get; set; }
    }

    public static class CommFactory
    {
        public static IComm Create()
        {
            return new Comm();
        }

        private class Comm : IComm
        {
            public string Server { get; set; }
            public string ProxyServer { get; set; }
            public ICredentials ProxyCredentials { get; set; }
            public bool ProxyUseDefaultCredentials { get; set; }
        }
    }

    public interface IProfile
    {
        bool DemographicsAllowed { get; set; }
        void SetItem(string group, string name, string value);
        string GetItem(string group, string name);
        void RemoveGroup(string group);
        void RemoveItem(string group, string name);
        void Upload(bool uploadAll);
    }

    public interface IProduct
    {
        string ProductCode { get; }
        string Version { get; }
        string NotificationServer { get; set; }
        IComm Comm { get; }
        IProfile Profile { get; }
        ReadOnlyCollection<INotification> NotificationCollectionCreate(bool includeAll);
    }

    public interface IConnect
    {
        string Version { get; }
        string ClientId { get; }
        string StoragePath { get; }
        IProduct GetProduct(string productCode);
        IProduct RegisterProduct(string productCode, string version, string language, string platform);
        void UnregisterProduct(IProduct product);
    }

    public static class ConnectFactory
    {
        public static IConnect GetConnect(byte[] identityData, string storagePath)
        {
            if (string.IsNullOrEmpty(storagePath))
            {
                throw new PublicConnectException(ErrorCode.INVALID_NULL_ARGUMENT, "storagePath must not be empty");
            }
            return new Connect(storagePath);
        }

        private class Connect : IConnect
        {
            private readonly Dictionary<string, IProduct> _products = new Dictionary<string, IProduct>(StringComparer.OrdinalIgnoreCase);

            public Connect(string storagePath)
            {
                StoragePath = storagePath;
                // The client id is kept in the storage folder, so one folder keeps one id.
                var idFile = Path.Combine(storagePath, "clientid");
                string id = null;
                try
                {
                    if (File.Exists(idFile))
                    {
                        id = File.ReadAllText(idFile).Trim();
                    }
                    if (string.IsNullOrEmpty(id))
                    {
                        id = Guid.NewGuid().ToString("D");
                        if (Directory.Exists(storagePath))
                        {
                            File.WriteAllText(idFile, id);
                        }
                    }
                }
                catch (IOException)
                {
                    id = id ?? Guid.NewGuid().ToString("D");
                }
                ClientId = id;
            }

            public string Version
            {
                get { return typeof(Connect).Assembly.GetName().Version.ToString(); }
            }

            public string ClientId { get; private set; }
            public string StoragePath { get; private set; }

            public IProduct GetProduct(string productCode)
            {
                IProduct product;
                return productCode != null && _products.TryGetValue(productCode, out product) ? product : null;
            }

            public IProduct RegisterProduct(string productCode, string version, string language, string platform)
            {
                if (string.IsNullOrEmpty(productCode))
                {
                    throw new PublicConnectException(ErrorCode.INVALID_NULL_ARGUMENT, "productCode must not be empty");
                }
                var product = new Product(productCode, version);
                _products[productCode] = product;
                return product;
            }

            public void UnregisterProduct(IProduct product)
            {
                if (product != null)
                {
                    _products.Remove(product.ProductCode);
                }
            }
        }

        private class Product : IProduct
        {
            public Product(string productCode, string version)
            {
                ProductCode = productCode;
                Version = version;
                Comm = CommFactory.Create();
                Profile = new Profile(this);
            }

            public string ProductCode { get; private set; }
            public string Version { get; private set; }
            public string NotificationServer { get; set; }
            public IComm Comm { get; private set; }
            public IProfile Profile { get; private set; }

            public ReadOnlyCollection<INotification> NotificationCollectionCreate(bool includeAll)
            {
                // The stand-in server has no update for any product.
                return new ReadOnlyCollection<INotification>(new List<INotification>());
            }
        }

        private class Profile : IProfile
        {
            private readonly Product _product;
            private readonly Dictionary<string, Dictionary<string, string>> _groups = new Dictionary<string, Dictionary<string, string>>();

            public Profile(Product product)
            {
                _product = product;
            }

            public bool DemographicsAllowed { get; set; }

            public void SetItem(string group, string name, string value)
            {
                Dictionary<string, string> items;
                if (!_groups.TryGetValue(group, out items))
                {
                    items = new Dictionary<string, string>();
                    _groups.Add(group, items);
                }
                items[name] = value;
            }

            public string GetItem(string group, string name)
            {
                Dictionary<string, string> items;
                string value;
                return _groups.TryGetValue(group, out items) && items.TryGetValue(name, out value) ? value : null;
            }

            public void RemoveGroup(string group)
            {
                _groups.Remove(group);
            }

            public void RemoveItem(string group, string name)
            {
                Dictionary<string, string> items;
                if (_groups.TryGetValue(group, out items))
                {
                    items.Remove(name);
                }
            }

            public void Upload(bool uploadAll)
            {
                // The stand-in server refuses every upload.
                throw new ServerResponseException("The server " + _product.NotificationServer + " refused the profile upload of " + _product.ProductCode);
            }
        }
    }
}
