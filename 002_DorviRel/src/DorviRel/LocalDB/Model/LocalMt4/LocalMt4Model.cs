using System;

namespace DorviRel.LocalDB.Model.LocalMt4
{
    /// <summary>
    /// A trading terminal entry and where its log file lives on this machine.
    /// </summary>
    public class LocalMt4Model : BaseModel
    {
        /// <summary>
        /// Mt4ID
        /// </summary>
        public String Uid { get; set; }

        /// <summary>
        /// Mt4 客户端名称
        /// </summary>
        public String Mt4Name { get; set; }

        /// <summary>
        /// 本地文件路径
        /// </summary>
        public String LogPath { get; set; }
    }
}
