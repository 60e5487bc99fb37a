// Stand-in for UnityEngine.Resources (Unity engine, not rebuilt): Load answers from the assets that the
// host has registered under a path, in place of the project's Resources folders.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>The asset registered under the path if it is a T and not destroyed; else null.</summary>
        public static T Load<T>(string path) where T : Object =>
            path != null && s_assets.TryGetValue(path, out var asset) && asset != null ? asset as T : null;

        /// <summary>Host-only: puts an asset under a path (as in a Resources folder, no extension); null removes it.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is null) s_assets.Remove(path);
            else s_assets[path] = asset;
        }
    }
}
