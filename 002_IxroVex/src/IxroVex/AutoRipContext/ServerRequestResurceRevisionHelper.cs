using System.Collections.Generic;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Counts the requests made per server resource, so an answer can be matched with the latest
    /// request (answers of older revisions are stale).
    /// </summary>
    public class ServerRequestResurceRevisionHelper
    {
        private readonly Dictionary<string, int> _revisions = new Dictionary<string, int>();
        private readonly bool _startAtOne;

        /// <param name="startAtOne">true: a new resource starts at revision 1, otherwise at 0.</param>
        public ServerRequestResurceRevisionHelper(bool startAtOne)
        {
            _startAtOne = startAtOne;
        }

        public void AddResource(string resource)
        {
            _revisions[resource] = _startAtOne ? 1 : 0;
        }

        /// <summary>
        /// The current revision of the resource; -1 for an unknown one.
        /// </summary>
        public int GetRevision(string resource)
        {
            int revision;
            return _revisions.TryGetValue(resource, out revision) ? revision : -1;
        }

        public void ResetRevisions()
        {
            foreach (string resource in new List<string>(_revisions.Keys))
            {
                AddResource(resource);
            }
        }
    }
}
