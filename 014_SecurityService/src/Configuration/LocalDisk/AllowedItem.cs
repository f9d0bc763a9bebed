/*
 * Holds one allow-list entry persisted in LiteDB and maps it to the AllowListItem message used
 * over IPC.
 */
using System;
using System.Diagnostics;
using LiteDB;
using Ipc.Protos.SSApp;

namespace SecurityService.Configuration.LocalDisk
{
    [DebuggerDisplay("Internal={Internal}, RequiresDeletion={RequiresDeletion}, Name={Name}, Type={Type}")]
    public class AllowedItem
    {
        [BsonField]
        public string Name { get; set; }
        [BsonField]
        public AllowedItemType Type { get; set; }
        [BsonField]
        public bool Internal { get; set; }
        [BsonField]
        public bool RequiresDeletion { get; set; }

        [BsonIgnore]
        public AllowListItem ToGrpcDto()
        {
            // Builds a new message on each call; a null Name is sent as an empty string, and the
            // other fields are copied unchanged.
            return new AllowListItem()
            {
                Name = Name ?? "",
                Type = Type,
                Internal = Internal,
                RequiresDeletion = RequiresDeletion
            };
        }
    }
}
