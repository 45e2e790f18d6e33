/*
 * Requests a desktop login QR code and checks its scan status over HTTP. A single lazily created
 * instance is shared through CreateInstance, which uses double-checked locking. Each method builds
 * its request data, hands it with the caller's callback to an HTTP helper, and returns nothing;
 * the ReturnModel reaches the caller only through that callback. The two status methods send the
 * same "key" parameter but use different URLs and different helpers.
 */
using DorviRel.Model;
using QuaraTor;
using QuaraTor.HttpUtils;
using System;
using DorviRel.Common;
using DorviRel.Model.QRCode;

namespace DorviRel.API.APIQRCode
{
    public class FXQRCodeApi
    {
        /// <summary>
        /// Volatile, so a thread that reads the field outside the lock sees either null or a fully
        /// constructed instance.
        /// </summary>
        static volatile FXQRCodeApi _instance = null;

        static readonly object lockhelper = new object();

        private FXQRCodeApi() { }

        /// <summary>
        /// 获取FXQRCodeApi实例
        /// </summary>
        /// <returns></returns>
        public static FXQRCodeApi CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockhelper)
                {
                    // Checked again inside the lock: two threads can both pass the outer check,
                    // and only the first one to enter creates the instance.
                    if (_instance == null)
                    {
                        _instance = new FXQRCodeApi();
                    }
                }
            }

            return _instance;
        }

        /// <summary>
        /// 获取登录二维码
        /// </summary>
        /// <param name="version"></param>
        /// <param name="CallBack"></param>
        public void GetQRCode(string version, Action<ReturnModel> CallBack)
        {
            LoginQRCodePostModel postModel = new LoginQRCodePostModel();
            postModel.productType = FXProductType.DesktopEvaluation;
            postModel.clientType = FXClientType.Desktop;
            // Combines two addresses as "A(B)": StaticVariable.IP outside the parentheses and the
            // address from ComGetIP inside them.
            postModel.clientIp = string.Format("{0}({1})", StaticVariable.IP, ComGetIP.CreateInstance().QueryAddressIP());
            postModel.deviceID = StaticVariable.DeviceId;
            postModel.version = version;
            // The response goes to CallBack rather than to this method's caller.
            MasterHttpHelper<ReturnModel>.CreateInstance(null).ASyncHttpPost(APIClient.Default.GetLoginQRCodeUrl, postModel, CallBack);
        }

        public void GetQRCodeStatus(string key, Action<ReturnModel> CallBack)
        {
            SyncRequestParam paradic = new SyncRequestParam();
            paradic.SetParam("key", key);
            MasterHttpHelper<ReturnModel>.CreateInstance(null).ASyncHttpGet(APIClient.Default.GetLoginQRCodeStatusUrl, paradic, CallBack);
        }

        /// <summary>
        /// Same request as GetQRCodeStatus, but sent through WebLoginHttpHelper to
        /// GetLoginQRCodeStatusUrl2.
        /// </summary>
        public void GetQRCodeStatus2(string key, Action<ReturnModel> CallBack)
        {
            SyncRequestParam paradic = new SyncRequestParam();
            paradic.SetParam("key", key);
            WebLoginHttpHelper<ReturnModel>.CreateInstance(null).ASyncHttpGet(APIClient.Default.GetLoginQRCodeStatusUrl2, paradic, CallBack);
        }
    }
}
