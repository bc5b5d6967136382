/*
 * Process-wide singleton holding the server product catalog; SetCatalog replaces the whole list
 * with the parsed JSON, and the production and server providers read it when they run.
 */
using System.Collections.Generic;
using Core.IAP.Mappers;
using Utils.Mapper;

namespace Core.IAP.Model
{
    public class IAPCatalogModel
    {
        private static readonly IAPCatalogModel _instance = new IAPCatalogModel();
        /// <summary>
        /// Starts empty, so readers before SetCatalog see no products.
        /// </summary>
        public List<ServerProduct> ServerCatalog = new List<ServerProduct>();
        private IAPCatalogModel() { }

        public static IAPCatalogModel Instance
        {
            get
            {
                return _instance;
            }
        }

        public void SetCatalog(string completeCatalog)
        {
            IMap<string, List<ServerProduct>> serverProductMapper = new ServerProductsMapper();
            this.ServerCatalog = serverProductMapper.Map(completeCatalog);
        }
    }
}
