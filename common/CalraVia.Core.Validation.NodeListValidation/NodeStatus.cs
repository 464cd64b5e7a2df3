using System.Collections.Generic;

namespace CalraVia.Core.Validation.NodeListValidation
{
    /// <summary>
    /// The validation result of one tree node. Internal errors come from the node's full check
    /// and are kept until the next full check (ResetAll); dependent errors are recomputed by
    /// every check (ResetDependent).
    /// </summary>
    public class NodeStatus
    {
        private readonly Dictionary<string, string> _internalErrors = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _dependentErrors = new Dictionary<string, string>();
        private readonly List<string> _warnings = new List<string>();

        /// <summary>
        /// The error messages, internal first.
        /// </summary>
        public List<string> Errors
        {
            get
            {
                List<string> errors = new List<string>(_internalErrors.Values);
                errors.AddRange(_dependentErrors.Values);
                return errors;
            }
        }

        public List<string> Warnings
        {
            get { return _warnings; }
        }

        /// <summary>
        /// Records the error of the item id (e.g. a property id); a later one replaces it.
        /// </summary>
        public void AddErrorInternal(string id, string message)
        {
            _internalErrors[id] = message;
        }

        /// <summary>
        /// The error recorded for the item id, if any.
        /// </summary>
        internal bool TryGetError(string id, out string message)
        {
            return _internalErrors.TryGetValue(id, out message) || _dependentErrors.TryGetValue(id, out message);
        }

        public void ResetAll()
        {
            _internalErrors.Clear();
            _dependentErrors.Clear();
            _warnings.Clear();
        }

        public void ResetDependent()
        {
            _dependentErrors.Clear();
        }
    }
}
