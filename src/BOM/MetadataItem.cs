using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace BrariVan.Deployment.Database.BOM
{
    /// <summary>
    /// An object of the model, known by its identification, with the grants made on it.
    /// </summary>
    public abstract class MetadataItem
    {
        private MetadataIdentification _identification;
        private bool _isGenerated;
        private List<ObjectLevelGrant> _grants = new List<ObjectLevelGrant>();

        public string Name
        {
            get { return _identification.Name; }
        }

        public MetadataIdentification Identification
        {
            get { return _identification; }
            set { _identification = value; }
        }

        public bool IsGenerated
        {
            get { return _isGenerated; }
            set { _isGenerated = value; }
        }

        public List<ObjectLevelGrant> Grants
        {
            get { return _grants; }
            set { _grants = value; }
        }

        /// <summary>
        /// Each call keeps one grant of the permission on this item to the role.
        /// </summary>
        public void AddGrant(Role role, PermissionType permissionType)
        {
            ObjectLevelGrant grant = new ObjectLevelGrant()
            {
                GrantOn = _identification,
                GrantTo = role.Identification
            };
            grant.PermissionTypes.Add(permissionType);
            _grants.Add(grant);
        }
    }

    /// <summary>
    /// Items kept in the order they were added and found by name.
    /// </summary>
    public class MetadataItemCollection<T> : Collection<T> where T : MetadataItem
    {
        /// <summary>
        /// Throws KeyNotFoundException for a name that is not there.
        /// </summary>
        public T this[string name]
        {
            get
            {
                T item = Find(name);
                if (item == null)
                {
                    throw new KeyNotFoundException(name);
                }
                return item;
            }
        }

        public bool Contains(string name)
        {
            return Find(name) != null;
        }

        private T Find(string name)
        {
            foreach (T item in this)
            {
                if (item.Name == name)
                {
                    return item;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Permissions on one object granted to a role or user.
    /// </summary>
    public class ObjectLevelGrant
    {
        private List<PermissionType> _permissionTypes = new List<PermissionType>();
        private MetadataIdentification _grantOn;
        private MetadataIdentification _grantTo;

        public List<PermissionType> PermissionTypes
        {
            get { return _permissionTypes; }
            set { _permissionTypes = value; }
        }

        public MetadataIdentification GrantOn
        {
            get { return _grantOn; }
            set { _grantOn = value; }
        }

        public MetadataIdentification GrantTo
        {
            get { return _grantTo; }
            set { _grantTo = value; }
        }
    }

    /// <summary>
    /// An object permission; its text is the SQL word that grants it.
    /// </summary>
    public class PermissionType
    {
        public static readonly PermissionType ObjectDelete = new PermissionType("Delete");
        public static readonly PermissionType ObjectInsert = new PermissionType("Insert");
        public static readonly PermissionType ObjectUpdate = new PermissionType("Update");
        public static readonly PermissionType ObjectSelect = new PermissionType("Select");
        public static readonly PermissionType ObjectExecute = new PermissionType("Execute");

        private string _sqlWord;

        public PermissionType()
        {
        }

        public PermissionType(string sqlWord)
        {
            _sqlWord = sqlWord;
        }

        [XmlText]
        public string SqlWord
        {
            get { return _sqlWord; }
            set { _sqlWord = value; }
        }

        public override string ToString()
        {
            return _sqlWord;
        }
    }
}
