/*
 * Models table constraints: primary and unique keys, which carry the index that backs them, column
 * defaults holding their value text, and foreign keys. A foreign key lists its own columns and
 * names the referenced key only by identification, so reaching the key object needs a lookup, such
 * as DataModel.FindTable for its table.
 */
using System.Collections.Generic;

namespace BrariVan.Deployment.Database.BOM
{
    public abstract class ConstraintMetadata : MetadataItem
    {
    }

    /// <summary>
    /// A primary or unique key, kept by its index.
    /// </summary>
    public abstract class KeyConstraint : ConstraintMetadata
    {
        /// <summary>
        /// PrimaryKeyConstraint and UniqueConstraint add no members, so beyond their type they
        /// differ only in the identification Table gives them.
        /// </summary>
        private Index _index;

        public Index Index
        {
            get { return _index; }
            set { _index = value; }
        }
    }

    public class PrimaryKeyConstraint : KeyConstraint
    {
    }

    public class UniqueConstraint : KeyConstraint
    {
    }

    public class ColumnDefaultConstraint : ConstraintMetadata
    {
        private string _defaultValue;

        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }
    }

    /// <summary>
    /// NoAction is the first member, so a new foreign key's delete and update actions are NoAction
    /// until set.
    /// </summary>
    public enum ReferentialIntegrityAction
    {
        NoAction,
        Cascade
    }

    /// <summary>
    /// A foreign key: its columns and the key of the referenced table that they point at.
    /// </summary>
    public class ForeignKeyConstraint : ConstraintMetadata
    {
        private List<ColumnReference> _columns = new List<ColumnReference>();
        private TableOwnedMetadataIdentification _referencesConstraint;
        private ReferentialIntegrityAction _parentDeleteAction;
        private ReferentialIntegrityAction _parentUpdateAction;
        /// <summary>
        /// A new foreign key is enabled unless this is set to false.
        /// </summary>
        private bool _isEnabled = true;

        public List<ColumnReference> Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        public TableOwnedMetadataIdentification ReferencesConstraint
        {
            get { return _referencesConstraint; }
            set { _referencesConstraint = value; }
        }

        public ReferentialIntegrityAction ParentDeleteAction
        {
            get { return _parentDeleteAction; }
            set { _parentDeleteAction = value; }
        }

        public ReferentialIntegrityAction ParentUpdateAction
        {
            get { return _parentUpdateAction; }
            set { _parentUpdateAction = value; }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        /// <summary>
        /// Appends in call order; position is stored as given and not used to sort, so list order
        /// is call order, not Position order, and a column added twice is kept twice.
        /// </summary>
        public void AddColumn(TableOwnedMetadataIdentification columnIdentification, int position)
        {
            _columns.Add(new ColumnReference()
            {
                ColumnIdentification = columnIdentification,
                Position = position
            });
        }
    }
}
