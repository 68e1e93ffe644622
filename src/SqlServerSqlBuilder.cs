/*
 * Produces SQL Server statement text by overriding SqlBuilder hooks: it adds the GO batch
 * separator, the IDENTITY and clustering clauses, ALTER COLUMN, logins and filegroups. Each method
 * appends to the builder's text and returns the builder, so calls can be chained. The methods only
 * write text and run nothing against a database.
 */
using System;
using BrariVan.Deployment.Database.BOM;
using BrariVan.Deployment.Common;
using BrariVan.Deployment;
using BrariVan.Framework.ErrorHandling;
using Index = BrariVan.Deployment.Database.BOM.Index;

namespace BrariVan.Deployment.Database.Design
{
    public class SqlServerSqlBuilder : SqlBuilder
    {
        public override String EndCommandDelimiter()
        {
            // GO sits on its own line, so whatever follows begins a new batch.
            return NewLine + "GO" + NewLine;
        }

        protected override SqlBuilder NullSpecification(Column c)
        {
            // IDENTITY is written only when both seed and increment are set; seed 1 and increment
            // 1 give "IDENTITY(1,1) " before the null specification.
            if (c.IdentityIncrement != null && c.IdentitySeed != null)
            {
                Append("IDENTITY(").Append(c.IdentitySeed).Append(",").Append(c.IdentityIncrement).Append(") ");
            }

            Append(c.NullSpecification);

            return this;
        }

        protected override SqlBuilder IndexPreQualifiers(Index ix, String trailChars, String leadChars)
        {
            // NotSpecified writes nothing, so the server's default clustering applies; any other
            // value writes its enum name between the lead and trail characters.
            if (ix.ClusterOption != ClusterOption.NotSpecified)
            {
                Append(leadChars, ix.ClusterOption.ToString(), trailChars);
            }

            return this;
        }

        protected override SqlBuilder DefaultConstraintSuffix()
        {
            Append(" " + SqlServerSql.WithValues);

            return this;
        }

        public override SqlBuilder AlterColumnProperties(Column c, Boolean useInlineDefault, Boolean alterDatatype, Boolean alterNullSpec, Boolean alterDefault)
        {
            // The casts below are needed because C# lets protected members be called only through
            // a reference of this class, not through the SqlBuilder returned by Sp().
            AlterTablePrefix(c).AppendSpace(SqlServerSql.AlterColumn).Name(c);

            // The data type is also written when only nullability changes, because ALTER COLUMN
            // requires the type to be restated.
            if (alterDatatype || alterNullSpec)
            {
                ((SqlServerSqlBuilder)Sp()).DataTypeAndLength(c);
            }

            if (alterNullSpec)
            {
                ((SqlServerSqlBuilder)Sp()).NullSpecification(c);
            }

            // Default changes write no text here, and an inline default on a column that has a
            // default constraint throws SQL2000SyntaxViolation instead.
            if (alterDefault)
            {
                if (useInlineDefault && c.DefaultConstraint != null)
                {
                    throw new DeploymentException((ErrorCode)DeploymentErrorCode.SQL2000SyntaxViolation);
                }
            }

            return this;
        }

        public override SqlBuilder Alter(SQLStringMetadata s, Boolean qualifyName)
        {
            AppendSpace(SqlServerSql.Alter).AppendSpace(CreateKeyword(s.Identification.MetadataType));

            // The qualified form uses the unique name from Identification, and the plain form uses
            // only the object's name; the stored SQL text follows on the next line.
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

        public virtual SqlBuilder CreateLogin(User u)
        {
            AppendSpace(SqlServerSql.Create).AppendSpace(SqlServerSql.Login).AppendSpace(u.Name).AppendSpace(SqlServerSql.With);
            AppendSpace(SqlServerSql.Password).AppendSpace(SqlServerSql.EqualsSign).AppendQuotedString(u.Password);

            // Both optional clauses are skipped when null or empty, leaving a login with only a
            // name and password; a comma comes before each one that is written.
            if (u.DefaultStorage != null && u.DefaultStorage != String.Empty)
            {
                this.AppendLine(SqlServerSql.Comma);
                AppendSpace(SqlServerSql.DefaultDatabase).AppendSpace(SqlServerSql.EqualsSign).AppendQuotedString(u.DefaultStorage);
            }

            if (u.DefaultLanguage != null && u.DefaultLanguage != String.Empty)
            {
                this.AppendLine(SqlServerSql.Comma);
                AppendSpace(SqlServerSql.DefaultLanguage).AppendSpace(SqlServerSql.EqualsSign).AppendQuotedString(u.DefaultLanguage);
            }

            return this;
        }

        public override SqlBuilder CreateStorage(Storage s, DatabaseConnectionInfo connectionInfo)
        {
            AppendSpace(SqlServerSql.Alter).AppendSpace(Sql.Database).AppendLine(connectionInfo.DatabaseName);
            AppendSpace(SqlServerSql.Add).AppendSpace(SqlServerSql.Filegroup).AppendLine(s.Name);

            // The file is added only when both the path and the logical file name are non-empty.
            // GO separates it from the ADD FILEGROUP statement, so the filegroup exists before the
            // file is added.
            if ((s.FileNameWithPath != String.Empty) && ((s as Filegroup).LogicalFileName != String.Empty))
            {
                AppendLine(EndCommandDelimiter());

                AppendSpace(SqlServerSql.Alter).AppendSpace(SqlServerSql.Database).AppendLine(connectionInfo.DatabaseName);
                AppendSpace(SqlServerSql.Add).AppendLine(SqlServerSql.File);
                AppendSpace(SqlServerSql.LeftParenthesis).AppendSpace(SqlServerSql.Name).AppendSpace(SqlServerSql.EqualsSign);
                Append((s as Filegroup).LogicalFileName).AppendLine(SqlServerSql.Comma);
                AppendSpace(SqlServerSql.Filename).AppendSpace(SqlServerSql.EqualsSign).AppendQuotedString(s.FileNameWithPath).AppendLine();
                AppendLine(SqlServerSql.RightParenthesis);

                // TO FILEGROUP places the new file in the filegroup created above.
                AppendSpace(SqlServerSql.To).AppendSpace(SqlServerSql.Filegroup).Append(s.Name);
            }

            return this;
        }
    }
}
