/*
 * Records one error with its date, message, name and numeric type. The class only stores these
 * values; the meaning of ErrType's numbers is not defined here.
 */
using System;

namespace DorviRel.Model
{
    public class ErrorLogModel
    {
        #region Model
        private DateTime _errdate;
        private string _errmsg;
        private string _errname;
        /// <summary>
        /// A plain int, so any number is accepted; nothing restricts it to a set of known values.
        /// </summary>
        private int _errtype;
        public DateTime ErrDate
        {
            set { _errdate = value; }
            get { return _errdate; }
        }
        public string ErrMsg
        {
            set { _errmsg = value; }
            get { return _errmsg; }
        }
        public string ErrName
        {
            set { _errname = value; }
            get { return _errname; }
        }
        public int ErrType
        {
            set { _errtype = value; }
            get { return _errtype; }
        }
        #endregion Model
    }
}
