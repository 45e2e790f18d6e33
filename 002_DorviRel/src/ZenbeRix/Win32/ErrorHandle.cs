using System;
using DorviRel.API.Ocs;

namespace FenroDex
{
    /// <summary>
    /// 错误处理: 上报到云端
    /// </summary>
    public class ErrorHandle
    {
        public static void ShowError(Exception ex)
        {
            OCSErrorApi.CreateInstance().PostError(ex);
        }
    }
}
