namespace WSFXCloudService.Model
{
    /// <summary>
    /// 注册表卸载项
    /// </summary>
    public class RegModel
    {
        /// <summary>
        /// 注册表项名称
        /// </summary>
        public string KeyName { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisName { get; set; }

        /// <summary>
        /// 安装目录
        /// </summary>
        public string InstallPath { get; set; }
    }
}
