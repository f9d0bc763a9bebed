// Stand-in for the AV engine that MibeRex connects to: keeps quarantined files in its own folder.

using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.Json;
using Grpc.Core;
using Torroren.Sdk;

namespace AvEngine;

/// <summary>
/// Quarantined files are kept scrambled (each byte XOR 0xA5) as &lt;index&gt;.qua; items.json lists them.
/// </summary>
public sealed class QuarantineStore
{
    private const byte Key = 0xA5;
    private readonly string _folder;
    private readonly string _indexFile;
    private readonly EventHub _events;
    private readonly Exclusions _exclusions;
    private readonly object _lock = new();
    private readonly List<Entry> _entries;

    public QuarantineStore(string folder, EventHub events, Exclusions exclusions)
    {
        _folder = folder;
        _events = events;
        _exclusions = exclusions;
        Directory.CreateDirectory(folder);
        _indexFile = Path.Combine(folder, "items.json");
        _entries = File.Exists(_indexFile)
            ? JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(_indexFile)) ?? new List<Entry>()
            : new List<Entry>();
    }

    public sealed class Entry
    {
        public ulong Index { get; set; }
        public ulong DetectionSource { get; set; }
        public string OriginalPath { get; set; }
        public string FileName { get; set; }
        public string Malware { get; set; }
        public string Time { get; set; }
        public string Md5 { get; set; }
    }

    public IList<QuarantineItem> Items
    {
        get { lock (_lock) return _entries.Select(ToItem).ToList(); }
    }

    /// <summary>
    /// Moves the file into the quarantine and returns its new item.
    /// </summary>
    public QuarantineItem Add(string path, string malware, ulong detectionSource)
    {
        QuarantineItem item;
        lock (_lock)
        {
            var content = File.ReadAllBytes(path);
            var entry = new Entry
            {
                Index = _entries.Count == 0 ? 1 : _entries.Max(e => e.Index) + 1,
                DetectionSource = detectionSource,
                OriginalPath = Path.GetFullPath(path),
                Malware = malware,
                Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                Md5 = Convert.ToHexString(MD5.HashData(content)).ToLowerInvariant(),
            };
            entry.FileName = entry.Index.ToString(CultureInfo.InvariantCulture) + ".qua";
            File.WriteAllBytes(Path.Combine(_folder, entry.FileName), Scramble(content));
            File.Delete(path);
            _entries.Add(entry);
            Save();
            item = ToItem(entry);
        }

        _events.Publish(new Event { QuarantineItemAdded = new EventQuarantineItemAdded { Item = item } });
        return item;
    }

    /// <summary>
    /// Moves the infected file into the quarantine, or only deletes it, and tells how that went.
    /// </summary>
    public RemediationItem Remediate(string path, bool quarantineFirst)
    {
        var item = new RemediationItem { FilePath = path, MalwareName = EicarDetector.MalwareName };
        try
        {
            if (quarantineFirst)
                item.QuarantineGroupId = Add(path, EicarDetector.MalwareName, 0).Index.ToString();
            else
                File.Delete(path);
            item.Success = true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
        }
        return item;
    }

    /// <summary>
    /// Puts the file back where it came from, or into <paramref name="destinationFolder"/> when given.
    /// </summary>
    public void Restore(ulong index, string destinationFolder, bool addToExclusion)
    {
        string target;
        lock (_lock)
        {
            var entry = Find(index);
            if (destinationFolder == null)
            {
                target = entry.OriginalPath;
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            }
            else
            {
                destinationFolder = LongPath.Strip(destinationFolder);
                if (string.IsNullOrWhiteSpace(destinationFolder) || !Directory.Exists(destinationFolder))
                    throw new RpcException(new Status(StatusCode.InvalidArgument, $"Destination folder does not exist: {destinationFolder}"));
                // The folder is given, the name is the engine's: the first of "name.ext",
                // "name (1).ext", ... that is free there.
                var name = Path.GetFileNameWithoutExtension(entry.OriginalPath);
                var extension = Path.GetExtension(entry.OriginalPath);
                target = Path.Combine(destinationFolder, name + extension);
                for (int i = 1; File.Exists(target); i++)
                    target = Path.Combine(destinationFolder, $"{name} ({i}){extension}");
            }

            if (File.Exists(target))
                throw new RpcException(new Status(StatusCode.AlreadyExists, $"File already exists: {target}"));

            var stored = Path.Combine(_folder, entry.FileName);
            File.WriteAllBytes(target, Scramble(File.ReadAllBytes(stored)));
            File.Delete(stored);
            _entries.Remove(entry);
            Save();
        }

        if (addToExclusion)
            _exclusions.AddPath(target);

        _events.Publish(new Event { QuarantineItemRemoved = new EventQuarantineItemRemoved { Index = index } });
    }

    public void Delete(ulong index)
    {
        lock (_lock)
        {
            var entry = Find(index);
            File.Delete(Path.Combine(_folder, entry.FileName));
            _entries.Remove(entry);
            Save();
        }

        _events.Publish(new Event { QuarantineItemRemoved = new EventQuarantineItemRemoved { Index = index } });
    }

    private Entry Find(ulong index) =>
        _entries.FirstOrDefault(e => e.Index == index)
        ?? throw new RpcException(new Status(StatusCode.NotFound, $"No quarantine item with index {index}."));

    private void Save() => File.WriteAllText(_indexFile, JsonSerializer.Serialize(_entries));

    private static byte[] Scramble(byte[] content)
    {
        var result = new byte[content.Length];
        for (int i = 0; i < content.Length; i++)
            result[i] = (byte)(content[i] ^ Key);
        return result;
    }

    private static QuarantineItem ToItem(Entry entry) => new()
    {
        Index = entry.Index,
        DetectionSource = entry.DetectionSource,
        OriginalPath = entry.OriginalPath,
        QuarantinfileName = entry.FileName,
        Malware = entry.Malware,
        Os = RuntimeInformation.OSDescription,
        EngineVersion = Engine.Version,
        DeltaVersion = Engine.Version,
        Time = entry.Time,
        Md5 = entry.Md5,
    };
}
