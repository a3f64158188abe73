/*
 * Passes any number of path parts straight to Path.Combine.
 */
using System.IO;

namespace Torii.Util
{
    public static class PathUtil
    {
        public static string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }
    }
}
