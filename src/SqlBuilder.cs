/*
 * Composes SQL statement text in one StringBuilder through chained calls; each method appends its
 * fragment and returns the same builder. Low-level appenders handle strings, optional values and
 * whitespace. Higher-level methods use the keyword strings in Sql to emit CREATE TABLE, ALTER
 * TABLE ADD constraint or column, CREATE INDEX, grant and DROP statements from model objects. Most
 * builders are virtual and several hooks do nothing in this class, so DBMS-specific subclasses
 * change the output by overriding them. Subclasses must also supply the abstract delimiter,
 * storage, ALTER and column-alteration methods. Text accumulates across calls until Flush replaces
 * the buffer.
 */
using System;
using System.Text;
using BrariVan.Deployment.Common;
using BrariVan.Deployment.Database.BOM;
using Index = BrariVan.Deployment.Database.BOM.Index;

namespace BrariVan.Deployment.Database.Design
{
    public abstract class SqlBuilder
    {
        protected StringBuilder _sb;

        protected static string Space = " ";
        protected static string Tab = "\t";
        protected static string NewLine = Environment.NewLine;

        /// <summary>
        /// Exposes the live buffer, and assigning it redirects every later append. A reference
        /// taken before Flush keeps the old text, because Flush swaps in a new instance rather than
        /// clearing the current one.
        /// </summary>
        public StringBuilder Sb
        {
            get { return _sb; }
            set { _sb = value; }
        }

        public SqlBuilder()
        {
            _sb = new StringBuilder();
        }

        /// <summary>
        /// Returns this, so a new statement can be chained right after the previous text is
        /// discarded.
        /// </summary>
        public SqlBuilder Flush()
        {
            _sb = new StringBuilder();
            return this;
        }

        public SqlBuilder Append(string s)
        {
            _sb.Append(s);
            return this;
        }

        public SqlBuilder AppendSpace(string s)
        {
            _sb.Append(s).Append(Space);
            return this;
        }

        public virtual SqlBuilder AppendQuotedString(string s)
        {
            _sb.Append(Sql.StringQuote).Append(s).Append(Sql.StringQuote);
            return this;
        }

        /// <summary>
        /// Wraps s in the leading and trailing text only when s is non-empty. An empty s appends
        /// nothing at all, and a null s throws NullReferenceException at s.Length.
        /// </summary>
        public SqlBuilder Append(string conditionalLeadingChars, string s, string conditionalTrailingChars)
        {
            if (s.Length > 0)
            {
                _sb.Append(conditionalLeadingChars).Append(s).Append(conditionalTrailingChars);
            }
            return this;
        }

        /// <summary>
        /// A null value appends nothing, so optional lengths can be passed without a check.
        /// </summary>
        public SqlBuilder Append(short? s)
        {
            if (s != null)
            {
                _sb.Append(s.ToString());
            }
            return this;
        }

        public override string ToString()
        {
            return _sb.ToString();
        }

        /// <summary>
        /// Each subclass supplies this; the base class never calls it.
        /// </summary>
        public abstract string EndCommandDelimiter();



        /// <summary>
        /// Just for readability.
        /// </summary>
        /// <returns></returns>
        public SqlBuilder Sp()
        {
            _sb.Append(Space);
            return this;
        }
        /// <summary>
        /// Just for readability.
        /// </summary>
        /// <returns></returns>
        public SqlBuilder Tb()
        {
            _sb.Append(Tab);
            return this;
        }
        /// <summary>
        /// Just for readability.
        /// </summary>
        /// <returns></returns>
        public SqlBuilder AppendLine(string s)
        {
            _sb.AppendLine(s);
            return this;
        }
        public SqlBuilder AppendLine()
        {
            _sb.AppendLine();
            return this;
        }

        /// <summary>
        /// Emits the data type and, when the first length is positive, a length list in
        /// parentheses. For example, varchar with 50 gives varchar(50) and decimal with 10 and 2
        /// gives decimal(10,2). A null or zero first length leaves the bare type and ignores any
        /// second length.
        /// </summary>
        protected virtual SqlBuilder DataTypeAndLength(Column c)
        {
            Append(c.DataType);
            if (c.LengthParameter1 > 0 && c.LengthParameter1 != null)
            {
                Append("(").Append(c.LengthParameter1);
                if (c.LengthParameter2 != null)
                {
                    Append(",").Append(c.LengthParameter2);
                }
                Append(")");
            }
            return this;
        }
        protected virtual SqlBuilder NullSpecification(Column c)
        {
            Append(c.NullSpecification);
            return this;
        }
        /// <summary>
        /// Output is the name, the type with its lengths, and the null specification, separated by
        /// single spaces.
        /// </summary>
        protected virtual SqlBuilder ColumnNameDatatypeNullSpec(Column c)
        {
            AppendSpace(c.Name).DataTypeAndLength(c).Sp().NullSpecification(c);
            return this;
        }
        public virtual SqlBuilder Name(MetadataItem mi)
        {
            return Append(mi.Name);
        }
        /// <summary>
        /// Requires the item's Identification to be a TableOwnedMetadataIdentification; the
        /// explicit cast fails for any other kind.
        /// </summary>
        protected virtual SqlBuilder OwnerTableName(MetadataItem mi)
        {
            return Append(((TableOwnedMetadataIdentification)mi.Identification).OwnerTableName);
        }
        /// <summary>
        /// Items that are not identified as table-owned get no prefix at all, so the clause that
        /// follows is written without an ALTER TABLE line.
        /// </summary>
        protected virtual SqlBuilder AlterTablePrefix(MetadataItem mi)
        {
            var id = mi.Identification as TableOwnedMetadataIdentification;
            if (id != null)
            {
                AppendSpace(Sql.Alter).AppendSpace(Sql.Table).AppendLine(id.OwnerTableName);
            }
            return this;
        }
        protected virtual SqlBuilder AlterTablePrefix(Table t)
        {
            AppendSpace(Sql.Alter).AppendSpace(Sql.Table).AppendLine(t.Name);
            return this;
        }
        /// <summary>
        /// Produces ALTER TABLE owner, a line break, ADD and, when requested and the name is not
        /// empty, CONSTRAINT name. Each keyword carries its trailing space for the clause that
        /// follows.
        /// </summary>
        protected virtual SqlBuilder AlterTableAddConstraint(ConstraintMetadata cm, bool useConstraintName)
        {
            AlterTablePrefix(cm).AppendSpace(Sql.Add);
            if (useConstraintName && cm.Name != string.Empty)
            {
                AppendSpace(Sql.Constraint).Name(cm).Sp();
            }
            return this;
        }
        /// <summary>
        /// Emits nothing in this class. Callers pass the trailing text first and the leading text
        /// second, the reverse of Append's order.
        /// </summary>
        protected virtual SqlBuilder IndexPreQualifiers(Index ix, string trailChars, string leadChars)
        {
            return this;
        }
        /// <summary>
        /// CreateIndex passes a trailing space and no leading text, which produces CREATE UNIQUE
        /// INDEX; non-unique indexes add nothing.
        /// </summary>
        protected virtual SqlBuilder IfUnique(Index ix, string trailChars, string leadChars)
        {
            if (ix.IsUnique)
            {
                Append(leadChars, Sql.Unique, trailChars);
            }
            return this;
        }
        /// <summary>
        /// Storage detail, when present, goes on its own line after the column list.
        /// </summary>
        protected virtual SqlBuilder IndexPostQualifiers(Index ix)
        {
            if (ix.StorageDetail != null)
            {
                AppendLine().Append(ix.StorageDetail);
            }
            return this;
        }
        /// <summary>
        /// The separator starts as the left parenthesis and then becomes a comma, so columns A and
        /// B give (A order,B order), where each order is the SortOrder's ToString text. An empty
        /// column list still closes with a lone right parenthesis.
        /// </summary>
        protected virtual SqlBuilder IndexColumnList(Index ix)
        {
            string leftParen = Sql.LeftParenthesis;
            foreach (var c in ix.IndexColumns)
            {
                Append(leftParen).Append(c.ColumnIdentification.Name).Sp().Append(c.SortOrder.ToString());
                leftParen = Sql.Comma;
            }
            _sb.Append(Sql.RightParenthesis);
            return this;
        }
        /// <summary>
        /// Uses the same separator scheme as IndexColumnList but writes names only, for example
        /// (A,B).
        /// </summary>
        protected virtual SqlBuilder ForeignKeyColumnList(ForeignKeyConstraint fk)
        {
            string comma = Sql.LeftParenthesis;
            foreach (var c in fk.Columns)
            {
                Append(comma).Append(c.ColumnIdentification.Name);
                comma = Sql.Comma;
            }
            _sb.Append(Sql.RightParenthesis);
            return this;
        }
        /// <summary>
        /// Hook appended after every default value, both constraint and inline; it emits nothing
        /// here.
        /// </summary>
        protected virtual SqlBuilder DefaultConstraintSuffix()
        {
            return this;
        }
        /// <summary>
        /// Writes CREATE TABLE name( on one line, then the column definitions joined by a comma and
        /// line break, then a line break and the closing parenthesis. The name and the opening
        /// parenthesis touch with no space, and a table with no columns leaves an empty line
        /// between the parentheses.
        /// </summary>
        public virtual SqlBuilder Create(Table t)
        {
            string comma = string.Empty;

            AppendSpace(Sql.Create).AppendSpace(Sql.Table).Append(t.Name).AppendLine(Sql.LeftParenthesis);
            var columns = t.Columns;
            foreach (var c in columns)
            {
                Append(comma).ColumnNameDatatypeNullSpec(c);
                comma = Sql.Comma + NewLine;
            }
            AppendLine().Append(Sql.RightParenthesis);

            return this;
        }
        /// <summary>
        /// Writes the ALTER TABLE prefix and ADD [CONSTRAINT name] PRIMARY KEY, then the key
        /// index's column list and storage detail on the following lines. AlterTableAddUnique below
        /// differs only in the UNIQUE keyword.
        /// </summary>
        public virtual SqlBuilder AlterTableAddPk(PrimaryKeyConstraint pk, bool useConstraintName)
        {
            AlterTableAddConstraint(pk, useConstraintName).
                Append(Sql.PrimaryKey).IndexPreQualifiers(pk.Index, string.Empty, Space).
                AppendLine();
            IndexColumnList(pk.Index).IndexPostQualifiers(pk.Index);

            return this;
        }
        public virtual SqlBuilder AlterTableAddUnique(UniqueConstraint uk, bool useConstraintName)
        {
            AlterTableAddConstraint(uk, useConstraintName).
                Append(Sql.Unique).IndexPreQualifiers(uk.Index, string.Empty, Space).
                AppendLine();
            IndexColumnList(uk.Index).IndexPostQualifiers(uk.Index);

            return this;
        }
        /// <summary>
        /// The default value is appended as given, with no quoting, so it must already be valid SQL
        /// text. The identification must be a ColumnOwnedMetadataIdentification, or the owner
        /// column lookup throws NullReferenceException.
        /// </summary>
        public virtual SqlBuilder AlterTableAddDefault(ColumnDefaultConstraint df, bool useConstraintName)
        {
            AlterTableAddConstraint(df, useConstraintName).
                AppendSpace(Sql.Default).
                AppendSpace(df.DefaultValue).
                AppendSpace(Sql.For);
                Append((df.Identification as ColumnOwnedMetadataIdentification).OwnerColumnName).DefaultConstraintSuffix();
            return this;
        }
        /// <summary>
        /// The referenced column list comes from the referenced table's primary key index, which is
        /// found in the model through the constraint's ReferencesConstraint. The model must
        /// therefore contain that table with a primary key. A Cascade action adds an indented ON
        /// DELETE or ON UPDATE line; any other action writes nothing.
        /// </summary>
        public virtual SqlBuilder AlterTableAddFk(ForeignKeyConstraint fk, DataModel m, bool useConstraintName)
        {
            AlterTableAddConstraint(fk, useConstraintName);
            AppendSpace(Sql.ForeignKey).ForeignKeyColumnList(fk).AppendLine();

            var t = m.FindTable(fk.ReferencesConstraint);
            Tb().AppendSpace(Sql.References).Append(fk.ReferencesConstraint.OwnerTableName).Sp();
            IndexColumnList(t.PrimaryKeyConstraint.Index);
            if (fk.ParentDeleteAction == ReferentialIntegrityAction.Cascade)
            {
                AppendLine().Tb().AppendSpace(Sql.OnDelete).Append(Sql.Cascade);
            }
            if (fk.ParentUpdateAction == ReferentialIntegrityAction.Cascade)
            {
                AppendLine().Tb().AppendSpace(Sql.OnUpdate).Append(Sql.Cascade);
            }

            return this;
        }
        /// <summary>
        /// Yields CREATE [UNIQUE ]INDEX name ON owner table, then the column list and any storage
        /// detail. The index must be identified as table-owned so that OwnerTableName can read it.
        /// </summary>
        public virtual SqlBuilder CreateIndex(Index ix)
        {
            AppendSpace(Sql.Create).
                IfUnique(ix, Space, string.Empty).
                IndexPreQualifiers(ix, Space, string.Empty);
            AppendSpace(Sql.Index).Name(ix).Sp().AppendSpace(Sql.On).OwnerTableName(ix).AppendLine();
            IndexColumnList(ix).IndexPostQualifiers(ix);
            return this;
        }
        /// <summary>
        /// Requires a non-null DefaultConstraint; AlterTableAddColumn checks this before calling.
        /// </summary>
        public virtual SqlBuilder ColumnInlineDefault(Column c)
        {
            Append(Sql.Default).Sp().Append(c.DefaultConstraint.DefaultValue).DefaultConstraintSuffix();
            return this;
        }
        /// <summary>
        /// The inline default is added only when it is requested and the column has a default
        /// constraint, separated from the null specification by one space.
        /// </summary>
        public virtual SqlBuilder AlterTableAddColumn(Column c, bool useInlineDefault)
        {
            AlterTablePrefix(c).AppendSpace(Sql.AddColumn).ColumnNameDatatypeNullSpec(c);
            if (useInlineDefault && c.DefaultConstraint != null)
            {
                Sp().ColumnInlineDefault(c);
            }
            return this;
        }



        public abstract SqlBuilder Alter(SQLStringMetadata s, bool qualifyName);
        public abstract SqlBuilder CreateStorage(Storage s,
            DatabaseConnectionInfo connectionInfo);
        public abstract SqlBuilder AlterColumnProperties(Column c,
            bool useInlineDefault,
            bool alterDatatype,
            bool alterNullSpec,
            bool alterDefault);

        /// <summary>
        /// Metadata types other than the five listed map to an empty string, which leaves CREATE
        /// followed by two spaces before the name.
        /// </summary>
        protected virtual string CreateKeyword(MetadataType mt)
        {
            string s = string.Empty;
            switch (mt)
            {
                case MetadataType.Index:
                    s = Sql.Index;
                    break;
                case MetadataType.Trigger:
                    s = Sql.Trigger;
                    break;
                case MetadataType.View:
                    s = Sql.View;
                    break;
                case MetadataType.Procedure:
                    s = Sql.Procedure;
                    break;
                case MetadataType.Function:
                    s = Sql.Function;
                    break;
            }
            return s;
        }
        /// <summary>
        /// Writes the keyword line with either the unique name or the plain name, then appends
        /// SqlText verbatim on the next line.
        /// </summary>
        public virtual SqlBuilder Create(SQLStringMetadata s, bool qualifyName)
        {
            AppendSpace(Sql.Create).AppendSpace(CreateKeyword(s.Identification.MetadataType));
            if (qualifyName)
            {
                AppendLine(s.Identification.GetUniqueName());
            }
            else
            {
                AppendLine(s.Name);
            }
            Append(s.SqlText);

            return this;
        }
        public virtual SqlBuilder Create(SQLStringMetadata s)
        {
            Create(s, false);
            return this;
        }
        public virtual SqlBuilder Alter(SQLStringMetadata s)
        {
            Alter(s, false);
            return this;
        }
        /// <summary>
        /// The first permission follows GRANT after a space and later ones after a comma and space.
        /// For example, GRANT p1, p2 ON object TO grantee, where p1 and p2 are the permission
        /// types' ToString text. An empty permission list emits nothing.
        /// </summary>
        public virtual SqlBuilder Create(ObjectLevelGrant g)
        {
            if (g.PermissionTypes.Count > 0)
            {
                this.Append(Sql.Grant);
                string comma = SqlBuilder.Space;
                foreach (var pt in g.PermissionTypes)
                {
                    this.Append(comma).Append(pt.ToString());
                    comma = ", ";
                }
                this.Sp().AppendSpace(Sql.On).AppendSpace(g.GrantOn.GetUniqueName()).AppendSpace(Sql.To).Append(g.GrantTo.GetUniqueName());
            }

            return this;
        }
        public virtual SqlBuilder Create(Role r)
        {
            AppendSpace(Sql.Create).AppendSpace(Sql.Role).Append(r.Name);

            return this;
        }
        public virtual SqlBuilder Create(Schema s)
        {
            AppendSpace(Sql.Create).AppendSpace(Sql.Schema).Append(s.Name);

            return this;
        }
        public virtual SqlBuilder Create(User u)
        {
            AppendSpace(Sql.Create).AppendSpace(Sql.User).Append(u.Name);

            return this;
        }
        public virtual SqlBuilder Create(RoleGrant g)
        {
            AppendSpace(Sql.Grant).AppendSpace(g.GrantOf.Name).AppendSpace(Sql.To).Append(g.GrantTo.Name);

            return this;
        }
        /// <summary>
        /// All six constraint metadata types map to CONSTRAINT; unlisted types give an empty
        /// keyword, as in CreateKeyword.
        /// </summary>
        protected virtual string DropKeyword(MetadataType mt)
        {
            string s = string.Empty;
            switch (mt)
            {
                case MetadataType.Table:
                    s = Sql.Table;
                    break;
                case MetadataType.Column:
                    s = Sql.Column;
                    break;
                case MetadataType.PkConstraint:
                    s = Sql.Constraint;
                    break;
                case MetadataType.UkContraint:
                    s = Sql.Constraint;
                    break;
                case MetadataType.FkConstraint:
                    s = Sql.Constraint;
                    break;
                case MetadataType.CkConstraint:
                    s = Sql.Constraint;
                    break;
                case MetadataType.DoContraint:
                    s = Sql.Constraint;
                    break;
                case MetadataType.NnConstraint:
                    s = Sql.Constraint;
                    break;
                case MetadataType.Index:
                    s = Sql.Index;
                    break;
                case MetadataType.Trigger:
                    s = Sql.Trigger;
                    break;
                case MetadataType.View:
                    s = Sql.View;
                    break;
                case MetadataType.Procedure:
                    s = Sql.Procedure;
                    break;
                case MetadataType.Function:
                    s = Sql.Function;
                    break;
            }
            return s;
        }
        /// <summary>
        /// Gives DROP keyword name, for example DROP VIEW name; qualifyName switches to the
        /// identification's unique name.
        /// </summary>
        public virtual SqlBuilder Drop(MetadataIdentification mId, bool qualifyName)
        {
            AppendSpace(Sql.Drop).AppendSpace(DropKeyword(mId.MetadataType));
            if (qualifyName)
            {
                Append(mId.GetUniqueName());
            }
            else
            {
                Append(mId.Name);
            }
            return this;
        }
        public virtual SqlBuilder Drop(MetadataIdentification mId)
        {
            Drop(mId, false);
            return this;
        }
        /// <summary>
        /// Only table-owned identifications produce output: ALTER TABLE owner on one line, then
        /// DROP CONSTRAINT name or DROP COLUMN name. Any other identification appends nothing.
        /// </summary>
        public virtual SqlBuilder AlterTableDrop(MetadataIdentification mId)
        {
            var tableId = mId as TableOwnedMetadataIdentification;
            if (tableId != null)
            {
                AppendSpace(Sql.Alter).AppendSpace(Sql.Table).AppendLine(tableId.OwnerTableName);
                AppendSpace(Sql.Drop).AppendSpace(DropKeyword(tableId.MetadataType)).Append(tableId.Name);
            }
            return this;
        }

    }
}
