/*
 * Entry point that decodes its arguments and starts the service setup.
 */
using System;
using System.Text;

namespace FxCloudMonitorSetup
{
    class Program
    {
        /// <summary>
        /// Acts only when exactly four arguments are given and the fourth is exactly "1"; any other
        /// input exits without output.
        /// </summary>
        static void Main(string[] args)
        {
            //安装与启动
            //第一个参数：服务名称
            //第二个参数：服务对应的程序名
            //第三个参数：服务相对于BaseDirectory的路径
            //第四个参数：1-启动

            if (args.Length == 4)
            {
                // The first three arguments are Base64-encoded UTF-8 text, so names and paths
                // containing spaces or non-ASCII characters each arrive as a single token.
                string serviceName = Encoding.UTF8.GetString(Convert.FromBase64String(args[0]));
                string fileName = Encoding.UTF8.GetString(Convert.FromBase64String(args[1]));
                string servicePath = Encoding.UTF8.GetString(Convert.FromBase64String(args[2]));
                string state = args[3];

                if (state == "1")
                {
                    DoFunction function = new DoFunction();
                    function.StartService(serviceName, fileName, servicePath);
                }
            }
        }
    }
}
