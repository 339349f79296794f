using UnityEngine;

namespace GooglePlayGames
{
    public class PluginVersion
    {

        /// <summary>
        /// The hex form reads as the same digits as the version string, so both constants should
        /// change together.
        /// </summary>
        public const int VersionInt = 0x902;
        public const string VersionString = "0.9.02";

        /// <summary>
        /// Minimum GMS core version code.
        /// </summary>
        public const long MinGmsCoreVersionCode = 4452000;
    }

}
