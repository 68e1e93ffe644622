/*
 * Describes an index: whether it is unique, how it is clustered, where it is stored and its
 * ordered columns. Each IndexColumn is a ColumnReference with a sort order, the same
 * column-reference shape that foreign keys use, and every reference points back to a table column
 * by identification rather than by object.
 */
using System.Collections.Generic;

namespace BrariVan.Deployment.Database.BOM
{
    public enum ClusterOption
    {
        NotSpecified,
        Clustered,
        NonClustered
    }

    public enum SortOrder
    {
        Ascending,
        Descending
    }

    /// <summary>
    /// An index of a table and the columns it sorts on.
    /// </summary>
    public class Index : MetadataItem
    {
        private bool _isUnique;
        /// <summary>
        /// New indexes leave clustering unspecified rather than choosing clustered or nonclustered.
        /// </summary>
        private ClusterOption _clusterOption = ClusterOption.NotSpecified;
        private string _storageDetail;
        /// <summary>
        /// Names the storage by identification, so reaching the Storage object means a lookup by
        /// its name.
        /// </summary>
        private MetadataIdentification _storageOn;
        private List<IndexColumn> _indexColumns = new List<IndexColumn>();

        public bool IsUnique
        {
            get { return _isUnique; }
            set { _isUnique = value; }
        }

        public ClusterOption ClusterOption
        {
            get { return _clusterOption; }
            set { _clusterOption = value; }
        }

        public string StorageDetail
        {
            get { return _storageDetail; }
            set { _storageDetail = value; }
        }

        public MetadataIdentification StorageOn
        {
            get { return _storageOn; }
            set { _storageOn = value; }
        }

        public List<IndexColumn> IndexColumns
        {
            get { return _indexColumns; }
            set { _indexColumns = value; }
        }

        /// <summary>
        /// Appends in call order; position is stored as given and not used to sort, and a column
        /// added twice is kept twice.
        /// </summary>
        public void AddColumn(TableOwnedMetadataIdentification columnIdentification, SortOrder sortOrder, int position)
        {
            _indexColumns.Add(new IndexColumn()
            {
                ColumnIdentification = columnIdentification,
                SortOrder = sortOrder,
                Position = position
            });
        }
    }

    /// <summary>
    /// A column of a key or index, at its position.
    /// </summary>
    public class ColumnReference
    {
        private TableOwnedMetadataIdentification _columnIdentification;
        /// <summary>
        /// Nothing here checks that positions are unique or start at a given value.
        /// </summary>
        private int _position;

        public TableOwnedMetadataIdentification ColumnIdentification
        {
            get { return _columnIdentification; }
            set { _columnIdentification = value; }
        }

        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }
    }

    public class IndexColumn : ColumnReference
    {
        private SortOrder _sortOrder;

        public SortOrder SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; }
        }
    }
}
