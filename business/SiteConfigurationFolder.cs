using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Csla.Data;
using Npgsql;

namespace Dravidor.Cooperative.Business
{
    /// <summary>
    /// The site's named folders (table site_configuration_folder, filled by SQL): the bases of
    /// site-folder-relative paths.
    /// </summary>
    public static class SiteConfigurationFolder
    {
        public static Task<string[]> GetFolderNamesAsync()
        {
            return Task.Run(() => GetFolders().Select(f => f.Name).ToArray());
        }

        /// <summary>The path of the named site folder, or "" when there is none.</summary>
        public static string GetFolderPath(string name)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            using (NpgsqlConnection cn = Db.Open())
                return Db.Command(cn, "SELECT path FROM site_configuration_folder WHERE name = @name", "@name", name).ExecuteScalar() as string ?? string.Empty;
        }

        /// <summary>Name and path of every site folder, by name.</summary>
        internal static List<(string Name, string Path)> GetFolders()
        {
            var folders = new List<(string Name, string Path)>();
            using (NpgsqlConnection cn = Db.Open())
            using (var dr = new SafeDataReader(Db.Command(cn, "SELECT name, path FROM site_configuration_folder ORDER BY name").ExecuteReader()))
            {
                while (dr.Read())
                    folders.Add((dr.GetString("name"), dr.GetString("path")));
            }
            return folders;
        }
    }
}
