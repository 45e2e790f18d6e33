/*
 * Response envelope handed to every callback in the API classes shown: a code and subCode, a
 * message, a body of any type, and optional paging data.
 */
using Newtonsoft.Json.Linq;

namespace DorviRel.Model
{
    public class ReturnModel
    {
        private string _code;
        private string _message;
        /// <summary>
        /// Typed as object, so callers must cast or convert the body to the shape a given request
        /// returns.
        /// </summary>
        private object _bodyMessage;
        /// <summary>
        /// The count and paging fields are nullable, so an unset value stays null instead of
        /// reading as 0.
        /// </summary>
        private long? _requestLine;
        private int? _PageIndex;
        private int? _PageSize;
        private int? _Total;
        /// <summary>
        /// Kept as a separate string alongside code, so callers can compare the two independently.
        /// </summary>
        private string _subCode;
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }

        public string message
        {
            get { return _message; }
            set { _message = value; }
        }

        public object bodyMessage
        {
            get { return _bodyMessage; }
            set { _bodyMessage = value; }
        }

        public long? requestLine
        {
            get { return _requestLine; }
            set { _requestLine = value; }
        }

        public int? PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        public int? PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        public int? Total
        {
            get { return _Total; }
            set { _Total = value; }
        }

        public string subCode
        {
            get { return _subCode; }
            set { _subCode = value; }
        }
    }
}
