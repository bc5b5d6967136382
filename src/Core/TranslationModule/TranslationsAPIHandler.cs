/*
 * Fills the two static text dictionaries from one of three sources: CSV sheets downloaded with an
 * access token, CSV TextAssets under Resources, or JSON files written by FileManager. FetchData
 * and RefreshToken call each other. With no token, FetchData asks for one; a refreshed token with
 * autoFetch starts FetchData again; a 401 refreshes once more; other failures fall back to the
 * Resources CSVs. Non-null request fields act as busy flags that block overlapping calls.
 * OnFetchCompleted is raised only on these fetch paths.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Core.TranslationModule.Dictionaries;
using Core.TranslationModule.Entities;
using System;
using System.Collections.Generic;
using System.Text;
using Utils;

namespace Core.TranslationModule
{
    public static class TranslationsAPIHandler
    {

        #region Variables

        #region Constants
        /// <summary>
        /// Each sheet URL already carries a query string, so FetchData appends the access token
        /// with an ampersand.
        /// </summary>
        private const string SIMPLE_TEXTS_SHEET_URL = "https://www.googleapis.com/drive/v3/files/YOUR_SIMPLE_TEXTS_FILE_ID/export?mimeType=text%2Fcsv";
        private const string COMPOSED_TEXTS_SHEET_URL = "https://www.googleapis.com/drive/v3/files/YOUR_COMPOSED_TEXTS_FILE_ID/export?mimeType=text%2Fcsv";

        private const string REFRESH_TOKEN_URL = "https://accounts.google.com/o/oauth2/token";

        /// <summary>
        /// Resources paths of the CSV TextAssets that ProcessOfflineData parses when downloading is
        /// not possible.
        /// </summary>
        private const string SIMPLE_TEXTS_DEV_OFFLINE_PATH = "Translation-Module-Texts/SimpleTexts";
        private const string COMPOSED_TEXTS_DEV_OFFLINE_PATH = "Translation-Module-Texts/ComposedTexts";
        /// <summary>
        /// Folder and file names handed to FileManager for the JSON release files that
        /// FetchFromLastReleaseFile reads and UpdateReleaseTextsFile writes.
        /// </summary>
        private const string TEXTS_PROD_OFFLINE_FOLDER_PATH = "Texts";
        private const string SIMPLE_TEXTS_PROD_OFFLINE_PATH = "SimpleTexts";
        private const string COMPOSED_TEXTS_PROD_OFFLINE_PATH = "ComposedTexts";


        //Refresh token request constants
        private const string REFRESH_TOKEN = "YOUR_REFRESH_TOKEN";
        private const string CLIENT_ID = "YOUR_CLIENT_ID";
        private const string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
        /// <summary>
        /// GRANT_TYPE is used both as the grant_type value and as the field name under which the
        /// refresh token is posted.
        /// </summary>
        private const string GRANT_TYPE = "refresh_token";
        #endregion

        #region Properties
        public static bool IsFetched { get { return _isFetched; } }

        /// <summary>
        /// True from the moment a sheet request is created until its completion handler clears the
        /// field, covering both the simple and the composed download.
        /// </summary>
        public static bool IsFetching { get { return _fetchRequest != null; } }

        /// <summary>
        /// True while a token request is pending; FetchData refuses to start during it.
        /// </summary>
        public static bool IsRefreshingToken { get { return _tokenRequest != null; } }
        #endregion

        #region Attributes
        //Requests
        private static UnityWebRequest _fetchRequest = null;
        private static UnityWebRequest _tokenRequest = null;
        /// <summary>
        /// Set on every path that loads data, including the offline fallback, so it does not tell
        /// network data from Resources data. ClearData leaves it as it is.
        /// </summary>
        private static bool _isFetched = false;

        // Access token wasnt gotten yet
        private static string _token = string.Empty;

        #endregion

        #endregion
        #region API

        #region Main methods
        /// <summary>
        /// Downloads the simple sheet first and the composed sheet only after the simple one
        /// parses. IsFetched and OnFetchCompleted are set only once both are done. A 401
        /// answer clears the request and refreshes the token, which then restarts from the simple
        /// sheet. Any other non-200 answer clears the request and loads the offline CSVs.
        /// </summary>
        public static void FetchData()
        {
            // Production texts on a production host skip the download entirely, and no completion
            // event is raised from here.
            if (RequestsController.GetTextsStatus() == Definitions.General.TargetStatus.production 
                && RequestsController.GetHostStatus() == Definitions.General.TargetStatus.production)
            {
                return;
            }
            //No fetching if already fetchin or refreshing token
            if (_fetchRequest != null || _tokenRequest != null)
            {
                return;
            }

            Debug.Log("Fetching..");


            // An empty token means none has been obtained yet. RefreshToken(true) is called
            // instead, and it calls FetchData again once a token arrives.
            if (_token != string.Empty)
            {
                _fetchRequest = UnityWebRequest.Get($"{SIMPLE_TEXTS_SHEET_URL}&access_token={_token}");
                _fetchRequest.SendWebRequest().completed += (simpleTextResponse) =>
                {
                    // Any code other than 200 fails the download. Only 401 is treated as an
                    // invalid token.
                    bool isTokenValid = _fetchRequest.responseCode == 200;

                    if (isTokenValid) 
                    {

                        try
                        {
                            Debug.Log("Parsing simple data");
                            // Type 0 fills the simple dictionary. On a parse failure the request
                            // is cleared so IsFetching turns false and a later FetchData can run.
                            // The exception is then rethrown out of the completion handler, and
                            // the composed sheet is never requested.
                            ProcessData(_fetchRequest.downloadHandler.text, 0);
                            Debug.Log("Parse  simple texts data completed");
                        }
                        catch (Exception)
                        {
                            _fetchRequest = null;
                            throw;
                        }

                        // The composed request reuses _fetchRequest, keeping IsFetching true
                        // between the two downloads so no second fetch can overlap.
                        _fetchRequest = UnityWebRequest.Get($"{COMPOSED_TEXTS_SHEET_URL}&access_token={_token}");
                        _fetchRequest.SendWebRequest().completed += (composedTextResponse) =>
                        {
                            // Reuses the flag captured from the outer handler; the composed answer
                            // is judged on its own code.
                            isTokenValid = _fetchRequest.responseCode == 200;

                            if (isTokenValid)
                            {
                                try
                                {
                                    Debug.Log("Parsing composed data...");
                                    ProcessData(_fetchRequest.downloadHandler.text, 1);
                                    Debug.Log("Composed texts data parsing completed");

                                    // The flag and event are set before _fetchRequest is cleared,
                                    // so OnFetchCompleted handlers still see IsFetching as true.
                                    _isFetched = true;
                                    OnFetchCompleted?.Invoke();
                                }
                                catch (Exception)
                                {
                                    _fetchRequest = null;
                                    throw;
                                }

                                _fetchRequest = null;
                            }
                            else 
                            {
                                long composedResponseCode = _fetchRequest.responseCode;
                                _fetchRequest = null;
                                if (composedResponseCode == 401)
                                {
                                    // After the refresh, a 401 here restarts from the simple
                                    // sheet, so the simple data is downloaded and parsed again.
                                    RefreshToken(true);
                                }
                                else
                                {
                                    // The Resources CSVs then replace both dictionaries, including
                                    // the simple texts already parsed from the network.
                                    ProcessOfflineData();
                                    _isFetched = true;
                                    OnFetchCompleted?.Invoke();
                                }
                            }
                        };


                    }
                    else 
                    {
                        // Same handling as for the composed sheet: a 401 refreshes and retries,
                        // and any other code loads the Resources CSVs and completes.
                        long simpleResponseCode = _fetchRequest.responseCode;
                        _fetchRequest = null;
                        if (simpleResponseCode == 401)
                        {
                            RefreshToken(true);
                        }
                        else
                        {
                            ProcessOfflineData();
                            _isFetched = true;
                            OnFetchCompleted?.Invoke();
                        }
                    }
                };
            }
            else
            {
                RefreshToken(true);
            }
        }

        /// <summary>
        /// Reads both JSON release files, reading the composed one only after the simple one
        /// succeeds. Only if both reads succeed does it replace the dictionaries and set IsFetched;
        /// otherwise the dictionaries are untouched. OnFetchCompleted is not raised.
        /// </summary>
        public static bool FetchFromLastReleaseFile()
        {
            Debug.Log("Trying to fetch from last released file");

            string composedRawFile = string.Empty;

            string simpleRawFile = FileManager.ReadFile(TEXTS_PROD_OFFLINE_FOLDER_PATH, SIMPLE_TEXTS_PROD_OFFLINE_PATH, out bool operationSucceded);

            if (operationSucceded)
            {
                composedRawFile = FileManager.ReadFile(TEXTS_PROD_OFFLINE_FOLDER_PATH, COMPOSED_TEXTS_PROD_OFFLINE_PATH, out operationSucceded);
            }

            //Both files where read successfully from last update
            if (operationSucceded)
            {
                // JsonUtility matches the simpleTexts and composedTexts field names, the same ones
                // UpdateReleaseTextsFile writes.
                SimpleTextsStructure simpleTextStructure = JsonUtility.FromJson<SimpleTextsStructure>(simpleRawFile);
                ComposedTextsStructure composedTextStructure = JsonUtility.FromJson<ComposedTextsStructure>(composedRawFile);

                SetDictionaries(simpleTextStructure.simpleTexts, composedTextStructure.composedTexts);
                _isFetched = true;

            }


            return operationSucceded;


        }

        /// <summary>
        /// Writes both arrays as JSON, writing the composed file only if the simple write
        /// succeeded. It then replaces the dictionaries and sets IsFetched whatever the write
        /// result; the return value reports only the writes.
        /// </summary>
        public static bool UpdateReleaseTextsFile(TextTranslatorEntity[] simpleEntities, TextTranslatorComposedEntity[] composedEntities)
        {
            SimpleTextsStructure simpleTextStructure = new SimpleTextsStructure() { simpleTexts = simpleEntities };
            ComposedTextsStructure composedTextStructure = new ComposedTextsStructure() { composedTexts = composedEntities };
            string rawSimpleText = JsonUtility.ToJson(simpleTextStructure);
            string rawComposedText = JsonUtility.ToJson(composedTextStructure);

            FileManager.WriteFile(TEXTS_PROD_OFFLINE_FOLDER_PATH, SIMPLE_TEXTS_PROD_OFFLINE_PATH, rawSimpleText, out bool operationSucceded);

            if (operationSucceded)
            {
                FileManager.WriteFile(TEXTS_PROD_OFFLINE_FOLDER_PATH, COMPOSED_TEXTS_PROD_OFFLINE_PATH, rawComposedText, out operationSucceded);
            }

            SetDictionaries(simpleEntities, composedEntities);
            _isFetched = true;
            return operationSucceded;
        }

        /// <summary>
        /// Posts the stored refresh credentials and keeps the returned access token. On success
        /// with autoFetch it starts FetchData. On a network or HTTP error it loads the Resources
        /// CSVs, sets IsFetched and raises OnFetchCompleted, whatever autoFetch is.
        /// </summary>
        public static void RefreshToken(bool autoFetch = false)
        {

            //No refresh if already requesting
            if (_tokenRequest != null)
            {
                // A call made while a refresh is pending is dropped, its autoFetch flag included.
                return;
            }

            Debug.Log("Refreshing token..");

            WWWForm form = new WWWForm();


            form.AddField(GRANT_TYPE, REFRESH_TOKEN);
            form.AddField("client_id", CLIENT_ID);
            form.AddField("client_secret", CLIENT_SECRET);
            form.AddField("grant_type", GRANT_TYPE);

            UnityWebRequest refreshTokenRequest = UnityWebRequest.Post(REFRESH_TOKEN_URL, form);
            // Stored before sending so IsRefreshingToken is true and FetchData returns early until
            // the answer is handled.
            _tokenRequest = refreshTokenRequest;


            refreshTokenRequest.SendWebRequest().completed += (requestResponse) =>
            {
                if (!_tokenRequest.isNetworkError && !_tokenRequest.isHttpError)
                {

                    try
                    {
                        // JsonUtility maps the answer's keys onto the RefreshTokenResponse field
                        // names.
                        RefreshTokenResponse refreshTokenResponse = JsonUtility.FromJson<RefreshTokenResponse>(_tokenRequest.downloadHandler.text);
                        // expires_in is not used. The token is kept until a fetch gets a 401
                        // answer.
                        _token = refreshTokenResponse.access_token;
                        // Cleared before FetchData is called, since FetchData returns at once
                        // while _tokenRequest is set.
                        _tokenRequest = null;
                        Debug.Log("Token refreshed");

                        if (autoFetch)
                        {
                            FetchData();
                        }
                    }
                    catch
                    {
                        Debug.LogError("Invalid format error in refresh token response.., response text can not be mapped with refresh token response type");
                    }
                }
                else
                {
                    _tokenRequest = null;
                    ProcessOfflineData();
                    _isFetched = true;
                    OnFetchCompleted?.Invoke();

                }
            };


        }

        /// <summary>
        /// Empties both dictionaries without touching IsFetched or any pending request.
        /// </summary>
        public static void ClearData() 
        {
            TextTranslationDictionary.TextTranslations.Clear();
            TextTranslationComposedDictionary.TextTranslations.Clear();
        }

        #endregion

        #region Data processing
        private static void ProcessOfflineData()
        {

            Debug.Log("Processing offline");


            TextAsset simpleTextsOfflineData = Resources.Load<TextAsset>(SIMPLE_TEXTS_DEV_OFFLINE_PATH);
            TextAsset composedTextsOfflineData = Resources.Load<TextAsset>(COMPOSED_TEXTS_DEV_OFFLINE_PATH);

            // Simple texts go first, then composed; each ProcessData call clears only its own
            // dictionary.
            ProcessData(simpleTextsOfflineData.text, 0);
            ProcessData(composedTextsOfflineData.text, 1);


        }

        /// <summary>
        /// dictionaryType 0 fills the simple dictionary; any other value fills the composed one.
        /// The target is cleared first, so an exception part-way leaves it partially filled. Rows
        /// are split on '\n' or "\r\n" and fields by SplitFields, and row 0 is a header and skipped.
        /// </summary>
        private static void ProcessData(string responseData, int dictionaryType)
        {
            string[] response = responseData.Replace("\r\n", "\n").Split('\n');

            string[] register = null;

            if (dictionaryType == 0)
            {
                TextTranslationDictionary.TextTranslations.Clear();

                for (int j = 1; j < response.Length; j++)
                {
                    register = SplitFields(response[j]);

                    // Rows with five fields or fewer are ignored, which covers blank lines (one
                    // empty field). Rows with six to thirteen fields throw, and rows with fourteen
                    // or more are loaded.
                    if (register.Length > 5)
                    {
                        if(register.Length < 14)
                        {
                            // For rows from index 3 on, the message also names the previous row's
                            // id, taken by a plain comma split that ignores quotes.
                            throw new Exception($"Corrumpt register at simple text with id: {register[0]}, at row: {j}{(j > 2 ? " after id: " + response[j - 1].Split(',')[0] : "")}");
                        }

                        // Rows with an empty id are skipped. For a repeated id, the first row wins
                        // and later ones are ignored without error.
                        if (register[0] != string.Empty && !TextTranslationDictionary.TextTranslations.ContainsKey(register[0]))
                        {
                            // Column 2 is not read and keySearch is left empty. baskTraduction and
                            // microBaskText come from columns 12 and 13, after the other columns.
                            TextTranslatorEntity entity = new TextTranslatorEntity()
                            {
                                id = register[0],
                                audio = register[1],
                                keySearch = string.Empty,
                                catTraduction = register[3],
                                castTraduction = register[4],
                                engTraduction = register[5],
                                baskTraduction = register[12],
                                microCatText = register[6],
                                microCastText = register[7],
                                microEngText = register[8],
                                microBaskText = register[13],
                                audioTet = register.Length > 9 ? register[9] : "",
                                audioSuperTet = register.Length > 10 ? register[10] : "",
                                audioSuperMegaTet = register.Length > 11 ? register[11] : "",
                            };
                            TextTranslationDictionary.TextTranslations.Add(register[0], entity);
                        }
                    }
                }
            }
            else
            {
                TextTranslationComposedDictionary.TextTranslations.Clear();

                for (int j = 1; j < response.Length; j++)
                {
                    register = SplitFields(response[j]);



                    // Composed rows need more than four fields to be considered. The ten-field
                    // check runs only after the id checks, so a short row with an empty or
                    // repeated id is skipped instead of throwing.
                    if (register.Length > 4)
                    {

                        if (register[0] != string.Empty && !TextTranslationComposedDictionary.TextTranslations.ContainsKey(register[0]))
                        {
                            if (register.Length < 10) 
                            {
                                throw new Exception($"Corrumpt register at composed text with id: {register[0]}");
                            }
                            // Columns map in order, except baskTraduction at 8, after the three
                            // micro texts, and microBaskText at 9.
                            TextTranslatorComposedEntity entity = new TextTranslatorComposedEntity()
                            {
                                id = register[0],
                                scene = register[1],
                                catTraduction = register[2],
                                castTraduction = register[3],
                                engTraduction = register[4],
                                baskTraduction = register[8],
                                microCatText = register[5],
                                microCastText = register[6],
                                microEngText = register[7],
                                microBaskText = register[9],
                            };
                            TextTranslationComposedDictionary.TextTranslations.Add(register[0], entity);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits a CSV row on the commas outside quotes. A field that starts with a quote is read
        /// up to its closing quote, without the quotes, and "" inside it stands for one quote.
        /// </summary>
        private static string[] SplitFields(string row)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;

            for (int i = 0; i < row.Length; i++)
            {
                // Inside quotes a doubled quote emits one quote, e.g. the row "a ""b"",c",d gives
                // the fields a "b",c and d.
                if (row[i] == '"' && quoted && i + 1 < row.Length && row[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (row[i] == '"' && (quoted || field.Length == 0))
                {
                    quoted = !quoted;
                }
                else if (row[i] == ',' && !quoted)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(row[i]);
                }
            }
            // The last field is added after the loop, so n unquoted commas give n + 1 fields and
            // an empty row gives one empty field.
            fields.Add(field.ToString());

            return fields.ToArray();
        }

        /// <summary>
        /// Clears both dictionaries, then adds each entity under its id. A null array leaves that
        /// dictionary empty, and a repeated id makes Dictionary.Add throw, leaving the dictionaries
        /// partly filled.
        /// </summary>
        private static void SetDictionaries(TextTranslatorEntity[] simpleEntities, TextTranslatorComposedEntity[] composedEntities) 
        {
            ClearData();

            if (simpleEntities != null) 
            {
                for (int i = 0; i < simpleEntities.Length; i++)
                {
                    TextTranslationDictionary.TextTranslations.Add(simpleEntities[i].id, simpleEntities[i]);
                }
            }

            if (composedEntities != null) 
            {
                for (int i = 0; i < composedEntities.Length; i++)
                {
                    TextTranslationComposedDictionary.TextTranslations.Add(composedEntities[i].id, composedEntities[i]);
                }
                
            }
           
        }
       
        #endregion

        #region Public classes
        public delegate void VoidDelegate();

        /// <summary>
        /// Raised when FetchData or RefreshToken finishes loading, either from the network or from
        /// the Resources CSVs.
        /// </summary>
        public static event VoidDelegate OnFetchCompleted;
        #endregion

        #region Private classes

        [Serializable]
        private struct SimpleTextsStructure
        {
            public TextTranslatorEntity[] simpleTexts;
        }

        [Serializable]
        private struct ComposedTextsStructure
        {
            public TextTranslatorComposedEntity[] composedTexts;
        }

        /// <summary>
        /// Field names match the keys of the token answer; only access_token is read afterwards.
        /// </summary>
        private struct RefreshTokenResponse
        {
            public string access_token;
            public int expires_in;
            public string scope;
            public string token_type;
        }
        #endregion

        #endregion
    }
}
