using System.IO;

namespace WSFXCloudService
{
    /// <summary>
    /// 终端搜索用到的注册表项和目录名
    /// </summary>
    public static class SystemStaticInfo
    {
        /// <summary>
        /// 卸载信息注册表路径
        /// </summary>
        public const string UninstallRegPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// 显示名称
        /// </summary>
        public const string RegDisKey = "DisplayName";

        /// <summary>
        /// 安装目录
        /// </summary>
        public const string RegPathKey = "InstallLocation";

        /// <summary>
        /// 终端的日志目录
        /// </summary>
        public const string LogPath = "logs";

        /// <summary>
        /// 漫游数据目录下存放各终端数据目录的文件夹
        /// </summary>
        public static readonly string AppPath = Path.Combine("MetaQuotes", "Terminal");

        /// <summary>
        /// 终端目录中记录来源的文件名 (内容以经纪商名称结尾)
        /// </summary>
        public const string IniLogSearchKey = "origin";

        /// <summary>
        /// 本地数据目录下的程序文件夹
        /// </summary>
        public const string FXCloudLocalPath = "BrabeRio Wealth";

        /// <summary>
        /// 记录终端的本地数据库
        /// </summary>
        public const string LocalDatabaseName = "userlocal.db";
    }
}
