/*
 * Holds a source file path and its backup path as an immutable pair that Json.NET serializes.
 */
using Newtonsoft.Json;

namespace SecurityService.Update;

internal class UpdateTransaction
{
    [JsonProperty]
    public string SourceFile {  get; }

    [JsonProperty]
    public string BackupFile { get; }

    public UpdateTransaction(string sourceFile, string backupFile)
    {
        SourceFile = sourceFile;
        BackupFile = backupFile;
    }
}
