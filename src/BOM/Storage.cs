using System;
using System.Xml.Serialization;

namespace BrariVan.Deployment.Database.BOM
{
    /// <summary>
    /// Where data is stored; its file is String.Empty unless set.
    /// </summary>
    [XmlInclude(typeof(Filegroup))]
    [XmlInclude(typeof(Tablespace))]
    public abstract class Storage : MetadataItem
    {
        private string _fileNameWithPath = String.Empty;

        protected Storage()
        {
        }

        protected Storage(string name)
        {
            Identification = new MetadataIdentification(MetadataType.Storage, name, String.Empty);
        }

        public string FileNameWithPath
        {
            get { return _fileNameWithPath; }
            set { _fileNameWithPath = value; }
        }
    }

    /// <summary>
    /// SQL Server's storage; its logical file name is String.Empty unless set.
    /// </summary>
    public class Filegroup : Storage
    {
        private string _logicalFileName = String.Empty;

        public Filegroup()
        {
        }

        public Filegroup(string name)
            : base(name)
        {
        }

        public string LogicalFileName
        {
            get { return _logicalFileName; }
            set { _logicalFileName = value; }
        }
    }

    /// <summary>
    /// Oracle's storage.
    /// </summary>
    public class Tablespace : Storage
    {
        public Tablespace()
        {
        }

        public Tablespace(string name)
            : base(name)
        {
        }
    }

    public class StorageCollection : MetadataItemCollection<Storage>
    {
    }
}
