/*
 * Models roles, users and the grants between them. Both carry schema-less identifications, so each
 * is known by its bare name, and RoleCollection and UserCollection find them by that name.
 * User.AddRole records a RoleGrant that points at the role's and the user's identification
 * objects.
 */
using System;
using System.Collections.Generic;

namespace BrariVan.Deployment.Database.BOM
{
    public class Role : MetadataItem
    {
        /// <summary>
        /// Leaves Identification unset; it must be assigned before Name is read.
        /// </summary>
        public Role()
        {
        }

        public Role(string name)
        {
            Identification = new MetadataIdentification(MetadataType.Role, name, String.Empty);
        }
    }

    /// <summary>
    /// A database user and the roles granted to it.
    /// </summary>
    public class User : MetadataItem
    {
        private string _password;
        private string _defaultStorage;
        private string _defaultLanguage;
        private List<RoleGrant> _roleGrants = new List<RoleGrant>();

        public User()
        {
        }

        public User(string name)
        {
            // With no schema, GetUniqueName returns the bare user name.
            Identification = new MetadataIdentification(MetadataType.User, name, String.Empty);
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string DefaultStorage
        {
            get { return _defaultStorage; }
            set { _defaultStorage = value; }
        }

        public string DefaultLanguage
        {
            get { return _defaultLanguage; }
            set { _defaultLanguage = value; }
        }

        public List<RoleGrant> RoleGrants
        {
            get { return _roleGrants; }
            set { _roleGrants = value; }
        }

        /// <summary>
        /// Shares both identification objects rather than copying them, and a role added twice is
        /// recorded twice.
        /// </summary>
        public void AddRole(Role role)
        {
            _roleGrants.Add(new RoleGrant()
            {
                GrantOf = role.Identification,
                GrantTo = Identification
            });
        }
    }

    /// <summary>
    /// A role granted to a user.
    /// </summary>
    public class RoleGrant
    {
        private MetadataIdentification _grantOf;
        private MetadataIdentification _grantTo;

        public MetadataIdentification GrantOf
        {
            get { return _grantOf; }
            set { _grantOf = value; }
        }

        public MetadataIdentification GrantTo
        {
            get { return _grantTo; }
            set { _grantTo = value; }
        }
    }

    /// <summary>
    /// Adds nothing to MetadataItemCollection; roles are found by bare name, and a missing name
    /// throws KeyNotFoundException.
    /// </summary>
    public class RoleCollection : MetadataItemCollection<Role>
    {
    }

    public class UserCollection : MetadataItemCollection<User>
    {
    }
}
