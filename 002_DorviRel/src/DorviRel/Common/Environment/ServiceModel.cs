using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaraTor;
using Newtonsoft.Json;

namespace DorviRel.Common.Environment
{
    /// <summary>
    /// Service host record with one language, product, environment and version number, together
    /// with the servers for that combination. It is a plain settable model, so Newtonsoft.Json can
    /// fill it through this parameterless constructor.
    /// </summary>
    public class ServiceModel
    {
        /// <summary>
        /// 网址
        /// </summary>
        public string BaseHost { get; set; }

        /// <summary>
        /// 语种
        /// </summary>
        public string LangName { get; set; }
        /// <summary>
        /// 语种id
        /// </summary>
        public int LangId { get; set; }

        /// <summary>
        /// 产品id
        /// </summary>
        public int ProductId { get; set; }

        /// <summary>
        /// 环境id
        /// </summary>
        public int EnvId { get; set; }
        /// <summary>
        /// 版本id
        /// </summary>
        public int VersionNo { get; set; }

        /// <summary>
        /// 服务器地址
        /// </summary>
        public List<Service>ServiceInfos { get; set; }

        /// <summary>
        /// Public parameterless constructor used when creating from JSON. ServiceInfos stays null
        /// until it is assigned, not an empty list.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ServiceModel()
        {

        }
    }

    /// <summary>
    /// One server entry. IP and Host are separate fields; Host may hold a domain name or an IP.
    /// </summary>
    public class Service
    {
        /// <summary>
        /// 服务id
        /// </summary>
        public int ServiceId { get; set; }
        /// <summary>
        /// ip
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 域名或ip
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// 主机描述
        /// </summary>
        public string HostDesc { get; set; }
    }

}
