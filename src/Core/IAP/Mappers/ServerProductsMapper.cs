/*
 * Parses catalog JSON shaped like ProductDTO, an object with a products array, into a list of
 * ServerProduct using JsonUtility, keeping the order of the entries.
 */
using System.Collections.Generic;
using Core.IAP.Model;
using UnityEngine;
using Utils.Mapper;

namespace Core.IAP.Mappers
{
    public class ServerProductsMapper : IMap<string, List<ServerProduct>>
    {
        public List<ServerProduct> Map(string json)
        {
            ProductDTO data = JsonUtility.FromJson<ProductDTO>(json);
            List<ServerProduct> result = new List<ServerProduct>();
            foreach (var product in data.products)
            {
                result.Add(product);
            }
            return result;
        }
    }
}
