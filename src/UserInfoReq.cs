/*
 * Fetches the current user's info from the app server with an HTTP GET and reports it through
 * onResult as a UserInfoRes. The auth key travels as a query parameter. A transport failure or an
 * unparsable body produces a UserInfoRes whose errorMsg holds the reason, so callers check
 * IsSuccess rather than null. onFinished is called last, after the request has been disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text;

namespace Phonics
{
    public class UserInfoReq : APIReq
    {
        public string authKey;

        public override IEnumerator Send(Action onFinished)
        {
            // The key is appended as is, with no URL escaping.
            var url = ServerConfigure.GetCurrentAppServerIP() + "/user/userInfo?auth_key=" + authKey;

            using (var req = UnityWebRequest.Get(url))
            {
                yield return req.SendWebRequest();

                // Any result other than Success lands here, and the body is not read.
                if (req.result != UnityWebRequest.Result.Success)
                {
                    var errorRes = new UserInfoRes();
                    errorRes.errorMsg = req.error;
                    Debug.Log("UserInfoReq.Send.2  try...catch  req.error: " + req.error);
                    onResult?.Invoke(this, errorRes);
                }
                else
                {
                    try
                    {
                        var jsonBytes  = req.downloadHandler.data;
                        var jsonResult = System.Text.Encoding.Default.GetString(jsonBytes);
                        Debug.Log("Protocol.Send.UserInfoReq.1.1  jsonResult: " + jsonResult);
                        var t_jRoot = JsonConvert.DeserializeObject<UserInfoRes>(jsonResult);
                        {
                            onResult?.Invoke(this, t_jRoot);
                        }
                    }
                    catch(Exception ex)
                    {
                        Debug.Log("UserInfoReq.Send.1  try...catch  ex.Message: " + ex.Message);

                        var errorRes = new UserInfoRes();
                        errorRes.errorMsg = ex.Message;
                        onResult?.Invoke(this, errorRes);
                    }
                }
            }

            onFinished?.Invoke();
        }
    }
}
