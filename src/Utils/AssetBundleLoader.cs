/*
 * Loads asset bundles from streaming assets. LoadBundle reads one synchronously from a fixed Linux
 * folder and passes it to a callback. StaticCoroutine creates a host object on demand that fetches
 * a bundle from the WebGL folder with a web request and announces it through a static delegate.
 * SpriteParameters pairs a sprite with a value and a size, ordered by value.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

using UnityEngine.Networking;
using UnityEngine.Events;

namespace Utils
{
	[Serializable]
	public class SpriteParameters : IComparable<SpriteParameters>
	{
		[SerializeField]
		private Sprite _sprite;

		[SerializeField]
		private float _value;

		[SerializeField]
		private Vector2 _size;

		public Sprite Sprite => _sprite;
		public float Value => _value;
		public Vector2 Size => _size;

		/// <summary>
		/// Orders by Value, so List.Sort puts the smallest value first; a null argument throws.
		/// </summary>
		public int CompareTo(SpriteParameters comparedSpriteParameters)
		{
			return Value.CompareTo(comparedSpriteParameters.Value);
		}
	}
	public class StaticCoroutine : MonoBehaviour    //Mono!!
	{
		/// <summary>
		/// This static delegate is shared by every load and is never cleared, so subscribers stay
		/// attached across loads.
		/// </summary>
		public static AssetBundleIsLoaded OnAssetBundleIsLoaded;
		public static StaticCoroutine Instance;
		public delegate void AssetBundleIsLoaded(AssetBundle bundle);
		private IEnumerator InstantiateBundleObjects()
		{
			string filePath = "";

			filePath = Application.streamingAssetsPath+ "/WebGL";
			
			filePath = System.IO.Path.Combine(filePath, _bundleName.ToLower());

			Debug.Log("FilePath: " + filePath);

			// A CRC of 0 makes Unity skip the bundle checksum check.
			using (UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle(filePath.ToString(), 0))
			{
				yield return www.SendWebRequest();

				if (www.isNetworkError || www.isHttpError)
				{
					Debug.LogError("There is an error on loading WebGL AssetBUndle: " + www.error);
				}
				else
				{
					AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(www);

					if (bundle != null)
					{
						Debug.Log("Asset Bundle was correctly loaded");
						OnAssetBundleIsLoaded?.Invoke(bundle);
					}
					else
					{
						// On this path, and on the error path above, OnAssetBundleIsLoaded is
						// never invoked.
						throw new Exception("Asset Bundle could not be loaded");
					}
				}
			}
		}

		private static string _bundleName;

		private GameObject _inistantiatedGameObject;

		public static void DoCoroutine(string bundleName)
		{
			GameObject gameObject = Instantiate(new GameObject());
			gameObject.AddComponent<StaticCoroutine>();
			Instance = gameObject.GetComponent<StaticCoroutine>();

			_bundleName = bundleName;

			// StartCoroutine runs the body up to its first yield at once, so the path is built
			// from this call's _bundleName before a later call can overwrite the static field.
			Instance.StartCoroutine("InstantiateBundleObjects");
		}

		public void DestroyGameObject()
		{
			if (_inistantiatedGameObject != null)
			{
				Destroy(_inistantiatedGameObject);
			}
		}
	}

	public static class AssetBundleLoader
	{
		static List<UnityAction<bool, AssetBundle>> _callbacks = new List<UnityAction<bool, AssetBundle>>();
		static bool _isLoadingBundle = false;

		static public void LoadBundle(string assetBundleName, UnityAction<bool, AssetBundle> callback = null)
		{
			AssetBundle bundle = null;
			string platformFolder = String.Empty;
			platformFolder = "/Linux";

			bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath + platformFolder, assetBundleName));

			// The callback always receives true, even when LoadFromFile returns null.
			if (callback != null) { callback(true, bundle); }
		}

		static void OnWebGLBundleIsLoaded(AssetBundle bundle)
		{
			_isLoadingBundle = false;
			for (int i = 0; i < _callbacks.Count; i++)
			{
				// Only the first queued callback gets true; all of them receive the same bundle,
				// after which the list is cleared.
				_callbacks[i](i == 0, bundle);
			}
			_callbacks.Clear();
		}
	}
}
