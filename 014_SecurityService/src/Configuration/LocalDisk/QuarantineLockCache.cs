/*
 * Keeps a persisted map from an id to an original file path, held in one lazily created shared
 * instance. Add and Remove change the map under a static lock and save the whole object to LiteDB
 * each time, and Get returns null for an unknown id.
 */
using System.Collections.Generic;
using Utilizr;
using LiteDB;
using SecurityService;
using SecurityService.Configuration.LocalDisk;

namespace SecurityService.Configuration.LocalDisk
{
    internal class QuarantineLockCache
    {
        private static QuarantineLockCache _instance;
        public static QuarantineLockCache Instance => _instance ??= new QuarantineLockCache();

        private static readonly object LOCK = new object();

        [BsonField("MovedPaths")]
        private Dictionary<string, string> _movedPaths = [];

        private QuarantineLockCache()
        {
        }

        internal void Add(string id, string originalPath)
        {
            lock (LOCK)
            {
                // Adding an existing id overwrites its path rather than throwing.
                _movedPaths[id] = originalPath;
                LiteDbManager.Save(this);
            }
        }

        internal void Remove(string id)
        {
            lock (LOCK)
            {
                if (_movedPaths.ContainsKey(id))
                {
                    _movedPaths.Remove(id);
                    LiteDbManager.Save(this);
                }
            }
        }

        internal string? Get(string id)
        {
            lock (LOCK)
            {
                if (_movedPaths.ContainsKey(id))
                {
                    return _movedPaths[id];
                }
            }

            return null;
        }
    }
}
