using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Utilizr.Info;
using Utilizr.Logging;

namespace Utilizr.Util
{
    /// <summary>
    /// Settings object kept as JSON in the file given by <see cref="GetLoadPath"/>.
    /// The file text passes through <see cref="CustomDeserializeStep"/> before it is read and the
    /// JSON through <see cref="CustomSerializeStep"/> before it is written. A missing file gives
    /// the defaults of a new T.
    /// </summary>
    public abstract class Loadable<T> where T : Loadable<T>, new()
    {
        private static readonly object INSTANCE_LOCK = new object();
        private static readonly SemaphoreSlim _saveLock = new SemaphoreSlim(1, 1);
        private static T _instance;

        protected static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        /// <summary>
        /// The shared instance, loaded on first use.
        /// </summary>
        public static T Instance
        {
            get
            {
                lock (INSTANCE_LOCK)
                {
                    return _instance ??= Load();
                }
            }
        }

        /// <summary>
        /// Name of the settings type.
        /// </summary>
        [JsonIgnore]
        public string Name => typeof(T).Name;

        /// <summary>
        /// A read-only loadable is never written back to its file.
        /// </summary>
        [JsonIgnore]
        public virtual bool ReadOnly { get; } = false;

        protected virtual string CustomDeserializeStep(string source) => source;

        protected virtual string CustomSerializeStep(string source) => source;

        protected virtual string GetLoadPath() => Path.Combine(AppInfo.DataDirectory, Name);

        /// <summary>
        /// Called after the values were read.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        /// <summary>
        /// Reads the source text, or null when there is none (defaults are kept).
        /// </summary>
        protected virtual string ReadSource()
        {
            var path = GetLoadPath();
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>
        /// A new instance read from its file, or with default values when the file is missing.
        /// </summary>
        /// <param name="context">Who asks; used in the log only.</param>
        public static T Load(string context = null)
        {
            var obj = new T();
            obj.LoadInto(context);
            return obj;
        }

        private void LoadInto(string context)
        {
            var source = ReadSource();
            if (source != null)
            {
                var json = CustomDeserializeStep(source);
                if (!string.IsNullOrWhiteSpace(json))
                    JsonConvert.PopulateObject(json, this, SerializerSettings);
            }
            else
            {
                Log.Debug(nameof(Loadable<T>), "{0}: no stored {1}, using defaults{2}", Name, Name, context == null ? "" : " (" + context + ")");
            }
            OnLoaded();
        }

        /// <summary>
        /// Writes this object's JSON to its file (through CustomSerializeStep).
        /// </summary>
        public void Save() => Save(null);

        /// <param name="context">Who saves; used in the log only.</param>
        public void Save(string context)
        {
            var text = CustomSerializeStep(JsonConvert.SerializeObject(this, SerializerSettings));
            if (ReadOnly)
                return;

            var path = GetLoadPath();
            var dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);

            // Write beside the target first so that a failed write never leaves a half file.
            var tmp = path + ".tmp";
            File.WriteAllText(tmp, text);
            File.Move(tmp, path, true);
            Log.Debug(nameof(Loadable<T>), "{0} saved{1}", Name, context == null ? "" : " (" + context + ")");
        }

        public Task SaveAsync() => SaveAsync(null);

        /// <param name="context">Who saves; used in the log only.</param>
        public async Task SaveAsync(string context)
        {
            await _saveLock.WaitAsync().ConfigureAwait(false);
            try
            {
                await Task.Run(() => Save(context)).ConfigureAwait(false);
            }
            finally
            {
                _saveLock.Release();
            }
        }

        public static void SaveInstance()
        {
            _saveLock.Wait();
            try
            {
                Instance.Save();
            }
            finally
            {
                _saveLock.Release();
            }
        }

        public static Task SaveInstanceAsync() => Instance.SaveAsync();

        /// <summary>
        /// Replaces the shared instance with a fresh load of the stored file.
        /// </summary>
        public static void ReloadInstance()
        {
            var fresh = Load();
            lock (INSTANCE_LOCK)
            {
                _instance = fresh;
            }
        }

        /// <summary>
        /// Applies the update to the shared instance and saves it, with no other save in between.
        /// </summary>
        public static async Task AtomicUpdateAsync(Action<T> update)
        {
            await _saveLock.WaitAsync().ConfigureAwait(false);
            try
            {
                var instance = Instance;
                update(instance);
                await Task.Run(instance.Save).ConfigureAwait(false);
            }
            finally
            {
                _saveLock.Release();
            }
        }
    }
}
