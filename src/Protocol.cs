/*
 * Wraps the game's HTTP calls as request objects that NetworkMgr runs one at a time as Unity
 * coroutines. Each APIReq subclass builds its URL, mostly from ServerConfigure's app-server base,
 * and sends a GET or a form POST. It then turns the reply into a typed APIRes subclass with
 * Newtonsoft.Json and hands it to onResult before calling onFinished. Network failures and parse
 * failures both come back as a response whose errorMsg is set, so callers check IsSuccess and
 * GetErrorMessage rather than catching exceptions. The plain classes are JSON shapes for reply
 * payloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Phonics
{
    
    /// <summary>
    /// Holds version strings for the pc, android and ios builds, each defaulting to "0.0.0" until
    /// set, each paired with a _dsc text, plus one general dscrptn string.
    /// </summary>
    public class CnttVer
	{
		public string pc = "0.0.0";
		public string pc_dsc = "";
		public string android = "0.0.0";
		public string android_dsc = "";
		public string ios = "0.0.0";
		public string ios_dsc = "";
		public string dscrptn = "";
	}

	/// <summary>
	/// One entry of NoticeRes.notice_list; the fields start as empty strings, so a key absent from
	/// the JSON leaves "" rather than null.
	/// </summary>
	public class NoticeInfo
	{
		public string regDate = string.Empty;
		public string subject = string.Empty;
		public string contents = string.Empty;
	}

	/// <summary>
	/// Three display strings, each starting empty so a value that is never set reads as "" rather
	/// than null.
	/// </summary>
	public class UserInfo
	{
		public string academyName = string.Empty;
		public string className = string.Empty;
		public string userName = string.Empty;
	}

	/// <summary>
	/// One entry of RetrieveDataRes.save_data_list, pairing a save code with its data string;
	/// Newtonsoft fills it from JSON keys matching the field names.
	/// </summary>
	public class SaveData
	{
		public string saveCode = string.Empty;
		public string saveData = string.Empty;
	}

    #region [ NetworkManager ]  

    #region [ LogMgr ]   
    /// <summary>
    /// Only Error does anything: it writes the message to the Unity console through Debug.Log.
    /// </summary>
    public class LogMgr : MonoBehaviour
    {
        public void Create()
        {
        }
        public void Delete()
        {
        }
        public void Error(string errorMsg)
        {
            Debug.Log(errorMsg);
        }

    }
    #endregion   //...End of [ LogMgr ]  

    #region [ WebMgr ]  
    /// <summary>
    /// Runs queued APIReq coroutines strictly one after another, in the order they were sent. The
    /// only state is the pending queue and the handle of the running coroutine. A request starts
    /// either straight from SendAPIReq or from the per-frame Update poll once the previous request
    /// has called its onFinished.
    /// </summary>
    public class NetworkMgr : MonoBehaviour
	{   // Common requests
        /// <summary>
        /// Pending requests; the head is dequeued at the moment it starts, so the running request
        /// is no longer counted here.
        /// </summary>
        private Queue<APIReq> _apiRequests = new Queue<APIReq>();
        /// <summary>
        /// Handle of the request coroutine now running; null means the manager is idle and may
        /// start the next queued request.
        /// </summary>
        private Coroutine _corAPIRequest;

        public void Create()
        {
        }
        /// <summary>
        /// Drops both the running request and all pending ones; none of them will reach their
        /// onResult.
        /// </summary>
        public void Delete()
        {
            ClearAPIReq();
        }

		/// <summary>
		/// True while anything is queued or running. For example, an empty queue with a coroutine
		/// still awaiting its reply still returns true, and it only turns false once onFinished has
		/// cleared the handle.
		/// </summary>
		public bool IsAPIProgress()
		{
            if (_apiRequests.Count <= 0 && _corAPIRequest == null)
                return false;
            
            return true;            
		}
			
		/// <summary>
		/// Enqueues first, then tries to start; if a request is already running this one just
		/// waits, and Update picks it up later.
		/// </summary>
		public void SendAPIReq(APIReq req)
		{
            _apiRequests.Enqueue(req);
            TryAPIRequest();
		}

        /// <summary>
        /// Stopping comes before clearing so that a running request is halted too, not only the
        /// waiting ones.
        /// </summary>
        public void ClearAPIReq()
        {            
            StopAPIRequest();
            _apiRequests.Clear();
        }

        /// <summary>
        /// The null check on the handle is what keeps it to one request at a time; calling this
        /// while busy does nothing.
        /// </summary>
        private void TryAPIRequest()
        {
            if (_apiRequests.Count > 0 && _corAPIRequest == null)
            {
                // Each Send yields on SendWebRequest before it can finish, so StartCoroutine
                // returns and this handle is stored before the onFinished lambda later sets it
                // back to null and frees the slot.
                _corAPIRequest = StartCoroutine(_apiRequests.Dequeue().Send(() =>
                {
                    _corAPIRequest = null;
                }));
            }
        }

        /// <summary>
        /// A coroutine halted by StopCoroutine never reaches its onFinished, so the handle has to
        /// be cleared here or TryAPIRequest would treat the manager as busy forever.
        /// </summary>
        private void StopAPIRequest()
        {
            if (_corAPIRequest != null)
            {
                StopCoroutine(_corAPIRequest);
                _corAPIRequest = null;
            }
        }

        /// <summary>
        /// Polls every frame so the next queued request starts within a frame of the previous one
        /// finishing; this only happens while the component is enabled.
        /// </summary>
        private void Update()
        {
            TryAPIRequest();
        }
        
    }
    #endregion   //...End of [ WebMgr ]  
    #endregion   //...End of [ NetworkManager ]  
    
	///////////////////////////////////////////////////////////////////////////////
	//
	#region [ User Functions ]   // User Functions

    #region [ Request ]  

    #region [ APIReq ]  
    public abstract class APIReq
    {
        /// <summary>
        /// Receives this request and its typed response, success or failure; it is called before
        /// onFinished, so IsAPIProgress still reports true inside the handler.
        /// </summary>
        public System.Action<APIReq, APIRes> onResult;

        /// <summary>
        /// The returned coroutine must call onFinished when it ends; if it does not, NetworkMgr
        /// keeps its handle and no further queued request ever starts.
        /// </summary>
        public abstract IEnumerator Send(System.Action onFinished);
    }
    #endregion   //...End of [ APIReq ]  

    #region [ APIRes ]   
    public abstract class APIRes
    {
        /// <summary>
        /// Set locally when the transport fails or the reply cannot be parsed; empty means nothing
        /// went wrong on the client side.
        /// </summary>
        public string errorMsg = string.Empty;

        /// <summary>
        /// The base check looks only at the local error; the subclasses in this file also require
        /// the server's return_cd.
        /// </summary>
        public virtual bool IsSuccess()
        {
            return string.IsNullOrEmpty(errorMsg);
        }

        public virtual string GetErrorMessage()
        {
            return errorMsg;
        }
    }
    #endregion   //...End of [ APIRes ]  
        
    #region [ NoticeReq ]   
    public class NoticeReq : APIReq
    {
        public string userId;
        public string userPwd;

        /// <summary>
        /// Sends a GET to the app server's /board/notice path and reports one of three outcomes
        /// through onResult: the parsed NoticeRes, a parse failure or a transport failure. The
        /// userId and userPwd fields are not added to the request.
        /// </summary>
        public override IEnumerator Send(System.Action onFinished)
        {
            string uri = ServerConfigure.GetCurrentAppServerIP() + "/board/notice";

            using (UnityWebRequest req = UnityWebRequest.Get(uri))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                // Any result other than Success, such as a connection error or an HTTP error
                // status, goes to the else branch with req.error as the message.
                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;
                        // The body bytes are decoded with Encoding.Default and parsed. A body that
                        // is not JSON matching NoticeRes throws and lands in the catch below.
                        NoticeRes res = JsonConvert.DeserializeObject<NoticeRes>(Encoding.Default.GetString(result));
                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        // The exception message becomes errorMsg, so the caller sees a parse
                        // failure the same way as a network error, through IsSuccess returning
                        // false.
                        NoticeRes res = new NoticeRes
                        {
                            errorMsg = ex.Message,
                        };
                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    NoticeRes res = new NoticeRes
                    {
                        errorMsg = req.error,
                    };
                    onResult?.Invoke(this, res);
                }
            }

            // Runs after the using block has disposed the request, on every path, which is what
            // lets NetworkMgr start the next request.
            onFinished?.Invoke();
        }
    }
    #endregion   //...End of [ NoticeReq ]   

    #region [ MasterConfigReq ]   
    /// <summary>
    /// Fetches the master config from GetMasterConfigURI instead of the app server, so unlike most
    /// requests here it does not need server addresses to be known already.
    /// </summary>
    public class MasterConfigReq : APIReq
    {
        public override IEnumerator Send(System.Action onFinished)
        {
            string uri = ServerConfigure.GetMasterConfigURI();

            // Logs the URI, the result code, the raw JSON and any parse error at the numbered
            // steps below.
            Debug.Log("Protocol.Send.MasterConfigReq.0  uri: " + uri);

            // The form is left empty, so the POST carries no fields.
            WWWForm form = new WWWForm();            
            using (UnityWebRequest req = UnityWebRequest.Post(uri, form))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                Debug.Log("Protocol.Send.MasterConfigReq.1  req.result: " + req.result);

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;
                        string jsonResult = Encoding.Default.GetString(result);
                        Debug.Log("Protocol.Send.MasterConfigReq.1.1  jsonResult: " + jsonResult);

                        MasterConfigRes res = JsonConvert.DeserializeObject<MasterConfigRes>(jsonResult);
                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        Debug.Log("Protocol.Send.MasterConfigReq.2  try...catch  errorMsg: " + ex.Message);

                        MasterConfigRes res = new MasterConfigRes
                        {
                            errorMsg = ex.Message,
                        };
                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    MasterConfigRes res = new MasterConfigRes
                    {
                        errorMsg = req.error,
                    };
                    onResult?.Invoke(this, res);
                }
            }

            onFinished?.Invoke();
        }
    }
    #endregion   //...End of [ MasterConfigReq ]  

    #region [ MasterConfigBufferReq ]   
    /// <summary>
    /// Same flow and response type as MasterConfigReq, but the URL comes from the value saved in
    /// PlayerPrefs rather than the built-in address.
    /// </summary>
    public class MasterConfigBufferReq : APIReq
    {
        public override IEnumerator Send(System.Action onFinished)
        {
            string uri = ServerConfigure.GetMasterConfigBufferURI();

            WWWForm form = new WWWForm();            
            using (UnityWebRequest req = UnityWebRequest.Post(uri, form))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;
                        MasterConfigRes res = JsonConvert.DeserializeObject<MasterConfigRes>(Encoding.Default.GetString(result));
                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        MasterConfigRes res = new MasterConfigRes
                        {
                            errorMsg = ex.Message,
                        };
                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    MasterConfigRes res = new MasterConfigRes
                    {
                        errorMsg = req.error,
                    };
                    onResult?.Invoke(this, res);
                }
            }

            onFinished?.Invoke();
        }
    }
    #endregion   //...End of [ MasterConfigBufferReq ]   
      
    #region [ LogInReq ]   
    /// <summary>
    /// Posts user_id and user_pwd as form fields to the app server's /login/login path; the reply
    /// is parsed into LogInRes, whose authKey field comes from the JSON.
    /// </summary>
    public class LogInReq : APIReq
    {
        public string userId;
        public string userPwd;

        public override IEnumerator Send(System.Action onFinished)
        {
			string uri = ServerConfigure.GetCurrentAppServerIP() + "/login/login";

            Debug.Log("Protocol.Send.0  uri: " + uri);

            WWWForm form = new WWWForm();
            form.AddField("user_id", userId);
            form.AddField("user_pwd", userPwd);
            using (UnityWebRequest req = UnityWebRequest.Post(uri, form))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;
                        string jsonResult = Encoding.Default.GetString(result);

                        LogInRes res = JsonConvert.DeserializeObject<LogInRes>(jsonResult);
                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        LogInRes res = new LogInRes
                        {
                            errorMsg = ex.Message
                        };
						Debug.Log("LogInReq.Send.1  try...catch  ex.Message: " + ex.Message);                        

                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    LogInRes res = new LogInRes
                    {
                        errorMsg = req.error,
                    };
                    onResult?.Invoke(this, res);
                }
            }

            onFinished?.Invoke();
        }
    }
    #endregion   //...End of [ LogInReq ]  

    #region [ RetrieveStarPointReq ]   
    /// <summary>
    /// Sends a GET with auth_key in the query string. The reply's starPoint is an int, so a value
    /// that Newtonsoft cannot convert to an int fails the parse and arrives as errorMsg.
    /// </summary>
    public class RetrieveStarPointReq : APIReq
    {
        public string authKey;

        public override IEnumerator Send(System.Action onFinished)
        {
			string uri = ServerConfigure.GetCurrentAppServerIP() + "/point/retrieveStarPoint?auth_key=" + authKey;

            using (UnityWebRequest req = UnityWebRequest.Get(uri))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;

                        string jsonResult = Encoding.Default.GetString(result);
                        RetrieveStarPointRes res = JsonConvert.DeserializeObject<RetrieveStarPointRes>(jsonResult);

                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        RetrieveStarPointRes res = new RetrieveStarPointRes
                        {
                            errorMsg = ex.Message,
                        };
                        Debug.Log("RetrieveStarPointReq.Send.1  try...catch  ex.Message: " + ex.Message);

                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    RetrieveStarPointRes res = new RetrieveStarPointRes
                    {
                        errorMsg = req.error,
                    };
                    Debug.Log("RetrieveStarPointReq.Send.2 try...catch  req.error: " + req.error);
                    onResult?.Invoke(this, res);
                }
            }

            onFinished?.Invoke();
        }
    }
    #endregion   //...End of [ RetrieveStarPointReq ]  

    #region [ SaveStarPointReq ]   
    /// <summary>
    /// Sends both auth_key and star_point in the query string of a GET; starPoint is sent as a
    /// string, while RetrieveStarPointRes reads it back as an int.
    /// </summary>
    public class SaveStarPointReq : APIReq
    {
        public string authKey;
        public string starPoint;

        public override IEnumerator Send(System.Action onFinished)
        {
			string uri = ServerConfigure.GetCurrentAppServerIP() + "/point/saveStarPoint?auth_key=" + authKey + "&star_point=" + starPoint;
            using (UnityWebRequest req = UnityWebRequest.Get(uri))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;
                        SaveStarPointRes res = JsonConvert.DeserializeObject<SaveStarPointRes>(Encoding.Default.GetString(result));

                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        SaveStarPointRes res = new SaveStarPointRes
                        {
                            errorMsg = ex.Message,
                        };
                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    SaveStarPointRes res = new SaveStarPointRes
                    {
                        errorMsg = req.error,
                    };
                    onResult?.Invoke(this, res);
                }
            }

            onFinished?.Invoke();
        }
    }
    #endregion   //...End of [ SaveStarPointReq ]  

    #region [ UnitListAPIData ]   
    /// <summary>
    /// Top of a nested tree: each unit holds genres, each genre holds categories and each category
    /// holds curriculum entries. Every list starts empty, so a missing array key gives an empty
    /// list rather than null.
    /// </summary>
    public class UnitListAPIData : TableDataBase
    {
        public List<UnitAPIData> unit_array = new List<UnitAPIData>();
    }
    #endregion   //...End of [ UnitListAPIData ]   

    #region [ UnitAPIData ]   
    /// <summary>
    /// One unit: its id, display name and spell text, plus its genres.
    /// </summary>
    public class UnitAPIData : TableDataBase
    {
        public string id;
        public string dp_name;
        public string spell;

        public List<GenreAPIData> genre_array = new List<GenreAPIData>();
    }
    #endregion   //...End of [ UnitAPIData ]   
    
    #region [ GenreAPIData ]   
    /// <summary>
    /// One genre, with a type string and its categories.
    /// </summary>
    public class GenreAPIData : TableDataBase
    {
        public string id;
        public string type;
        public List<CategoryAPIData> category_array = new List<CategoryAPIData>();
    }
    #endregion   //...End of [ GenreAPIData ]  
    
    #region [ CategoryAPIData ]   
    /// <summary>
    /// One category. Its idx is an int, so the JSON value must convert to a number, while the other
    /// identifiers are strings.
    /// </summary>
    public class CategoryAPIData : TableDataBase
    {
        public int idx;
        public string id;
        public string dp_name;
        public string tag_name;
        public string spell;

        public List<CurriculumAPIData> curriculum_array = new List<CurriculumAPIData>();
    }
    #endregion   //...End of [ CategoryAPIData ]   

    #region [ CurriculumAPIData ]   
    /// <summary>
    /// A leaf entry of the tree, with no children of its own.
    /// </summary>
    public class CurriculumAPIData : TableDataBase
    {
        public int idx;
        public string type;
        public string dp_name;
        public string spell;        
    }
    #endregion   //...End of [ CurriculumAPIData ]   

    #region [ SaveContentsDataReq ]   
    /// <summary>
    /// Posts auth_key and contents_data as form fields to /main/saveContentsData and logs the raw
    /// reply before parsing it into SaveContentsDataRes.
    /// </summary>
    public class SaveContentsDataReq : APIReq
    {
        public string authKey;
        public string contents_data;

        public override IEnumerator Send(System.Action onFinished)
        {
            string uri = ServerConfigure.GetCurrentAppServerIP() + "/main/saveContentsData";

            WWWForm form = new WWWForm();
            form.AddField("auth_key", authKey);
            form.AddField("contents_data", contents_data);            

            using (UnityWebRequest req = UnityWebRequest.Post(uri, form))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;
                        string jsonResult = Encoding.Default.GetString(result);
                        Debug.Log("SaveContentsDataReq.Send.1  jsonResult: " + jsonResult);

                        SaveContentsDataRes res = JsonConvert.DeserializeObject<SaveContentsDataRes>(jsonResult);
                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        SaveContentsDataRes res = new SaveContentsDataRes
                        {
                            errorMsg = ex.Message
                        };
                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    SaveContentsDataRes res = new SaveContentsDataRes
                    {
                        errorMsg = req.error,
                    };
                    onResult?.Invoke(this, res);
                }
            }

            onFinished?.Invoke();
        }
    }
    #endregion   //...End of [ SaveContentsDataReq ]  

    #region [ RetrieveDataReq ]   
    /// <summary>
    /// Sends a GET with auth_key in the query string to /main/retrieveData; the reply's
    /// save_data_list holds SaveData entries.
    /// </summary>
    public class RetrieveDataReq : APIReq
    {
        public string authKey;

        public override IEnumerator Send(System.Action onFinished)
        {
			string uri = ServerConfigure.GetCurrentAppServerIP() + "/main/retrieveData?auth_key=" + authKey;

            using (UnityWebRequest req = UnityWebRequest.Get(uri))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;
                        RetrieveDataRes res = JsonConvert.DeserializeObject<RetrieveDataRes>(Encoding.Default.GetString(result));

                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        RetrieveDataRes res = new RetrieveDataRes
                        {
                            errorMsg = ex.Message,
                        };
                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    RetrieveDataRes res = new RetrieveDataRes
                    {
                        errorMsg = req.error,
                    };
                    onResult?.Invoke(this, res);
                }
            }

            onFinished?.Invoke();
        }
    }
	#endregion   //...End of [ RetrieveDataReq ]  
      
    #region [ SaveDataReq ]   
    /// <summary>
    /// Posts auth_key, save_code and save_data as form fields to /main/savedata; the form keys use
    /// underscores, while the C# fields are camelCase.
    /// </summary>
    public class SaveDataReq : APIReq
    {
        public string authKey;
        public string saveCode;
        public string saveData;

        public override IEnumerator Send(System.Action onFinished)
        {
			string uri = ServerConfigure.GetCurrentAppServerIP() + "/main/savedata";

            WWWForm form = new WWWForm();
            form.AddField("auth_key", authKey);
            form.AddField("save_code", saveCode);
            form.AddField("save_data", saveData);            

            using (UnityWebRequest req = UnityWebRequest.Post(uri, form))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;
                        SaveDataRes res = JsonConvert.DeserializeObject<SaveDataRes>(Encoding.Default.GetString(result));

                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        SaveDataRes res = new SaveDataRes
                        {
                            errorMsg = ex.Message
                        };
                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    SaveDataRes res = new SaveDataRes
                    {
                        errorMsg = req.error,
                    };
                    onResult?.Invoke(this, res);
                }
            }

            onFinished?.Invoke();
        }
    }
    #endregion   //...End of [ SaveDataReq ]  

    #region [ SavePlayLctnReq ]   
    /// <summary>
    /// Posts auth_key and play_lctn to /main/savePlayLctn, and logs the value sent and each
    /// outcome.
    /// </summary>
    public class SavePlayLctnReq : APIReq
    {
        public string authKey;
        public string playLctn;

        public override IEnumerator Send(System.Action onFinished)
        {
            string uri = ServerConfigure.GetCurrentAppServerIP() + "/main/savePlayLctn";

            WWWForm form = new WWWForm();
            form.AddField("auth_key", authKey);
            form.AddField("play_lctn", playLctn);
            Debug.Log("SavePlayLctnReq  playLctn: " + playLctn);
            using (UnityWebRequest req = UnityWebRequest.Post(uri, form))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;
                        SavePlayLctnRes res = JsonConvert.DeserializeObject<SavePlayLctnRes>(Encoding.Default.GetString(result));
                        Debug.Log("SavePlayLctnReq.result is success.  res: " + res);

                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        SavePlayLctnRes res = new SavePlayLctnRes
                        {
                            errorMsg = ex.Message
                        };

                        Debug.Log("SavePlayLctnReq.result is Success  but try...catch  errorMsg: " + res.errorMsg);
                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    SavePlayLctnRes res = new SavePlayLctnRes
                    {
                        errorMsg = req.error,
                    };
                    Debug.Log("SavePlayLctnReq.result is error.  errorMsg: " + res.errorMsg);
                    onResult?.Invoke(this, res);
                }
            }

            onFinished?.Invoke();
        }
    }
    #endregion   //...End of [ SavePlayLctnReq ]

    #region [ LoadPlayLctnReq ]   
    /// <summary>
    /// Sends a GET with only auth_key in the query string to /main/loadPlayLctn; the stored value
    /// returns in LoadPlayLctnRes.playLctn.
    /// </summary>
    public class LoadPlayLctnReq : APIReq
    {
        public string authKey;
        public string latestUnit;

        public override IEnumerator Send(System.Action onFinished)
        {
            string uri = ServerConfigure.GetCurrentAppServerIP() + "/main/loadPlayLctn?auth_key=" + authKey;

            using (UnityWebRequest req = UnityWebRequest.Get(uri))
            {
                // Request and wait for the desired page.
                yield return req.SendWebRequest();

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        byte[] result = req.downloadHandler.data;
                        string jsonResult = Encoding.Default.GetString(result);
                        Debug.Log("Protocol.Send.LoadPlayLctnReq.1.1  jsonResult: " + jsonResult);

                        LoadPlayLctnRes res = JsonConvert.DeserializeObject<LoadPlayLctnRes>(jsonResult);
                        onResult?.Invoke(this, res);
                    }
                    catch (Exception ex)
                    {
                        LoadPlayLctnRes res = new LoadPlayLctnRes
                        {
                            errorMsg = ex.Message,
                        };
                        Debug.Log("LoadPlayLctnReq.result is Success  but try...catch  errorMsg: " + res.errorMsg);

                        onResult?.Invoke(this, res);
                    }
                }
                else
                {
                    LoadPlayLctnRes res = new LoadPlayLctnRes
                    {
                        errorMsg = req.error,
                    };
                    Debug.Log("LoadPlayLctnReq.result is error.  errorMsg: " + res.errorMsg);
                    onResult?.Invoke(this, res);
                }
            }

            onFinished?.Invoke();
        }
    }
    #endregion   //...End of [ LoadPlayLctnReq ]

    #endregion   //...End of [ Request ]  

    #region [ Response ]   

    #region [ NoticeRes ]   
    /// <summary>
    /// Success requires both no local error and a server code of SUCC. notice_list has no
    /// initializer, so it stays null when the reply omits it; check it before iterating.
    /// </summary>
    public class NoticeRes : APIRes
	{
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;

		public List<NoticeInfo> notice_list;

		public override bool IsSuccess()
		{
			if (!string.IsNullOrEmpty(errorMsg))
				return false;

            // The comparison ignores case but needs the whole code to match: "succ" gives true,
            // while "SUCCESS" or a missing return_cd (left as "") gives false.
            return return_cd.ToUpper().Equals("SUCC");
        }

        /// <summary>
        /// A local error takes precedence; only when the request itself went through does the
        /// server's return_msg explain the failure.
        /// </summary>
        public override string GetErrorMessage()
        {
			if (!string.IsNullOrEmpty(errorMsg))
				return errorMsg;

            return return_msg;
		}
	}
    #endregion   //...End of [ NoticeRes ]  

    #region [ MasterConfigRes ]   
    /// <summary>
    /// Same success and message rules as the other responses; the payload goes into masterconfig,
    /// which stays null if the reply has no such key.
    /// </summary>
    public class MasterConfigRes : APIRes
    {
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;

        public DataMgr.MasterConfig masterconfig;

        public override bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return false;

            return return_cd.ToUpper().Equals("SUCC");
        }

        public override string GetErrorMessage()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return errorMsg;

            return return_msg;
        }
    }
    #endregion   //...End of [ MasterConfigRes ] 

    #region [ LogInRes ]   
    /// <summary>
    /// authKey starts empty, so a reply without it leaves "" rather than null.
    /// </summary>
    public class LogInRes : APIRes
    {
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;
        public string authKey = string.Empty;
        
        public override bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return false;

            return return_cd.ToUpper().Equals("SUCC");
        }

        public override string GetErrorMessage()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return errorMsg;

            return return_msg;
        }
    }
	#endregion   //...End of [ LogInRes ]   

    #region [ RetrieveStarPointRes ]   
    /// <summary>
    /// starPoint defaults to 0 when the reply omits it, which looks the same as a real score of
    /// zero; check IsSuccess first.
    /// </summary>
    public class RetrieveStarPointRes : APIRes
    {
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;
        public int starPoint;
                
        public override bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return false;

            return return_cd.ToUpper().Equals("SUCC");
        }

        public override string GetErrorMessage()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return errorMsg;

            return return_msg;
        }
    }
    #endregion   //...End of [ RetrieveStarPointRes ]   

    #region [ SaveStarPointRes ]   
    /// <summary>
    /// Carries only the server's code and message.
    /// </summary>
    public class SaveStarPointRes : APIRes
    {
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;
        
        public override bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return false;

            return return_cd.ToUpper().Equals("SUCC");
        }

        public override string GetErrorMessage()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return errorMsg;

            return return_msg;
        }
    }
    #endregion   //...End of [ SaveStarPointRes ]  

    #region [ SaveContentsDataRes ]  
    /// <summary>
    /// Carries only the server's code and message.
    /// </summary>
    public class SaveContentsDataRes : APIRes
    {
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;        
        
        public override bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return false;

            return return_cd.ToUpper().Equals("SUCC");
        }

        public override string GetErrorMessage()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return errorMsg;

            return return_msg;
        }
    }
    #endregion   //...End of [ SaveContentsDataRes ]   

    #region [ RetrieveDataRes ]   
    public class RetrieveDataRes : APIRes
    {
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;
		/// <summary>
		/// save_data_list has no initializer and stays null when the reply omits it.
		/// </summary>
		public List<SaveData> save_data_list;

        public override bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return false;

            return return_cd.ToUpper().Equals("SUCC");
        }

        public override string GetErrorMessage()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return errorMsg;

            return return_msg;
        }
    }
    #endregion   //...End of [ RetrieveDataRes ]  

    #region [ SaveDataRes ]   
    /// <summary>
    /// Carries only the server's code and message.
    /// </summary>
    public class SaveDataRes : APIRes
    {
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;

        public override bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return false;

            return return_cd.ToUpper().Equals("SUCC");
        }

        public override string GetErrorMessage()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return errorMsg;

            return return_msg;
        }
    }
    #endregion   //...End of [ SaveDataRes ]  

    #region [ SavePlayLctnRes ]   
    /// <summary>
    /// Carries only the server's code and message.
    /// </summary>
    public class SavePlayLctnRes : APIRes
    {
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;

        public override bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return false;

            return return_cd.ToUpper().Equals("SUCC");
        }

        public override string GetErrorMessage()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return errorMsg;

            return return_msg;
        }
    }
    #endregion   //...End of [ SavePlayLctnRes ]

    #region [ LoadPlayLctnRes ]   
    public class LoadPlayLctnRes : APIRes
    {
        public string return_cd = string.Empty;
        public string return_msg = string.Empty;
        /// <summary>
        /// Left as "" when the reply omits playLctn.
        /// </summary>
        public string playLctn = string.Empty;

        public override bool IsSuccess()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return false;

            return return_cd.ToUpper().Equals("SUCC");
        }

        public override string GetErrorMessage()
        {
            if (!string.IsNullOrEmpty(errorMsg))
                return errorMsg;

            return return_msg;
        }
    }
    #endregion   //...End of [ LoadPlayLctnRes ]   

    #endregion   //...End of [ Response ]  
    #endregion   //...End of [ User Functions ]   
}
