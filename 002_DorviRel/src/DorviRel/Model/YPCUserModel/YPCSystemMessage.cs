/*
 * Pairs an integer Kind and a text Description with a nested YPCSystemMessageUserInf Context.
 */
namespace DorviRel.Model.YPCUserModel
{
    /// <summary>
    /// 用于返回的内容信息
    /// </summary>
    public class YPCSystemMessage
    {
        private int _Kind;
        public int Kind
        {
            get { return _Kind; }
            set { _Kind = value; }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// No constructor creates Context, so it stays null until assigned, and readers should
        /// null-check it.
        /// </summary>
        private YPCSystemMessageUserInf _Context;
        public YPCSystemMessageUserInf Context
        {
            get { return _Context; }
            set { _Context = value; }
        }
    }
}
