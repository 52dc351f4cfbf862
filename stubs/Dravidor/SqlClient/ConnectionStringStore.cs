// Stand-in for the maker's library (Dravidor.SqlClient.Csla): saved database connection strings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Dravidor.SqlClient.Csla
{
    public class ConnectionStringInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ConnectionString { get; set; }

        public override string ToString() => string.IsNullOrEmpty(Name) ? ConnectionString : Name;
    }

    /// <summary>
    /// The connection strings saved for a product, in the user's application data folder
    /// (&lt;ApplicationData&gt;/&lt;company&gt;/&lt;product&gt;/connections.xml), and the one in use.
    /// </summary>
    public static class ConnectionStringStore
    {
        /// <summary>The connection in use in this process.</summary>
        public static ConnectionStringInfo Current { get; set; }

        public static List<ConnectionStringInfo> Load(string company, string product)
        {
            return Read(company, product).Elements("connection").Select(e => new ConnectionStringInfo
            {
                Id = (Guid)e.Attribute("id"),
                Name = (string)e.Attribute("name") ?? "",
                ConnectionString = e.Value,
            }).ToList();
        }

        public static void Save(string company, string product, List<ConnectionStringInfo> list)
        {
            var root = Read(company, product);
            root.Elements("connection").Remove();
            foreach (var info in list)
                root.Add(new XElement("connection", new XAttribute("id", info.Id),
                    new XAttribute("name", info.Name ?? ""), info.ConnectionString ?? ""));
            Write(company, product, root);
        }

        public static Guid GetSavedCurrentId(string company, string product)
        {
            return (Guid?)Read(company, product).Attribute("currentId") ?? Guid.Empty;
        }

        public static void SetSavedCurrentId(string company, string product, Guid id)
        {
            var root = Read(company, product);
            root.SetAttributeValue("currentId", id);
            Write(company, product, root);
        }

        private static string FilePath(string company, string product) => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), company, product, "connections.xml");

        private static XElement Read(string company, string product)
        {
            string path = FilePath(company, product);
            return File.Exists(path) ? XElement.Load(path) : new XElement("connections");
        }

        private static void Write(string company, string product, XElement root)
        {
            string path = FilePath(company, product);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            root.Save(path);
        }
    }
}
