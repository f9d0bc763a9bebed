/*
 * Persists one antivirus licence record in LiteDB: the current key with its expiry, a
 * pending-update flag and an update timestamp.
 */
using LiteDB;

namespace SecurityService.Configuration.LocalDisk
{
    class AvLicence
    {
        [BsonId]
        public ObjectId AvLicenceId { get; set; }

        [BsonField("QualeRaLicence")]
        public AvLicenceKey QualeRaLicence { get; set; }

        [BsonField("QualeRaLicenceUpdatePending")]
        public bool QualeRaLicenceUpdatePending { get; set; }

        [BsonField("UpdatedUtc")]
        public long UpdatedUtc { get; set; }
    }


    public class AvLicenceKey
    {
        [BsonField("Key")]
        public byte[] Key { get; set; }

        [BsonField("Expires")]
        public long Expires { get; set; }

        /// <summary>
        /// Copies the key bytes and expiry from the API licence type; the empty constructor lets an
        /// instance be filled through setters alone.
        /// </summary>
        public AvLicenceKey(DorveNia.Api.Requests.PwLicenceKey key)
        {
            Key = key.Key;
            Expires = key.Expires;
        }

        public AvLicenceKey()
        {
        }
    }
}
