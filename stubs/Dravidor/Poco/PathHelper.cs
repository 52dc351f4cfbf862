// Stand-in for the maker's library (Dravidor.Poco.Impl): path helpers.
using System.IO;
using System.Linq;

namespace Dravidor.Poco.Impl
{
    public static class PathHelper
    {
        private static readonly char[] s_illegal = Path.GetInvalidFileNameChars()
            .Union(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).ToArray();

        /// <summary>
        /// Replaces the characters that Windows or this system do not allow in a file name with '_'.
        /// allowSeparators keeps '\' and '/' (and ':'), allowWildcards keeps '*' and '?'.
        /// </summary>
        public static string ReplaceIllegalChar(string name, bool allowSeparators, bool allowWildcards)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            var chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                char c = chars[i];
                if (allowSeparators && (c == '\\' || c == '/' || c == ':'))
                    continue;
                if (allowWildcards && (c == '*' || c == '?'))
                    continue;
                if (s_illegal.Contains(c))
                    chars[i] = '_';
            }
            return new string(chars);
        }
    }
}
