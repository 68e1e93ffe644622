/*
 * Represents a schema that owns tables, procedures, views and functions. Each Add method builds
 * the item, gives it an identification whose schema is this schema's name, appends it and returns
 * it, so the schema's identification must be set before anything is added.
 */
using System;
using System.Collections.Generic;

namespace BrariVan.Deployment.Database.BOM
{
    /// <summary>
    /// A schema with its tables and program units.
    /// </summary>
    public class Schema : MetadataItem
    {
        private MetadataItemCollection<Table> _tables = new MetadataItemCollection<Table>();
        private List<Procedure> _procedures = new List<Procedure>();
        private List<View> _views = new List<View>();
        private List<Function> _functions = new List<Function>();

        /// <summary>
        /// Leaves Identification unset, so Name and the Add methods need it assigned first.
        /// </summary>
        public Schema()
        {
        }

        public Schema(string name)
        {
            // The schema name is empty, so GetUniqueName gives the bare name, such as dbo.
            Identification = new MetadataIdentification(MetadataType.Schema, name, String.Empty);
        }

        public MetadataItemCollection<Table> Tables
        {
            get { return _tables; }
            set { _tables = value; }
        }

        public List<Procedure> Procedures
        {
            get { return _procedures; }
            set { _procedures = value; }
        }

        public List<View> Views
        {
            get { return _views; }
            set { _views = value; }
        }

        public List<Function> Functions
        {
            get { return _functions; }
            set { _functions = value; }
        }

        public Table AddTable(string name)
        {
            Table table = new Table() { Identification = OwnedIdentification(MetadataType.Table, name) };
            // No duplicate check: a second table of the same name is kept, and name lookups return
            // the first.
            _tables.Add(table);
            return table;
        }

        public Procedure AddProcedure(string name, string sqlText)
        {
            return AddSqlString(_procedures, MetadataType.Procedure, name, sqlText);
        }

        public View AddView(string name, string sqlText)
        {
            return AddSqlString(_views, MetadataType.View, name, sqlText);
        }

        public Function AddFunction(string name, string sqlText)
        {
            return AddSqlString(_functions, MetadataType.Function, name, sqlText);
        }

        /// <summary>
        /// Shared by the three SQL-text adders; the new() constraint lets it create the right
        /// subtype for each list.
        /// </summary>
        private T AddSqlString<T>(List<T> items, MetadataType metadataType, string name, string sqlText) where T : SQLStringMetadata, new()
        {
            T item = new T() { Identification = OwnedIdentification(metadataType, name), SqlText = sqlText };
            items.Add(item);
            return item;
        }

        private MetadataIdentification OwnedIdentification(MetadataType metadataType, string name)
        {
            // A plain identification, not table-owned; for table Orders in schema dbo,
            // GetUniqueName gives dbo.Orders.
            return new MetadataIdentification(metadataType, name, Name);
        }
    }
}
