/*
 * Stored record that holds the base service address, kept under Id "1".
 */
namespace DorviRel.LocalDB.Model.ServiceVer
{
    public class ServiceVer : BaseModel
    {
        /// <summary>
        /// 基础服务地址
        /// </summary>
        public string BaseServiceAddr { get; set; }
    }
}
