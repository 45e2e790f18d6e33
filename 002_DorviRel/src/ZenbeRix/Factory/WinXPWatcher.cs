namespace ZenbeRix.Factory
{
    /// <summary>
    /// winXP类: 与win7相同, 先注册表, 再程序目录
    /// </summary>
    public class WinXPWatcher : Win7Watcher
    {
    }
}
