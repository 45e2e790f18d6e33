/*
 * Plain data record for a broker: numeric id, short and full names, a logo string and numeric
 * status, with no logic; its implicit parameterless constructor meets LiteDbUtils' class, new()
 * constraint.
 */
namespace DorviRel.Model.Broker
{
    public class BrokerModel
    {
        public int masterBrokerId { get; set; }
        
        public string brokerName { get; set; }
        
        public string brokerFullName { get; set; }
        
        /// <summary>
        /// logo图片
        /// </summary>
        public string logo { get; set; }
        
        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }
    }
}
