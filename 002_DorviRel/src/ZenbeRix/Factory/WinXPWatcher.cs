namespace ZenbeRix.Factory
{
    /// <summary>
    /// winXP类
    /// </summary>
    public class WinXPWatcher : BaseWatcher
    {
        /// <summary>
        /// 初始化logs: 先注册表, 再程序目录
        /// </summary>
        public override void initLogs(string[] bNs)
        {
            SearchByRegedit(bNs);
            SearchByApp();
        }
    }
}
