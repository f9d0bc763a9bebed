/*
 * Stores the driver's security catalog string as one LiteDB document with its own id.
 */
using LiteDB;

namespace SecurityService.Configuration.LocalDisk
{
    class DriverState
    {
        [BsonId]
        public ObjectId DriverStateId { get; set; }

        [BsonField]
        public string SecurityCatalog { get; set; }

        public DriverState() { }
    }
}
