/*
 * Loads one sprite asset bundle from the streaming assets folder in Awake, indexes the
 * Inspector-listed pictures by integer and by category tag, and then serves them as Picture
 * records or as sprites loaded from that bundle. Loaded bundles are kept in a static registry
 * keyed by lowercased name, so later instances with the same bundle name reuse the bundle instead
 * of loading it again. Sprites are cached per instance after their first load. Index arguments
 * treat -1 as a random pick, and lookups that match nothing fall back to the default picture.
 * Several getters also write picture integers into the public NumberOfPictures list.
 */
using static Definitions.General;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class ImageAttributes : MonoBehaviour
{
    #region Private Fields

    /// <summary>
    /// Set at the end of Awake, so Instance stays null until an instance finishes indexing, and
    /// afterwards points at the most recent one.
    /// </summary>
    private static ImageAttributes _instance;
    /// <summary>
    /// Lowercased before use, both as the registry key and as the file name inside the platform
    /// folder.
    /// </summary>
    [SerializeField] private string _assetBundleName = "motores";
    [SerializeField] private string _spriteName = "I80";
    /// <summary>
    /// Each list is created together with its first entry, so any list found here holds at least
    /// one picture.
    /// </summary>
    private Dictionary<int, List<Picture>> _picturesInteger = new Dictionary<int, List<Picture>>();
    /// <summary>
    /// A picture with several tags appears in the list of each tag, and the same non-empty rule
    /// holds.
    /// </summary>
    private Dictionary<Category, List<Picture>> _picturesCategories = new Dictionary<Category, List<Picture>>();
    private Dictionary<Category, List<Picture>> _picturesSecondCategories = new Dictionary<Category, List<Picture>>();
    /// <summary>
    /// Keyed by the sprite name exactly as passed in, while the bundle lookup uses the lowercased
    /// name, so names that differ only in case get separate entries.
    /// </summary>
    private Dictionary<string, Sprite> _spritesLoadedRegister = new Dictionary<string, Sprite>();

    /// <summary>
    /// Cleared and refilled by GetCategoryImagesCount; GetPictureByCategory and GetPictureByInteger
    /// append to it without clearing.
    /// </summary>
    public List<int> NumberOfPictures = new List<int>();

    #endregion

    /// <summary>
    /// Raised when a bundle load in this instance succeeds, but not when Awake reuses a bundle from
    /// the registry.
    /// </summary>
    public VoidDelegate OnAssetBundleIsLoaded;

    #region Properties

    /// <summary>
    /// The bundle that every LoadAssetSync call reads from.
    /// </summary>
    private AssetBundle _spriteAssetBundle;
    private Sprite _myLoadedSprite;

    [SerializeField] private GameObject _gameobjectToChange;
    private bool _bundleLoaded = false;
    [SerializeField] private bool _useAssetBundle;
    [SerializeField] private Picture _defaultPicture;
    [SerializeField] private Picture[] _pictures;
    /// <summary>
    /// Static, so it is shared by every instance; an entry is added as null when a load starts and
    /// is replaced by the bundle on success.
    /// </summary>
    private static Dictionary<string, AssetBundle> _loadedBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// One Inspector entry: _integer groups it in the integer index, and each value in _tags adds
    /// it to that category's list.
    /// </summary>
    [Serializable]
    public class Picture
    {
        public string _imageName;
        public string _bundle;
        public string _text;
        public int _integer;

        public float _assigedFloatValue;

        public bool _boolean;
        public Category[] _tags;
    }

    #endregion


    #region Public Properties

    /// <summary>
    /// True once this instance has a bundle, whether it was loaded here or taken from the registry.
    /// </summary>
    public bool IsAssetBundleLoaded
    {
        get { return _bundleLoaded; }
    }


    public static ImageAttributes Instance
    {
        get { return _instance; }
    }

    #endregion

    #region Methods MonoBehaviour

    /// <summary>
    /// The bundle load runs first, so a failed load throws before the indexes are built and before
    /// Instance is set.
    /// </summary>
    void Awake()
    {
        
        Debug.Log("Loading asset bundle"+_assetBundleName);
        // A bundle already registered under this name is reused; otherwise it is loaded
        // synchronously from disk.
        if (!_loadedBundles.ContainsKey(_assetBundleName.ToLower()))
        {
            LoadBundleSync(_assetBundleName.ToLower());
        }
        else
        {
            if (_spriteAssetBundle == null)
            {
                // Takes the shared bundle from the registry and marks this instance ready without
                // raising OnAssetBundleIsLoaded.
                _loadedBundles.TryGetValue(_assetBundleName.ToLower(), out _spriteAssetBundle);
                _bundleLoaded = true;
            }
            else
            {
                _bundleLoaded = true;
            }
        }


        // We load all the pictures
        for (int i = 0; i < _pictures.Length; i++)
        {
            List<Picture> aux = null;

            // Adding elements to the dictionary
            if (!_picturesInteger.ContainsKey(_pictures[i]._integer))
            {
                aux = new List<Picture>();
                _picturesInteger.Add(_pictures[i]._integer, aux);
            }
            // A picture that appears twice in the array is added twice.
            _picturesInteger[_pictures[i]._integer].Add(_pictures[i]);
            
            // Pictures without tags can be reached only by integer.
            if (_pictures[i]._tags != null)
            {
                for (int j = 0; j < _pictures[i]._tags.Length; j++)
                {
                    if (!_picturesCategories.ContainsKey(_pictures[i]._tags[j]))
                    {
                        aux = new List<Picture>();
                        _picturesCategories.Add(_pictures[i]._tags[j], aux);
                    }
                    _picturesCategories[_pictures[i]._tags[j]].Add(_pictures[i]);
                }
            }
        }        

        _instance = this;
    }

    #endregion


    #region Public Methods

    /// <summary>
    /// Returns the default picture when the category has no list; index -1 picks at random, and an
    /// index outside 0..Count-1 falls back to 0.
    /// </summary>
    public Picture GetImageByCategory(Category category, int index = -1)
    {
        Picture pictureReturned = _defaultPicture;

        List<Picture> aux = _picturesCategories.ContainsKey(category) ? _picturesCategories[category] : null;
        if (aux != null && aux.Count > 0)
        {
            // For a list of 4, index -1 gives a random value from 0 to 3, index 2 gives 2, and
            // index 7 or -3 gives 0.
            int indexToSeek = index == -1 ? UnityEngine.Random.Range(0, aux.Count) : ((index >= 0 && index < aux.Count) ? index : 0);
                pictureReturned = aux[indexToSeek];
        }
        return pictureReturned;
    }

    /// <summary>
    /// As the category version: index -1 picks at random; any other out-of-range index falls back
    /// to 0.
    /// </summary>
    public Picture GetImageByInteger(int integer, int index = -1)
    {
        Picture pictureReturned = _defaultPicture;

        // A list that is present is never empty, so the pick below always finds an element.
        List<Picture> aux = _picturesInteger.ContainsKey(integer) ? _picturesInteger[integer] : null;
        if (aux != null)
        {
            int indexToSeek = index == -1 ? UnityEngine.Random.Range(0, aux.Count) : ((index >= 0 && index < aux.Count) ? index : 0);
            pictureReturned = aux[indexToSeek];
        }
        return pictureReturned;
    }

    /// <summary>
    /// Returns sprites drawn at random, with repeats possible, from the pictures with this integer;
    /// when none match, it returns a one-element array holding the default picture's sprite.
    /// </summary>
    public Sprite[] GetImagesByInteger(int integer, int maxDivisions = 1)
    {
        Sprite[] spritesReturned = null;

        List<Picture> references = _picturesInteger.ContainsKey(integer) ? _picturesInteger[integer] : null;

        if (references != null && references.Count > 0)
        {
            // maxDivisions 5 with 3 pictures gives 3 sprites; -1 with 5 pictures gives a random
            // count of 0, 1 or 2, because Random.Range excludes its upper bound, and a count of 0
            // returns an empty array rather than the default.
            int spritesToGenerate = maxDivisions != -1 ? Mathf.Min(maxDivisions, references.Count) : (UnityEngine.Random.Range(0, Mathf.Min(3, references.Count)));
            spritesReturned = new Sprite[spritesToGenerate];

            for (int i = 0; i < spritesToGenerate; i++)
            {
                // An entry can be null where the bundle has no sprite with that name.
                spritesReturned[i] = LoadAssetSync(references[UnityEngine.Random.Range(0, references.Count)]._imageName);
            }
        }

        if (spritesReturned == null)
        {
            spritesReturned = new Sprite[] { LoadAssetSync(_defaultPicture._imageName) };
        }

        return spritesReturned;
    }

    /// <summary>
    /// Uses the same selection as GetImagesByInteger, applied to the pictures tagged with the
    /// category.
    /// </summary>
    public Sprite[] GetImagesByCategory(Category category, int maxDivisions = 1)
    {
        Sprite[] spritesReturned = null;

        List<Picture> references = _picturesCategories.ContainsKey(category) ? _picturesCategories[category] : null;
        if (references != null)
        {
            int spritesToGenerate = maxDivisions != -1 ? Mathf.Min(maxDivisions, references.Count) : (UnityEngine.Random.Range(0, Mathf.Min(3, references.Count)));
            spritesReturned = new Sprite[spritesToGenerate];

            for (int i = 0; i < spritesToGenerate; i++)
            {
                spritesReturned[i] = LoadAssetSync(references[UnityEngine.Random.Range(0, references.Count)]._imageName);
            }
        }

        if (spritesReturned == null)
        {
            spritesReturned = new Sprite[] { LoadAssetSync(_defaultPicture._imageName) };
        }

        return spritesReturned;
    }

    /// <summary>
    /// Returns every picture tagged with the category in index order, or a one-element array
    /// holding the default picture.
    /// </summary>
    public Picture[] GetAllPicturesFromCategory(Category category)
    {
        Picture[] picturesReturned = null;

        List<Picture> references = _picturesCategories.ContainsKey(category) ? _picturesCategories[category] : null;
        if (references != null)
        {
            // ToArray builds a new array, so changes to the returned array do not touch the index.
            picturesReturned = references.ToArray();
        }
        else
        {
            picturesReturned = new Picture[] { _defaultPicture };
        }
        return picturesReturned;
    }

    /// <summary>
    /// Method with a int and a Category that returns a array of pictures of this category 
    /// and with this number
    /// </summary>
    /// <param name="integer"></param>
    /// <param name="category"></param>
    /// <param name="maxDivisions"></param>
    /// <returns></returns>

    public Sprite[] GetImagesByCategoryAndInteger(int integer, Category category, int maxDivisions = -1)
    {
        Sprite[] spritesReturned = null;

        int divisionResult = integer / maxDivisions;
        List<Picture> references = null;
        // A category with no pictures leaves references null.
        references = _picturesCategories.ContainsKey(category) ? _picturesCategories[category] : null;

        // When integer divides evenly by maxDivisions, pictures are matched on the quotient and
        // that many sprites are returned: integer 6 with maxDivisions 3 looks for pictures with
        // _integer 2 and returns 3 sprites, while integer 7 with 3, or any integer with -1, looks
        // for pictures with that integer and returns one.
        int integerOfThePicture = maxDivisions == -1 ? integer : (integer % maxDivisions == 0 ? (integer / maxDivisions) : integer);

        if (references != null)
        {
            List<Picture> picturesOfTheRightCategory = new List<Picture>();
            for (int i = 0; i < references.Count; i++)
            {
                if (references[i]._integer == integerOfThePicture)
                {
                    picturesOfTheRightCategory.Add(references[i]);
                }
            }
            int numberOfLoops = maxDivisions == -1 ? 1 : (integer % maxDivisions == 0 ? maxDivisions : 1);

            // When no picture matches both the category and the integer, the default sprite is
            // returned below.
            if (numberOfLoops > 0 && picturesOfTheRightCategory.Count > 0)
            {
                spritesReturned = new Sprite[numberOfLoops];
                for (int i = 0; i < numberOfLoops; i++)
                {
                    spritesReturned[i] = LoadAssetSync(picturesOfTheRightCategory[UnityEngine.Random.Range(0, picturesOfTheRightCategory.Count)]._imageName);
                }
            }          
        }

        if (spritesReturned == null)
        {
            spritesReturned = new Sprite[] { LoadAssetSync(_defaultPicture._imageName) };
        }

        return spritesReturned;
    }

    /// <summary>
    /// Refills NumberOfPictures with the _integer of each picture in the category, in index order,
    /// and returns how many there are, or 0 for a category with none.
    /// </summary>
    public int GetCategoryImagesCount(Category category)
    {
        List<Picture> references = _picturesCategories.ContainsKey(category) ? _picturesCategories[category] : null;
        NumberOfPictures.Clear();
        if (references != null)
        {
            for (int i = 0; i < references.Count; i++)
            {
                NumberOfPictures.Add(references[i]._integer);
            }           
        }
        if (!_picturesCategories.ContainsKey(category))
        {
            return 0;
        }
        return _picturesCategories[category].Count;
    }

    /// <summary>
    /// Keeps the pictures of the category whose _integer equals integer, then picks by index as the
    /// other getters do: -1 picks at random, an out-of-range index gives 0, and no match gives the
    /// default picture.
    /// </summary>
    public Picture GetPictureByIntegerAndCategory(int integer, Category category, int index = -1)
    {
        Picture pictureReturned = _defaultPicture;

        List<Picture> references = null;
        references = _picturesCategories.ContainsKey(category) ? _picturesCategories[category] : null;

        if (references != null)
        {
            
            List<Picture> pictureListCategoryFiltered = new List<Picture>();
            for (int i = 0; i < references.Count; i++)
            {
                if (references[i]._integer == integer)
                {
                    pictureListCategoryFiltered.Add(references[i]);
                }
            }

            Picture aux = pictureListCategoryFiltered.Count > 0
                ? pictureListCategoryFiltered[
                    index == -1
                        ? UnityEngine.Random.Range(0, pictureListCategoryFiltered.Count)
                        : ((index >= 0 && index < pictureListCategoryFiltered.Count)
                            ? index
                            : 0)]
                : null;

            if (aux != null)
            {
                pictureReturned = aux;
            }

        }
        return pictureReturned;
    }
    /// <summary>
    /// An unknown category returns the default picture; index -1 picks at random and out-of-range
    /// falls back to 0. Integers
    /// are appended to NumberOfPictures without clearing it first.
    /// </summary>
    public Picture GetPictureByCategory(Category category, int index = -1)
    {
        Picture pictureReturned = _defaultPicture;

        List<Picture> references = _picturesCategories.ContainsKey(category) ? _picturesCategories[category] : null;

        if (references != null)
        {

            for (int i = 0; i < references.Count; i++)
            {
                // Appends one value per picture of the category on every call, so repeated calls
                // keep growing the list.
                NumberOfPictures.Add(references[i]._integer);
            }
        }
        Picture aux = (references != null && references.Count > 0) ? references[index == -1 ? UnityEngine.Random.Range(0, references.Count) : ((index >= 0 && index < references.Count) ? index : 0)] : null;
        if (aux != null)
        {
            pictureReturned = aux;
        }
        return pictureReturned;
    }
    /// <summary>
    /// Keyed by integer; an unknown integer returns the default picture. Ignores index and appends
    /// to NumberOfPictures.
    /// </summary>
    public Picture GetPictureByInteger(int integer, int index = -1)
    {
        Picture pictureReturned = _defaultPicture;

        List<Picture> references = _picturesInteger.ContainsKey(integer) ? _picturesInteger[integer] : null;

        if (references != null)
        {

            // Every appended value equals integer, because the list is keyed by it.
            for (int i = 0; i < references.Count; i++)
            {
                NumberOfPictures.Add(references[i]._integer);
            }
        }
        Picture aux = references != null ? references[UnityEngine.Random.Range(0, references.Count)] : null;
        if (aux != null)
        {
            pictureReturned = aux;
        }
        return pictureReturned;
    }

    /// <summary>
    /// Editor context-menu helper that logs the comma-separated names of every picture tagged
    /// Figures_Planes.
    /// </summary>
    [ContextMenu("PrintAllImagesInCategory")]
    private void PrintImageNames()
    {
        string value = "";
        for (int i = 0; i < _pictures.Length; i++)
        {
            for (int j = 0; j < _pictures[i]._tags.Length; j++)
            {
                if (_pictures[i]._tags[j] == Category.Figures_Planes)
                    value += _pictures[i]._imageName + ",";
            }
        }
        Debug.Log(value);
    }

    #endregion


    #region Image and text loading methods

    /// <summary>
    /// Used on editor mode and for android synchronous load.
    /// </summary>
    /// <param name="spriteName"></param>
    /// <returns></returns>
    public Sprite LoadAssetSync(string spriteName)
    {
        // Returns null while no bundle is marked as loaded, so callers can receive null sprites.
        if (!_bundleLoaded || spriteName == "")
        {
            return null;
        }
        Sprite sprite = null;
        // A cache hit returns the same Sprite object without touching the bundle.
        if (_spritesLoadedRegister.TryGetValue(spriteName, out sprite))
        {
            Debug.Log("Already Existing: " + sprite.name);
            return sprite;
        }
        
        sprite = _spriteAssetBundle.LoadAsset<Sprite>(spriteName.ToLower());
       
        // Misses are not cached, so a missing name is looked up in the bundle again on each call.
        if (sprite == null)
        {
            return null;
        }

        _spritesLoadedRegister.Add(spriteName, sprite);
        return sprite;
    }

    //Synchronous load
    private void LoadBundleSync(string bundleName)
    {
        // Loads the bundle from streamingAssetsPath/Linux/<name> and records it in the static
        // registry; on success it sets this instance's bundle and raises OnAssetBundleIsLoaded.
        string path = "";
        // The placeholder key is replaced by the bundle on success and removed on failure, so a
        // failed load leaves no entry behind.
        _loadedBundles.Add(bundleName, null);
        Debug.Log("Linux"); path = Application.streamingAssetsPath + "/Linux";
        if (bundleName != null) path = Path.Combine(path, bundleName.ToLower());
        else
            path = Path.Combine(path, _assetBundleName.ToLower());
        // AssetBundle.LoadFromFile returns null when the file cannot be loaded, which leads to the
        // exception below.
        AssetBundle bundle = AssetBundle.LoadFromFile(path);
        if (bundle != null)
        {
            _loadedBundles[bundleName] = bundle;
            Debug.Log("Asset Bundle was correctly loaded");
        }
        else
        {
            _loadedBundles.Remove(bundleName);
            // Throwing here leaves _bundleLoaded false and skips the callback.
            throw new System.Exception("Asset Bundle could not be loaded");
        }


        _spriteAssetBundle = bundle;


      
        if (_spriteAssetBundle != null)
        {
            _bundleLoaded = true;
            if (OnAssetBundleIsLoaded != null)
                OnAssetBundleIsLoaded();
        }


        
    }
    //Asynchronous load
    private System.Collections.IEnumerator InstantiateBundleObjects(string bundleName)
    {
        // Follows the same registry steps as LoadBundleSync, but downloads the bundle from
        // streamingAssetsPath/WebGL/<name> through UnityWebRequestAssetBundle inside a coroutine.
        string path = "";
        _loadedBundles.Add(bundleName, null);
        Debug.Log("WEBGL"); path = Application.streamingAssetsPath + "/WebGL";
        if (bundleName != null) path = Path.Combine(path, bundleName.ToLower());
        else
            path = Path.Combine(path, _assetBundleName.ToLower());
        var uri = path;
        Debug.Log("URI: " + uri);
        using (UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle(uri.ToString(), 0))
        {
            // Wait for download to complete
            yield return www.SendWebRequest();
            // On a network error only the error is logged; the null placeholder stays in the
            // registry and _bundleLoaded stays false.
            if (www.isNetworkError)
            {
                Debug.LogError(www.error);
            }
            else
            {
                var bundle = DownloadHandlerAssetBundle.GetContent(www);
                if (bundle != null)
                {
                    _loadedBundles[bundleName] = bundle;
                    Debug.Log("Asset Bundle was correctly loaded");
                }
                else
                {
                    _loadedBundles.Remove(bundleName);
                    throw new System.Exception("Asset Bundle could not be loaded");
                }


                _spriteAssetBundle = bundle;




                if (_spriteAssetBundle != null)
                {
                    _bundleLoaded = true;
                    if (OnAssetBundleIsLoaded != null)
                        OnAssetBundleIsLoaded();
                }

            }
        }
    }

    /// <summary>
    /// Static, so it clears the shared registry entry for the fixed name "motores" no matter which
    /// instance loaded it, and does nothing when that name is not registered.
    /// </summary>
    public static void UnloadMotorsBundle()
    {
        if (_loadedBundles.ContainsKey("motores"))
        {
            // Unload(true) also unloads the objects already loaded from the bundle.
            _loadedBundles["motores"].Unload(true);
            _loadedBundles.Remove("motores");
            Debug.Log("Unloading motors bundle");
        }

    }

    #endregion

    #region Enumerations

    /// <summary>
    /// Unity stores enum fields as their integer value, so inserting or reordering members shifts
    /// the tags already set on pictures in the Inspector.
    /// </summary>
    [Serializable]
    public enum Category
    {
        Esports,
        Fons,
        Objectes,
        Persones,
        Vehicles,
        Aliments_Elaborats,
        Aliments_Fruites,
        Aliments_Verdures,
        Animals_Fantastic,
        Animals_Reals,
        Figures_Altres,
        Figures_Planes,
        Figures_Siluetes,
        Figures_Trazos,
        Regular_Shape,
        Irregular_Shape,
        Rellotges,
        Graelles,
        Cubs,
        M,
        Cm,
        L,
        Ml,
        Kg,
        G,
        Personatges,
        PerMesurar,
        TextBox,
        Cuc,
        ParaiguesPlatja,
        Euros,
        Ous,
        Pals,
        Recle,
        Camins,
        Cordes,
        Simetric,
        Asimetric,
        FiguresTalls1,
        FiguresTalls2,
        FiguresTetris,
        CollaretBoles,
        Mans,
        Figures_Semblants,
        Figures_Basiques,
        Objectes_Per_Formes,
        Unitats,
        Fruites_de_1kg,
        Animals_menys_10kg,
        Liquids_General,
        Objectes_Variacions,
        Formes_Variacions,
        Curba_Recta,
        Abierta_Cerrada,
        Paralela_Perpendicular,
        Circulo_Circum,
        Regular_NonRegular,
        Figuras_Bidimen,
        Figures_Tridimen,
        Figures_Transparencia,
        Formes_Siluetes,
        Longitude_Comparison,
        Objects_Measure,
        Mass_Measure,
        mm
    }

    #endregion
}
