// Stand-in for the Bundle Manager tool's data types (BMUrls, BMConfiger, BundleData, BundleBuildState, BMUtility),
// read with LitJson from the Urls config and the BM.data bundle. Public fields, so LitJson can fill them.

/// <summary>Where bundles come from: URLs and paths may hold $(Platform), replaced by the build platform's name.</summary>
public class BMUrls
{
	/// <summary>The download root, e.g. "http://bundles.example/$(Platform)".</summary>
	public string downloadUrl;
	/// <summary>The build output folder (an absolute path or file:// URL), used when downloadFromOutput.</summary>
	public string outputPath;
	/// <summary>The platform the editor builds for (a BuildPlatform number in JSON).</summary>
	public BuildPlatform bundleTarget;
	public bool downloadFromOutput;
	public bool offlineCache;

	public string GetInterpretedDownloadUrl(BuildPlatform platform) => BMUtility.InterpretPath(downloadUrl, platform);
	public string GetInterpretedOutputPath(BuildPlatform platform) => BMUtility.InterpretPath(outputPath, platform);
}

/// <summary>The bundle settings.</summary>
public class BMConfiger
{
	public string bundleSuffix;
	public int downloadRetryTime;
}

/// <summary>One bundle's definition.</summary>
public class BundleData
{
	public string name;
}

/// <summary>One built bundle: its name and version.</summary>
public class BundleBuildState
{
	public string bundleName;
	public int version;
}

public static class BMUtility
{
	/// <summary>Replaces $(Platform) in a path or URL with the platform's name.</summary>
	public static string InterpretPath(string path, BuildPlatform platform) =>
		(path ?? "").Replace("$(Platform)", platform.ToString());
}
