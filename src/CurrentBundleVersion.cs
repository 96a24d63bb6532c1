using System.Reflection;

/// <summary>
/// The app's version ("major.minor.patch"), fixed when the game is built: the informational
/// version of the game's assembly.
/// </summary>
public class CurrentBundleVersion
{
    public readonly string version;

    public CurrentBundleVersion()
    {
        Assembly assembly = typeof(CurrentBundleVersion).Assembly;
        AssemblyInformationalVersionAttribute info = (AssemblyInformationalVersionAttribute)System.Attribute.GetCustomAttribute(assembly, typeof(AssemblyInformationalVersionAttribute));
        string value = info != null ? info.InformationalVersion : assembly.GetName().Version.ToString(3);
        int meta = value.IndexOf('+');
        version = meta >= 0 ? value.Substring(0, meta) : value;
    }
}
