// Stand-in for WMI, which only Windows serves. Scope \\MACHINE\root\cimv2 is the file
// $WMI_MACHINES/MACHINE/root/cimv2: a first line "<Username> <Password>", then one object a line,
// "Class;Name=Value...". A line is related to the last line above it that is indented less.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ConnectionOptions
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class ManagementScope(string path, ConnectionOptions options)
    {
        internal List<ManagementObject> Objects = new List<ManagementObject>();

        public void Connect()
        {
            var lines = File.ReadAllLines(Path.Combine(Environment.GetEnvironmentVariable("WMI_MACHINES"), path.TrimStart('\\').Replace('\\', '/')));
            if (lines[0] != options.Username + " " + options.Password)
            {
                throw new UnauthorizedAccessException("Access is denied.");
            }
            foreach (var line in lines.Skip(1))
            {
                var fields = line.Trim().Split(';');
                var managementObject = new ManagementObject
                {
                    Class = fields[0],
                    Indent = line.Length - line.TrimStart(' ').Length,
                    Properties = fields.Skip(1).Select(f => f.Split('=', 2)).ToDictionary(p => p[0], p => p[1], StringComparer.OrdinalIgnoreCase)
                };
                var parent = Objects.LastOrDefault(o => o.Indent < managementObject.Indent);
                if (parent != null)
                {
                    parent.Related.Add(managementObject);
                    managementObject.Related.Add(parent);
                }
                Objects.Add(managementObject);
            }
        }
    }

    public class ObjectQuery(string query)
    {
        internal string Class = query.Split(' ').Last();
    }

    public class ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
    {
        /// <summary>
        /// This stub returns nothing unless Connect was called first, whereas the real searcher
        /// connects its scope itself.
        /// </summary>
        public IEnumerable<ManagementObject> Get() => scope.Objects.Where(o => o.Is(query.Class));
    }

    public class ManagementObject
    {
        internal string Class;
        internal int Indent;
        internal Dictionary<string, string> Properties;
        internal List<ManagementObject> Related = new List<ManagementObject>();

        /// <summary>
        /// A property that is not defined gives null in this stub, unlike WMI, which throws a
        /// ManagementException.
        /// </summary>
        public object this[string name] => Properties.GetValueOrDefault(name);

        public IEnumerable<ManagementObject> GetRelated(string className) => Related.Where(o => o.Is(className));

        internal bool Is(string className) => string.Equals(Class, className, StringComparison.OrdinalIgnoreCase);
    }
}
