/*
 * Shared serializable base that supplies the string Id every stored model inherits.
 */
using LiteDB;
using System;

namespace DorviRel.LocalDB.Model
{
    [Serializable]
    public class BaseModel
    {
        /// <summary>
        /// 每个类都有的Id属性，作为主键，不需要创建模型类再次创建
        /// </summary>
        public string Id { get; set; }
    }
}
