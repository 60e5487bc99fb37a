/*
 * Keyed store of values of any type, handed by Quest.Initialize to every node it reaches, so those
 * nodes share one set of variables.
 */
using System.Collections.Generic;

namespace ElleLia.Core.Quests.Data
{
    public class QuestsVariablesController
    {
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();

        public QuestsVariablesController()
        {
        }

        public bool Add<TVariable>(string p_key, TVariable p_variable)
        {
            // A duplicate key is refused and the stored value kept.
            if (Exists(p_key))
            {
                return false;
            }

            _variables.Add(p_key, p_variable);
            return true;
        }

        public bool Remove(string p_key)
        {
            if (!Exists(p_key))
            {
                // A missing key counts as already removed.
                return true;
            }

            return _variables.Remove(p_key);
        }

        public bool Exists(string p_key)
        {
            return _variables.ContainsKey(p_key);
        }

        public TVariable Get<TVariable>(string p_key)
        {
            if (!Exists(p_key))
            {
                return default;
            }

            // The cast throws if the stored value is not exactly TVariable; a missing key yields
            // default, e.g. 0 for int.
            return (TVariable) _variables[p_key];
        }
    }
}
