using System.Collections.Generic;
using LiteDB;

namespace SecurityService.Configuration.LocalDisk
{
    /// <summary>
    /// Analytics that will need to be read/ modified by various code within SSApp
    /// </summary>
    class Analytics
    {
        [BsonIgnore]
        private readonly object LOCK = new object();

        [BsonId]
        public ObjectId AnalyticsId { get; set; }


        #region One-time analytic trackers (for completed actions)



        [BsonField]
        public Dictionary<string, bool> CompletedOneTime { get; set; } = new Dictionary<string, bool>();

        /// <summary>
        /// This analytic should be sent exactly once
        /// </summary>
        /// <param name="name">Something similar to our analytics name convention, ex: FirstNetworkChange</param>
        public void SetOneTimeAnalyticDone(string name)
        {
            // All access to CompletedOneTime goes through LOCK so concurrent callers don't corrupt
            // the dictionary.
            lock (LOCK)
            {
                // Setting an existing name again just overwrites it, so repeated calls are
                // harmless.
                CompletedOneTime[name] = true;
            }
        }

        public bool IsOneTimeAnalyticComplete(string name)
        {
            lock (LOCK)
            {
                // Only key presence counts, so an entry stored as false still reads as complete.
                return CompletedOneTime.ContainsKey(name);
            }
        }

        #endregion
    }
}
