/// <summary>
/// Build version tool: its BuildTypes name the build flavour that VersionHolder holds (VersionHolder.Version is the version the title shows).
/// </summary>
public static class VersionWriter
{
    public enum BuildTypes
    {
        Dev,
        Release,
    }
}
