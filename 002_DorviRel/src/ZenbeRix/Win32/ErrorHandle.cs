using System;
using DorviRel.Model;
using QuaraTor;
using QuaraTor.HttpUtils;

namespace FenroDex
{
    /// <summary>
    /// 错误处理: 上报到云端, 等到云端应答(或请求失败)才返回, 进程结束前也能送达
    /// </summary>
    public class ErrorHandle
    {
        public static void ShowError(Exception ex)
        {
            try
            {
                MasterHttpHelper<ReturnModel>.CreateInstance(null).SyncHttpPost(@"/WSOCSErrorInfo/PostOCSError", new ErrorLogModel()
                {
                    ErrDate = DateTime.Now,
                    ErrType = 7,      //ErrType枚举中为外部API错误
                    ErrMsg = ex.ToString(),
                    ErrName = ex.Message
                }, null);
            }
            catch (QuaraTorException) { }
        }
    }
}
