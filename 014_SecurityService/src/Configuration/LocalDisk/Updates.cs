/*
 * Tracks app update progress in a LiteDB document. Start is called when an update begins and
 * Finish when it ends.
 */
using System.Collections.Generic;
using LiteDB;
using Newtonsoft.Json;
using SecurityService.Update;

namespace SecurityService.Configuration.LocalDisk;

internal class Updates
{
    [BsonId]
    public ObjectId UpdatesId { get; set; }

    [BsonField]
    public long LastRepairUpdateUtc { get; set; }

    [BsonField]
    public bool IsUpdating { get; set; }

    [BsonField]
    public bool RestartPending { get; set; }

    [BsonField]
    public string WorkingDirectory { get; set; }

    [BsonField]
    public bool WasUserInitiated { get; set; }

    [BsonField]
    public string OldVersion { get; set; }

    [JsonProperty]
    public List<UpdateTransaction> AppUpdateTransactions { get; set; } = new();

    /// <summary>
    /// Replaces the transaction list with an empty one and clears RestartPending before saving.
    /// </summary>
    public void Start()
    {
        IsUpdating = true;
        RestartPending = false;
        AppUpdateTransactions = new List<UpdateTransaction>();
        LiteDbManager.Save(this);
    }

    /// <summary>
    /// On error, the transactions are kept and RestartPending stays as Start left it. On success,
    /// the list is emptied and RestartPending is set.
    /// </summary>
    public void Finish(bool error = false)
    {
        IsUpdating = false;
        if (error == false)
        {
            AppUpdateTransactions.Clear();
            RestartPending = true;
        }
        LiteDbManager.Save(this);
    }
}
