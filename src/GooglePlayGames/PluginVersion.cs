namespace GooglePlayGames
{
    /// <summary>
    /// Compile-time plugin version constants; they are const, so assemblies built against them keep
    /// the values they were compiled with until rebuilt.
    /// </summary>
    public class PluginVersion
    {
        // <summary> The version code of the plugin. Contains One digit for the generation, two
        // digits for the major version number, and 2 digits for the minor revision.
        // E.g. 2-04-00 is 20400.
        // </summary>
        public const int VersionInt = 2306;

        // <summary>
        // The version string of the plugin. This is and <major>.<minor>.<rev> format
        // where rev (revision) digit is used for hot fixes to the plugin and not
        // corrspoding to the aar. The generation will remain a zero, until the open
        // source plugin is created.
        // </summary>
        public const string VersionString = "0.9.02";

        // <summary> Specifies the minimum play services version required by the plugin. </summary>
        public const long MinGmsCoreVersionCode = 4452000;
    }
}
