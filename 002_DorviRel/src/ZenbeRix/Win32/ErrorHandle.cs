using System;
using DorviRel.API.Ocs;

namespace FenroDex
{
    /// <summary>
    /// 错误处理: 上报到云端, 等到云端应答(或请求失败)才返回, 进程结束前也能送达
    /// </summary>
    public class ErrorHandle
    {
        public static void ShowError(Exception ex)
        {
            OCSErrorApi.CreateInstance().SyncPostError(ex);
        }
    }
}
