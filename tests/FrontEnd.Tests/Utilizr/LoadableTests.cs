using System;
using System.Collections.Generic;
using System.IO;
using global::Utilizr.Util;
using Xunit;

namespace FrontEnd.Tests.Utilizr
{
    public class LoadableTests : IDisposable
    {
        /// <summary>
        /// The folder is static and shared by every test in the class. Dispose deletes it after
        /// each test, so the next test starts with no settings file.
        /// </summary>
        private static readonly string Dir = Path.Combine(Path.GetTempPath(), "utilizr-loadable-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Settings kept as reversed JSON text, so the round trip must pass through both hooks.
        /// </summary>
        public class ReversedSettings : Loadable<ReversedSettings>
        {
            /// <summary>
            /// Inside this class, "Path" names this property, so the IO type is written out in
            /// full.
            /// </summary>
            public static string Path => System.IO.Path.Combine(Dir, "settings.json");

            public string Language { get; set; } = "en";
            public int Count { get; set; } = 3;
            public List<string> Items { get; set; } = new List<string> { "default" };

            /// <summary>
            /// Reversing a string twice gives it back, so JSON written through one hook is read
            /// back unchanged through the other.
            /// </summary>
            protected override string CustomSerializeStep(string source) => Reverse(source);
            protected override string CustomDeserializeStep(string source) => Reverse(source);
            protected override string GetLoadPath() => Path;

            private static string Reverse(string s)
            {
                var chars = s.ToCharArray();
                Array.Reverse(chars);
                return new string(chars);
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(Dir))
                Directory.Delete(Dir, true);
        }

        [Fact]
        public void MissingFileGivesDefaults()
        {
            // Loading when there is no file gives the default values and does not create the file.
            var loaded = Loadable<ReversedSettings>.Load();

            Assert.False(File.Exists(ReversedSettings.Path));
            Assert.Equal("en", loaded.Language);
            Assert.Equal(3, loaded.Count);
            Assert.Equal(new[] { "default" }, loaded.Items);
        }

        [Fact]
        public void SavedValuesRoundTripThroughTheHooks()
        {
            var settings = new ReversedSettings { Language = "de", Count = 7, Items = new List<string> { "a", "b" } };
            settings.Save();

            var text = File.ReadAllText(ReversedSettings.Path);
            // Reversed JSON ends up starting with the closing brace; plain JSON would start with
            // "{".
            Assert.StartsWith("}", text.TrimStart());   // written through CustomSerializeStep

            var loaded = Loadable<ReversedSettings>.Load();
            Assert.Equal("de", loaded.Language);
            Assert.Equal(7, loaded.Count);
            Assert.Equal(new[] { "a", "b" }, loaded.Items);   // replaced, not appended to the default
        }

        [Fact]
        public void ReloadInstancePicksUpTheStoredFile()
        {
            // Instance is static state of ReversedSettings. Setting Count to 1 after the save
            // means only a reload from the file can give back 42.
            Loadable<ReversedSettings>.Instance.Count = 42;
            Loadable<ReversedSettings>.SaveInstance();
            Loadable<ReversedSettings>.Instance.Count = 1;

            Loadable<ReversedSettings>.ReloadInstance();

            Assert.Equal(42, Loadable<ReversedSettings>.Instance.Count);
        }
    }
}
