/*
 * Holds the SQL keywords and punctuation used to compose statements, each as a static read-only
 * property that returns a fixed string. SqlBuilder refers to them by name instead of repeating
 * literals. Several values span two words, such as PRIMARY KEY, ON DELETE and ADD COLUMN, so they
 * are appended as one token with their inner space. The class is abstract and has only static
 * members, so it is used through its type name and never instantiated.
 */
using BrariVan.Deployment.Database.BOM;
namespace BrariVan.Deployment.Database.Design
{
    public abstract class Sql
    {
        /// <summary>
        /// Starts every ALTER TABLE prefix that SqlBuilder writes, for added constraints, added
        /// columns and drops alike.
        /// </summary>
        static public string Alter
        {
            get
            {
                return "ALTER";
            }
        }
        static public string Database
        {
            get
            {
                return "DATABASE";
            }
        }
        static public string File
        {
            get
            {
                return "FILE";
            }
        }
        static public string Filename
        {
            get
            {
                return "FILENAME";
            }
        }
        static public string Name
        {
            get
            {
                return "NAME";
            }
        }
        /// <summary>
        /// Follows the ALTER TABLE line in AlterTableAddConstraint, before the optional CONSTRAINT
        /// clause.
        /// </summary>
        static public string Add
        {
            get
            {
                return "ADD";
            }
        }
        static public string As
        {
            get
            {
                return "AS";
            }
        }
        static public string Constraint
        {
            get
            {
                return "CONSTRAINT";
            }
        }
        /// <summary>
        /// Used in two places: as the constraint keyword in AlterTableAddUnique and, through
        /// IfUnique, before INDEX in CreateIndex.
        /// </summary>
        static public string Unique
        {
            get
            {
                return "UNIQUE";
            }
        }
        static public string EqualsSign
        {
            get
            {
                return "=";
            }
        }
        /// <summary>
        /// The column-list methods in SqlBuilder start their separator as this value and switch it
        /// to Comma after the first column, so the list opens exactly once.
        /// </summary>
        static public string LeftParenthesis
        {
            get
            {
                return "(";
            }
        }
        static public string RightParenthesis
        {
            get
            {
                return ")";
            }
        }
        static public string Comma
        {
            get
            {
                return ",";
            }
        }
        /// <summary>
        /// AppendQuotedString puts this single quote on both sides of a value and appends the value
        /// between them unchanged.
        /// </summary>
        static public string StringQuote
        {
            get
            {
                return "'";
            }
        }
        /// <summary>
        /// A double quote, escaped in the C# literal; it is the standard SQL delimiter for
        /// identifiers, distinct from StringQuote.
        /// </summary>
        static public string IdentifierQuote
        {
            get
            {
                return "\"";
            }
        }
        /// <summary>
        /// Appended directly after ADD and the optional constraint name, which already carry their
        /// own trailing spaces.
        /// </summary>
        static public string PrimaryKey
        {
            get
            {
                return "PRIMARY KEY";
            }
        }
        /// <summary>
        /// Serves both ADD ... DEFAULT value FOR column constraints and inline defaults written
        /// after a column definition.
        /// </summary>
        static public string Default
        {
            get
            {
                return "DEFAULT";
            }
        }
        static public string For
        {
            get
            {
                return "FOR";
            }
        }
        static public string ForeignKey
        {
            get
            {
                return "FOREIGN KEY";
            }
        }
        static public string References
        {
            get
            {
                return "REFERENCES";
            }
        }
        /// <summary>
        /// Emitted only when a foreign key's parent delete action is Cascade; OnUpdate below
        /// follows the same rule for updates.
        /// </summary>
        static public string OnDelete
        {
            get
            {
                return "ON DELETE";
            }
        }
        static public string OnUpdate
        {
            get
            {
                return "ON UPDATE";
            }
        }
        static public string Cascade
        {
            get
            {
                return "CASCADE";
            }
        }
        /// <summary>
        /// Written as one token after the table prefix when SqlBuilder adds a single column.
        /// </summary>
        static public string AddColumn
        {
            get
            {
                return "ADD COLUMN";
            }
        }
        static public string Create
        {
            get
            {
                return "CREATE";
            }
        }
        static public string Index
        {
            get
            {
                return "INDEX";
            }
        }
        static public string On
        {
            get
            {
                return "ON";
            }
        }
        static public string Delete
        {
            get
            {
                return "DELETE";
            }
        }
        static public string Drop
        {
            get
            {
                return "DROP";
            }
        }
        static public string Table
        {
            get
            {
                return "TABLE";
            }
        }
        /// <summary>
        /// DropKeyword returns this for column identifications, which gives ALTER TABLE ... DROP
        /// COLUMN name.
        /// </summary>
        static public string Column
        {
            get
            {
                return "COLUMN";
            }
        }
        static public string Trigger
        {
            get
            {
                return "TRIGGER";
            }
        }
        static public string Procedure
        {
            get
            {
                return "PROCEDURE";
            }
        }
        static public string View
        {
            get
            {
                return "VIEW";
            }
        }
        static public string Function
        {
            get
            {
                return "FUNCTION";
            }
        }

        /// <summary>
        /// Begins both object-level grants and role grants in SqlBuilder.
        /// </summary>
        static public string Grant
        {
            get
            {
                return "GRANT";
            }
        }
        static public string Role
        {
            get
            {
                return "ROLE";
            }
        }
        static public string To
        {
            get
            {
                return "TO";
            }
        }
        static public string Schema
        {
            get
            {
                return "SCHEMA";
            }
        }
        static public string User
        {
            get
            {
                return "USER";
            }
        }
        static public string Password
        {
            get
            {
                return "PASSWORD";
            }
        }
    }
}
