/*
 * LiteDB document holding the main service's last recorded exit code.
 */
using LiteDB;

namespace SecurityService.Configuration.LocalDisk;

class ServiceState
{
    [BsonId]
    public ObjectId ServiceStateId { get; set; }

    [BsonField]
    public int LastMainServiceExitCode { get; set; }
}
