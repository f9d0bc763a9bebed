/*
 * Describes a read-only configuration object holding one SHA-256 string. It gives the
 * LoadableEmbedded base an embedded resource name and an on-disk load path of Hashes.json in the
 * application directory.
 */
using System.Text.Json.Serialization;
using Utilizr.Info;
using Utilizr.Win.Util;

namespace SecurityService.Configuration.Embedded;

public class Hashes : LoadableEmbedded<Hashes>
{
  public string SecurityCatalogSha256 { get; set; }

  [JsonIgnore]
  public static string FileName { get; } = "Hashes.json";

  [JsonIgnore]
  public override string EmbeddedResourceName { get; } = "Configuration.Settings.Hashes.json";

  [JsonIgnore]
  public override bool ReadOnly { get; } = true;

  protected override string CustomDeserializeStep(string source) => source;

  /// <summary>
  /// Any attempt to serialize throws, which matches ReadOnly being true.
  /// </summary>
  protected override string CustomSerializeStep(string source)
    => throw new InvalidOperationException("Doesn't make sense to serialize these values");

  protected override string GetLoadPath() => Path.Combine(AppInfo.AppDirectory, FileName);
}
