/*
 * Collects named query parameters for the HTTP helpers. Either member creates the dictionary on
 * first use.
 */
using System.Collections.Generic;

namespace QuaraTor
{
    public class SyncRequestParam
    {
        private Dictionary<string, object> _dicparams;
        public Dictionary<string, object> GetParams
        { get {
                if (_dicparams == null)
                {
                    _dicparams = new Dictionary<string, object>();

                }
                return _dicparams;
            } }

        public void SetParam(string key, object value)
        {
            if (_dicparams == null)
            {
                _dicparams = new Dictionary<string, object>();

            }
            // Dictionary.Add throws on a repeated or null key, so each parameter name can be set
            // only once per instance.
            _dicparams.Add(key, value);
        }
    }
}
