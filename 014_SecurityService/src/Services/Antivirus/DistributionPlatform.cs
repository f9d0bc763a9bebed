/*
 * Decides whether a path belongs to a named platform: a case-insensitive substring match on any
 * include fragment makes it managed unless an exclusion fragment also matches, and both outcomes
 * of an include match are logged.
 */
namespace SecurityService.Services.Antivirus;

internal class DistributionPlatform
{
	public string Name { get; }
	public HashSet<string> Paths { get; }
	public HashSet<string> Excluded { get;  }

	public DistributionPlatform(string name, params string[] paths) : this(name, paths, null) { }

	public DistributionPlatform(string name, string[] paths, string[] excluded)
	{
		Name = name;
		Paths = paths.Distinct().Select(p => p.ToLowerInvariant()).ToHashSet();
		Excluded = excluded == null ? new HashSet<string>() : excluded.Distinct().Select(p => p.ToLowerInvariant()).ToHashSet();
	}

	public bool IsManagedPath(string path)
	{
		// Substring matching means a fragment can hit anywhere in the path, not only at its start.
		if (Paths?.Any(p => path.Contains(p, StringComparison.OrdinalIgnoreCase)) == true) {
			if (Excluded?.Any(p => path.Contains(p, StringComparison.OrdinalIgnoreCase)) == true) {
				GameModeMonitor.Logger.Info($"{Name}{caa.cmy.Cdo()}{path}{caa.cmy.cd()}");
				return false;
			}
			GameModeMonitor.Logger.Info($"{Name}{caa.cmy.CdP()}{path}{caa.cmy.cd()}");
			return true;
		}
		return false;
	}
}
