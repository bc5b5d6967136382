/*
 * Picks the receipt mapper for the running platform: Android and iPhone get their own mappers, and
 * every other platform, the Editor included, gets EditorRequestMapper.
 */
using Core.Game.GameRequests.IAPModule;
using UnityEngine;
using Utils;

namespace Core.IAP.ProductValidators
{
    public class ReceiptMapperFactory : IFactory<IReceiptMapper>
    {
        public IReceiptMapper Create()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return new AndroidRequestDataMapper();
                case RuntimePlatform.IPhonePlayer:
                    return new IOSReceiptDataMapper();
                default:
                    return new EditorRequestMapper();
            }
        }
    }
}
