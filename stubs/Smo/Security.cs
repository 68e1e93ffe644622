// Stand-in for SQL Server Management Objects' filegroups, roles, users and permissions
// (Microsoft.SqlServer.Management.Smo), as this code reaches them: each answers from its entry in
// the database's catalog file.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Serialization;

namespace Microsoft.SqlServer.Management.Smo
{
    public class FileGroup : NamedObject
    {
    }

    public class DatabaseRole : NamedObject
    {
    }

    /// <summary>
    /// A database user and the names of the roles it is a member of.
    /// </summary>
    public class User : NamedObject
    {
        private string _defaultSchema;
        private string _loginType;
        private string _login;
        private List<string> _roles = new List<string>();

        [XmlAttribute]
        public string DefaultSchema
        {
            get { return _defaultSchema; }
            set { _defaultSchema = value; }
        }

        [XmlAttribute]
        public string LoginType
        {
            get { return _loginType; }
            set { _loginType = value; }
        }

        [XmlAttribute]
        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }

        [XmlElement("Role")]
        public List<string> Roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        public StringCollection EnumRoles()
        {
            StringCollection roles = new StringCollection();
            roles.AddRange(_roles.ToArray());
            return roles;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public enum PermissionState
    {
        Grant,
        GrantWithGrant,
        Deny,
        Revoke
    }

    /// <summary>
    /// Permissions in one state on an object for a grantee; the object's schema and name are set
    /// when they are enumerated.
    /// </summary>
    public class ObjectPermissionInfo
    {
        private string _grantee;
        private PermissionState _permissionState;
        private ObjectPermissionSet _permissionType = new ObjectPermissionSet();
        private string _objectSchema;
        private string _objectName;

        [XmlAttribute]
        public string Grantee
        {
            get { return _grantee; }
            set { _grantee = value; }
        }

        [XmlAttribute]
        public PermissionState PermissionState
        {
            get { return _permissionState; }
            set { _permissionState = value; }
        }

        public ObjectPermissionSet PermissionType
        {
            get { return _permissionType; }
            set { _permissionType = value; }
        }

        [XmlIgnore]
        public string ObjectSchema
        {
            get { return _objectSchema; }
            set { _objectSchema = value; }
        }

        [XmlIgnore]
        public string ObjectName
        {
            get { return _objectName; }
            set { _objectName = value; }
        }
    }

    /// <summary>
    /// The permissions that an ObjectPermissionInfo carries, one flag each.
    /// </summary>
    public class ObjectPermissionSet
    {
        private bool _delete;
        private bool _insert;
        private bool _update;
        private bool _select;
        private bool _execute;

        [XmlAttribute]
        public bool Delete
        {
            get { return _delete; }
            set { _delete = value; }
        }

        [XmlAttribute]
        public bool Insert
        {
            get { return _insert; }
            set { _insert = value; }
        }

        [XmlAttribute]
        public bool Update
        {
            get { return _update; }
            set { _update = value; }
        }

        [XmlAttribute]
        public bool Select
        {
            get { return _select; }
            set { _select = value; }
        }

        [XmlAttribute]
        public bool Execute
        {
            get { return _execute; }
            set { _execute = value; }
        }
    }
}
