/*
 * Holds a fixed set of short store names as static read-only properties, each getter returning the
 * same string literal every time. The values are bare names with no directory or ".db" extension,
 * and their mixed case is kept as written, as in "chatItem".
 */
using DorviRel.LocalDB;

namespace DorviRel.LocalDB
{
    /// <summary>
    /// 本地数据库管理
    /// </summary>
    public static class LocalDBManager
    {
        /// <summary>
        /// Read-only properties rather than const fields, so callers read the value at run time and
        /// a changed literal takes effect without recompiling them.
        /// </summary>
        public static string UserDB
        {
            get
            {
                return "userlocal";
            }
        }

        public static string NotificationDB
        {
            get
            {
                return "notification";
            }
        }

        public static string ChatDB
        {
            get
            {
                return "chat";
            }
        }

        public static string ExpressionDB
        {
            get
            {
                return "expression";
            }
        }
        public static string MallUserDB
        {
            get
            {
                return "malluserlocal";
            }
        }
        public static string ChatItemDB
        {
            get
            {
                return "chatItem";
            }
        }
        public static string GroupUserDB
        {
            get
            {
                return "groupuserlocal";
            }
        }
        public static string FileDB
        {
            get
            {
                return "filelocal";
            }
        }
        public static string BrokerMallDB
        {
            get
            {
                return "brokerMall";
            }
        }
        public static string AgentMallDB
        {
            get
            {
                return "agentMall";
            }
        }
        public static string SettingDB
        {
            get
            {
                // The value is "settingMall", not a name built from the property name.
                return "settingMall";
            }
        }



    }
}
