/*
 * Sends a product's receipt to the platform's validation endpoint and reports the server's verdict
 * through the callback.
 */
using System.Text;
using Core.Others;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

namespace Core.IAP.ProductValidators
{
    public class ServerProductValidation : IProductValidator
    {
        public void Validate(Product product, UnityAction<bool> callback)
        {
            // Only iPhone uses the iOS address; every other platform, the Editor included, posts
            // to the Android address.
            string address = Application.platform == RuntimePlatform.IPhonePlayer ? RequestPaths.IAPModulePaths.IOS_VALIDATION_COMPLETE_ADDRESS : RequestPaths.IAPModulePaths.ANDROID_VALIDATION_COMPLETE_ADDRESS;
            string data = new ReceiptMapperFactory().Create().Map(product.receipt);
            UploadHandler uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(data)) { contentType = "application/json" };

            RequestsController.SendPostRequest(string.Format(address, product.definition.storeSpecificId), uploadHandler, true, (UnityWebRequest response) =>
            {
                // HTTP and network errors report false, and the body is parsed only when the
                // request succeeded, since && stops at the first false operand.
                callback?.Invoke(!response.isHttpError && !response.isNetworkError && JsonUtility.FromJson<ReceiptResult>(response.downloadHandler.text).result);
            });
        }
    }
}
