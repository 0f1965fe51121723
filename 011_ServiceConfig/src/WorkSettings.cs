using System.Collections.Generic;

namespace ServiceConfig
{
    /// <summary>
    /// The settings of one 2Serve environment, as the form loads them from and saves them to
    /// 2serve.exe.config (a connection string and its "&lt;environment&gt;.&lt;key&gt;" app settings).
    /// </summary>
    public class WorkSettings
    {
        public string ConnectionString { get; set; }
        public string IniFile { get; set; }
        public string Files { get; set; }
        public string Messages { get; set; }
        public string Archive { get; set; }
        public bool PracticeDB { get; set; }
        public bool RemoveServerMail { get; set; }
        public string SendMailDirect { get; set; }
        public string VersionDir { get; set; }
        public string Tasks { get; set; }
        public List<MappingElement> Mappings { get; set; }
    }

    /// <summary>A drive mapping: the app setting "&lt;environment&gt;.&lt;map letter&gt;" with the folder as its value.</summary>
    public class MappingElement
    {
        public string MapLetter { get; set; }
        public string UncPath { get; set; }

        public override string ToString()
        {
            return MapLetter + ": " + UncPath;
        }
    }
}
