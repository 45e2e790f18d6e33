/*
 * Sends user login and account requests and delivers each server reply as a ReturnModel to a
 * callback. There are two login paths. UserLogin posts form fields through the shared
 * SyncHttpHelper. UserLogin2 posts a LoginModel object through WebLoginHttpHelper, whose base
 * address comes from the environment's WebLoginApi setting. GetUserAccount and GetLookOverCount
 * send only a user key as a query parameter to the same helper as UserLogin.
 */
using System;
using System.Collections.Generic;
using QuaraTor;
using HttpUtils = QuaraTor.HttpUtils;
using DorviRel.Model;
using DorviRel.API.Model;

namespace DorviRel.API.User
{
    /// <summary>
    /// 内网登录API
    /// </summary>
    public class UserLoginApi
    {
        private static volatile UserLoginApi _instance = null;

        private static readonly object lockHelper = new object();

        private UserLoginApi() { }

        public static UserLoginApi CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new UserLoginApi();
                    }
                }
            }
            return _instance;
        }

        
        /// <summary>
        /// The form keys username, userpwd and ClientIp are the field names the endpoint receives,
        /// so renaming a key changes the request. YPCUserLoginModel is passed only as the type
        /// argument of the form post.
        /// </summary>
        public void UserLogin(string LoginName, string Password,string ClientIp,Action<ReturnModel> CallBack)
        {
            Dictionary<string, string> dicparam = new Dictionary<string, string>()
            {
                {"username",LoginName},
                {"userpwd",Password},
                {"ClientIp",ClientIp}
            };

            HttpUtils.SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpPostByForm<YPCUserLoginModel>(@"/ServiceWareInfo/GetInNetUserInfo", dicparam, CallBack, false);

        }

        public void UserLogin2(string LoginName, string Password, Action<ReturnModel> CallBack)
        {
            // terminal is always sent as the fixed value "fx", whoever calls.
            LoginModel loginParam = new LoginModel()
            {
                loginName=LoginName,
                password=Password,
                terminal="fx"
            };

            HttpUtils.WebLoginHttpHelper<ReturnModel>.CreateInstance(null).ASyncHttpPost<LoginModel>(@"/Account/ValidateUserPassword", loginParam, CallBack, false);
        }

        public void GetUserAccount(string userKey, Action<ReturnModel> CallBack)
        {
            SyncRequestParam httpparam = new SyncRequestParam();
            httpparam.SetParam("userKey", userKey);

            HttpUtils.SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpGet(@"/UserInfo/GetAccount", httpparam, CallBack, false);
        }


        /// <summary>
        /// Same request shape as GetUserAccount; only the path differs.
        /// </summary>
        public void GetLookOverCount(string userKey, Action<ReturnModel> CallBack)
        {
            SyncRequestParam httpparam = new SyncRequestParam();
            httpparam.SetParam("userKey", userKey);

            HttpUtils.SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpGet(@"/UserInfo/GetLookOverCount", httpparam, CallBack, false);
        }
    }
}
