/*
 * One catalog entry as sent by the server; field names must match the JSON keys.
 */
using System;

namespace Core.IAP.Model
{
    [Serializable]
    public class ServerProduct
    {
        public string name;
        public string description;
        public string type;
        public string storeId;
        public float price;
        public int serverProductId;
    }
}
