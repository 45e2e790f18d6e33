/*
 * Holds process-wide login session values and client settings as static properties that any code
 * can read or assign. Each property is backed by a private static field with no lock and no
 * validation. Login-related values start empty, null or zero until something assigns them, and the
 * class has no reset, so each value stays until its next assignment.
 * SavePathFunc.GetAudioDirectory reads FXCode, so setting FXCode changes where audio files are
 * stored. The remaining members are fixed texts and web addresses whose defaults a caller may
 * replace at run time.
 */
namespace DorviRel.Common
{
    public static class StaticVariable
    {
        /// <summary>
        /// Starts as an empty string rather than null, so string calls on Uid work before any
        /// assignment. Use string.IsNullOrEmpty to tell whether it has been set.
        /// </summary>
        private static string _uid = "";
        /// <summary>
        /// 当前登录uid
        /// </summary>
        public static string Uid
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _uid; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _uid = value; }
        }

        /// <summary>
        /// Also starts empty, not null. PassWord, Account and userKey differ: they stay null until
        /// assigned.
        /// </summary>
        private static string _uname = "";
        /// <summary>
        /// 当前登录用户名
        /// </summary>
        public static string UName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _uname; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _uname = value; }
        }

        /// <summary>
        /// Null until assigned. Once set, the value stays in this static field for the life of the
        /// process or until it is overwritten.
        /// </summary>
        private static string _pwd;
        /// <summary>
        /// 登录成功密码
        /// </summary>
        public static string PassWord
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _pwd; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _pwd = value; }
        }

        /// <summary>
        /// Nullable with a default of 0, not null, so GetAudioDirectory then uses folder "0". Only
        /// an explicit null makes it fall back to the date folder. Reading .Value throws when it
        /// has been set to null.
        /// </summary>
        private static long? _fxCode = 0;
        /// <summary>
        /// 登陆成功返回的房间号
        /// </summary>
        public static long? FXCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _fxCode; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _fxCode = value; }
        }

        /// <summary>
        /// Null before assignment, so callers must check it before string operations such as
        /// Length.
        /// </summary>
        private static string _account;
        /// <summary>
        /// 返回的用户账号手机号
        /// </summary>
        public static string Account
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _account; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _account = value; }
        }

        private static string _key;
        /// <summary>
        /// 返回key
        /// </summary>
        public static string userKey
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _key; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _key = value; }
        }

        /// <summary>
        /// A plain flag, false by default. The class does not tie it to Account, so it is set
        /// separately from that value.
        /// </summary>
        private static bool _isAccountEmpty = false;
        /// <summary>
        /// 是否为空
        /// </summary>
        public static bool IsAccountEmpty
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _isAccountEmpty; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _isAccountEmpty = value; }
        }

        /// <summary>
        /// This and the next three web address properties start null, so they hold nothing until
        /// assigned.
        /// </summary>
        private static string _officialWebURL;
        /// <summary>
        /// 官方网站地址
        /// </summary>
        public static string OfficialWebsite
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _officialWebURL; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _officialWebURL = value; }
        }

        /// <summary>
        /// 注册地址
        /// </summary>
        private static string _officialWebURLRegister;
        /// <summary>
        /// 官方网站注册地址
        /// </summary>
        public static string OfficialWebRegister
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _officialWebURLRegister; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _officialWebURLRegister = value; }
        }

        /// <summary>
        /// 忘记密码
        /// </summary>
        private static string _officialWebURLForgetPwd;
        /// <summary>
        /// 官方网站忘记密码地址
        /// </summary>
        public static string OfficialWebForgetPwd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _officialWebURLForgetPwd; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _officialWebURLForgetPwd = value; }
        }

        /// <summary>
        /// 添加账户
        /// </summary>
        private static string _officialWebURLAddAccount;
        /// <summary>
        /// 官方网站添加账户地址
        /// </summary>
        public static string OfficialWebsiteAddAccount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _officialWebURLAddAccount; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _officialWebURLAddAccount = value; }
        }

        /// <summary>
        /// Api URL前缀
        /// </summary>
        private static string _apiPrefix;
        /// <summary>
        /// Api URL前缀
        /// </summary>
        public static string ApiPrefix
        {
            // Null until assigned. String concatenation treats null as empty, so appending a path
            // to an unset prefix yields just the path.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _apiPrefix; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _apiPrefix = value; }
        }

        /// <summary>
        /// 用户默认头像
        /// </summary>
        private static string _defaultHead = "Image/Head.png";
        /// <summary>
        /// 用户默认头像
        /// </summary>
        public static string Login_DefaultHead
        {
            // The default is the relative path Image/Head.png with a forward slash, not an
            // absolute file path; how it resolves depends on the code that loads it.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _defaultHead; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _defaultHead = value; }
        }

        /// <summary>
        /// Defaults to 300. The unit is set by whatever consumes ItemTimerSpan, and nothing here
        /// limits the range, so zero or negative values are accepted.
        /// </summary>
        private static double _itemTimerSpan = 300;
        public static double ItemTimerSpan
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _itemTimerSpan; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _itemTimerSpan = value; }
        }

        /// <summary>
        /// A public, non-readonly array of three text entries. Any caller can replace both the
        /// array reference and each element, and readers see such changes at once.
        /// </summary>
        public static string[] Rules = new string[]
        {
            "大数据：金融市场的大数据研发模型，让预见化繁为简，让投资者更加有的放矢。",
            "多品种：外汇巨鳄集大数据预测模型之大成，不仅可以预测外汇市场，更涵盖石油、黄金、白银的预测走势。",
            "客户系统：条理清晰。客户端风格简洁大气。个人中心：授权查询，投资策略。多窗口实时交互。通讯，投资日志。",
        };

        /// <summary>
        /// Starts with a fixed address, unlike the other web address properties, so it holds a
        /// value before any assignment. Setting it replaces the default for the rest of the
        /// process.
        /// </summary>
        private static string _tradingExpertUrl = "https://trade.portal.example/";
        public static string TradingExpertUrl
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _tradingExpertUrl; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _tradingExpertUrl = value; }
        }

        /// <summary>
        /// Also has a built-in default address, here with a query string already attached. Further
        /// parameters therefore have to be joined with an ampersand rather than a question mark.
        /// </summary>
        private static string _superviseQueryUrl = "http://www.portal.example/jrjz?type=3";
        public static string SuperviseQueryUrl
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _superviseQueryUrl; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _superviseQueryUrl = value; }
        }

        /// <summary>
        /// ViewResult, HelpUrl and HistoryLogUrl start null and only store and return whatever text
        /// is assigned.
        /// </summary>
        private static string _viewResult;
        public static string ViewResult
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _viewResult; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _viewResult = value; }
        }

        private static string _helpUrl;
        public static string HelpUrl
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _helpUrl; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _helpUrl = value; }
        }

        private static string _historyLogUrl;
        public static string HistoryLogUrl
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _historyLogUrl; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _historyLogUrl = value; }
        }

        /// <summary>
        /// Starts as an empty string like Uid and UName, so an unset value is empty rather than
        /// null.
        /// </summary>
        private static string _serviceName = "";
        /// <summary>
        /// 产品代码
        /// </summary>
        public static string ServiceName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _serviceName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _serviceName = value; }
        }

        /// <summary>
        /// Null until assigned. Nothing here links it to GlobalUtils.QueryAddressIP, so it holds an
        /// address only if some caller copies one in.
        /// </summary>
        private static string _ip;
        /// <summary>
        /// IP
        /// </summary>
        public static string IP
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _ip; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _ip = value; }
        }

        /// <summary>
        /// Null until assigned. The class does not generate or persist a device id, so its value
        /// lasts only for the current process.
        /// </summary>
        private static string _deviceid;
        /// <summary>
        /// 设备号
        /// </summary>
        public static string DeviceId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _deviceid; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _deviceid = value; }
        }
    }
}
