namespace DorviRel.Contract
{
    /// <summary>
    /// 日志监控
    /// </summary>
    public interface IWatcher
    {
        /// <summary>
        /// 初始化日志目录
        /// </summary>
        void initLogs(string[] brokerNames);

        /// <summary>
        /// 加载其它
        /// </summary>
        void LoadOther();

        /// <summary>
        /// 开启监控
        /// </summary>
        void startWatcher();

        /// <summary>
        /// 关闭监控
        /// </summary>
        void Dispose();
    }
}
