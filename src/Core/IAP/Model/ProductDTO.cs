/*
 * JsonUtility root object for catalog JSON: a single products array.
 */
using System;

namespace Core.IAP.Model
{
    [Serializable]
    public class ProductDTO
    {
        public ServerProduct[] products;
    }
}
