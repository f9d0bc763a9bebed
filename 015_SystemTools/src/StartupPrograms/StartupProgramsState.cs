/*
 * Keeps disabled startup programs in a JSON file under the user data directory and converts
 * between the stored form and the IPC messages. No list is cached. Each operation reads the whole
 * file with ReadAllFromFile, edits the list and rewrites it with SaveAll. ReadAllFromFile keeps
 * the raw text in _lastSavedVersion, and RevertToMostRecent writes that text back when a save
 * throws. Disable appends an entry, Enable and RemoveDuplicates drop entries matched by name, and
 * GetAllDisabled rebuilds messages with an icon path.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SystemTools.StartupPrograms.Model;
using Utilizr.FileSystem;
using Utilizr.Info;
using Utilizr.Logging;

namespace SystemTools.StartupPrograms;

public class StartupProgramsState
{
    // AppDirectory can be read-only (e.g. under C:\Program Files). Prefer DataDirectory (writable
    // user data dir).
    private static readonly string _startupDir = Path.Combine(AppInfo.DataDirectory, "StartupPrograms");
    /// <summary>
    /// Chosen only when a caller passes useLegacyPath as true.
    /// </summary>
    private static readonly string _legacyStartupDir = Path.Combine(AppInfo.AppDirectory, "StartupPrograms");
    /// <summary>
    /// Raw text from this instance's most recent read. It is null until ReadAllFromFile has run.
    /// </summary>
    private string _lastSavedVersion;

    private const string _emptyJsonTemplate = "{}";

    /// <summary>
    /// Returns the path of startupFiles.json. When create is true it also makes the directory and a
    /// "{}" file if either is missing. Failures are logged and the path is still returned, so
    /// errors show up later when the file is opened.
    /// </summary>
    public static string JsonFilePath(bool useLegacyPath = false, bool create = true)
    {
        string SDir = useLegacyPath ? _legacyStartupDir : _startupDir;
        string jsonPath = Path.Combine(SDir, "startupFiles.json");

        try
        {
            if (create && !Directory.Exists(SDir))
            {
                Directory.CreateDirectory(SDir);
            }

            if (create && !File.Exists(jsonPath))
            {
                CreateEmptyTemplate(jsonPath);
            }
        }
        catch (Exception ex)
        {
            Log.Exception(StartupProgramManagement.LogCat, ex);
        }

        return jsonPath;
    }

    /// <summary>
    /// Same directory handling as JsonFilePath, but it returns the directory itself. File-type
    /// startup entries are moved there while disabled.
    /// </summary>
    public static string FileOutputDirectory(bool useLegacyPath = false, bool create = true)
    {
        string SDir = useLegacyPath ? _legacyStartupDir : _startupDir;

        string dir = SDir;

        try
        {
            if (create && !Directory.Exists(SDir))
            {
                Directory.CreateDirectory(SDir);
            }
        }
        catch (Exception ex)
        {
            Log.Exception(StartupProgramManagement.LogCat, ex);
        }

        return dir;
    }

    /// <summary>
    /// Enabling means dropping the entry from the file. Only the first entry with the same name is
    /// removed. If none matches, the method returns true and leaves the file untouched.
    /// </summary>
    public bool Enable(Ipc.Protos.StartupPrograms.StartupProgram toEnable)
    {
        List<JStartupProgram> startups;
        bool LoadSuccess = this.ReadAllFromFile(out startups);
        if (!LoadSuccess)
        {
            return false;
        }

        JStartupProgram found = startups.FirstOrDefault(p => p.IsEquivalentOf(toEnable));
        if (found != null)
        {
            startups.Remove(found);
            return this.SaveAll(startups);
        }

        return true;
    }

    /// <summary>
    /// Appends without checking for an existing entry, so disabling the same program twice stores
    /// two entries with the same name.
    /// </summary>
    public bool Disable(Ipc.Protos.StartupPrograms.StartupProgram toDisable)
    {
        bool success = false;
        List<JStartupProgram> startups = new List<JStartupProgram>();

        bool LoadSuccess = this.ReadAllFromFile(out startups);
        if (!LoadSuccess)
        {
            return success;
        }

        startups.Add(this.GetJsonStartupProgram(toDisable));

        success = this.SaveAll(startups);
        return success;
    }

    /// <summary>
    /// Copies name, friendly name, publisher and each data entry. IsEnabled, IsUpdated,
    /// TooltipString and IconDataPath are not kept. The registry data type is stored as its enum
    /// name string.
    /// </summary>
    public JStartupProgram GetJsonStartupProgram(Ipc.Protos.StartupPrograms.StartupProgram startupProgram)
    {
        JStartupProgram jProgram = new JStartupProgram()
        {
            Name = startupProgram.Name,
            FriendlyName = startupProgram.FriendlyName,
            Data = new List<JStartupProgramData>(),
            Publisher = startupProgram.Publisher,
        };
        foreach (Ipc.Protos.StartupPrograms.StartupProgramData data in startupProgram.Data)
        {
            jProgram.Data.Add(new JStartupProgramData
            {
                Data = data.Data,
                Location = data.Location,
                RegistryType = data.RegistryDataType.ToString(),
                RegistryView = data.RegistryView,
                StartupProgramType = data.SaveType
            });
        }
        return jProgram;
    }

    /// <summary>
    /// Being virtual, a subclass can supply the text without reading the file.
    /// </summary>
    public virtual string ReadJsonContents(string path)
    {
        return File.ReadAllText(path);
    }

    internal bool ReadAllFromFile(out List<JStartupProgram> startups)
    {
        bool success = false;

        startups = new List<JStartupProgram>();
        try
        {
            // JsonFilePath creates a "{}" file when none exists, so a first read gives an empty
            // list and success.
            var text = this.ReadJsonContents(JsonFilePath());
            // Stored before parsing, so even text that fails to parse becomes the text a later
            // revert writes back.
            _lastSavedVersion = text;
            JObject o = JObject.Parse(text);
            if (o == null)
            {
                return success;
            }

            // Each top-level property holds one program. The property names are ignored, and
            // entries are added in file order.
            foreach (var s in o.Properties())
            {
                var value = s?.Value?.ToString();
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }
                startups.Add(JsonConvert.DeserializeObject<JStartupProgram>(value));
            }

            success = true;
        }
        catch (Exception ex)
        {
            // On failure the method returns false, but startups keeps any entries parsed before
            // the exception.
            Log.Exception(StartupProgramManagement.LogCat, ex);
        }

        return success;
    }

    /// <summary>
    /// Properties are named by list position, startup0 to startupN-1, so names are renumbered on
    /// every save. Null fields are left out of the output.
    /// </summary>
    internal bool SaveAll(List<JStartupProgram> startups)
    {
        bool success = false;
        try
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.NullValueHandling = NullValueHandling.Ignore;
            serializer.Formatting = Formatting.Indented;
            serializer.TypeNameHandling = TypeNameHandling.None;
            // Opening the StreamWriter truncates the file, so an exception part-way through leaves
            // it incomplete. The catch block writes back the last read text.
            using(StreamWriter sw = new StreamWriter(JsonFilePath()))
            {
                using(JsonTextWriter writer = new JsonTextWriter(sw))
                {
                    writer.WriteStartObject();
                    // These raw spaces are only whitespace around the properties; parsing ignores
                    // them.
                    writer.WriteRaw("                                        ");
                    for (int i = 0; i < startups.Count; i++)
                    {
                        writer.WritePropertyName($"startup{i}");
                        serializer.Serialize(writer, startups[i]);
                    }
                    writer.WriteRaw("                                        ");
                    writer.WriteEndObject();
                }
            }

            success = true;
        }
        catch (Exception ex)
        {
            Log.Exception(StartupProgramManagement.LogCat, ex, "Failed to access {0}", JsonFilePath());
            RevertToMostRecent();
        }

        return success;
    }

    /// <summary>
    /// Overwrites the file with the text from this instance's last ReadAllFromFile.
    /// </summary>
    public bool RevertToMostRecent()
    {
        bool success = false;
        try
        {
            using (var writer = new StreamWriter(JsonFilePath()))
            {
                writer.Write(this._lastSavedVersion);
                writer.Flush();
                writer.Close();
                success = true;
            }
        }
        catch (Exception ex)
        {
            Log.Exception(StartupProgramManagement.LogCat, ex);
        }
        return success;
    }

    /// <summary>
    /// "{}" parses as an object with no properties, which ReadAllFromFile reads as an empty list.
    /// </summary>
    private static bool CreateEmptyTemplate(string filePath)
    {
        bool success = false;
        try
        {
            using (var writer = new StreamWriter(filePath))
            {
                writer.Write(_emptyJsonTemplate);
                writer.Flush();
                writer.Close();
                success = true;
            }
        }
        catch (Exception ex)
        {
            Log.Exception(StartupProgramManagement.LogCat, ex);
        }
        return success;
    }

    /// <summary>
    /// jDisabled is never null, because ReadAllFromFile always assigns a list. On a failed read the
    /// loop still returns whatever was parsed, together with false.
    /// </summary>
    public bool GetAllDisabled(out List<Ipc.Protos.StartupPrograms.StartupProgram> disabled)
    {
        bool success = false;
        disabled = new List<Ipc.Protos.StartupPrograms.StartupProgram>();
        List<JStartupProgram> jDisabled;
        success = this.ReadAllFromFile(out jDisabled);
        foreach(JStartupProgram jd in jDisabled)
        {
            Ipc.Protos.StartupPrograms.StartupProgram d = jd.GetStartupProgramEquivalent();
            d.IsEnabled = false;
            d.IsUpdated = false;

            // The icon path is the first data entry whose resolved path exists. Registry entries
            // use the executable from the command. File entries use the copy kept in
            // FileOutputDirectory: Path.GetFileName keeps only the name, so ...\Startup\tool.exe
            // becomes <output dir>\tool.exe.
            foreach (Ipc.Protos.StartupPrograms.StartupProgramData data in d.Data)
            {
                try
                {
                    string path = string.Empty;
                    if (data.SaveType == Ipc.Protos.StartupPrograms.StartupProgramType.Registry)
                    {
                        path = ExecutableExtensionRemover.GetExecutablePathWithoutArguments(data.Data);
                    }
                    else
                    {
                        path = Path.Combine(FileOutputDirectory(), Path.GetFileName(ExecutableExtensionRemover.GetExecutablePathWithoutArguments(data.Data)));
                    }

                    if (File.Exists(path))
                    {
                        d.IconDataPath = path;
                        break;
                    }
                }
                catch (Exception) { }
            }

            disabled.Add(d);
        }
        return success;
    }

    /// <summary>
    /// Removes every entry with the same name, not just one, and rewrites the file even when
    /// nothing matched.
    /// </summary>
    public bool RemoveDuplicates(Ipc.Protos.StartupPrograms.StartupProgram duplicate)
    {
        List<JStartupProgram> startups;
        bool success = this.ReadAllFromFile(out startups);
        if (!success)
        {
            return false;
        }

        List<JStartupProgram> toSave = startups.Where(p => !p.IsEquivalentOf(duplicate)).ToList();
        return this.SaveAll(toSave);
    }
}
