using System;
using BrariVan.Deployment.Database.BOM;
using BrariVan.Deployment.Database.Design;

namespace BrariVan.Deployment.Database.Examples
{
    /// <summary>
    /// Prints the SQL Server DDL of a model file's tables: CREATE TABLE, the primary key, the
    /// foreign keys and the grants, each statement followed by its delimiter.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            DataModel model = new SqlServerDataModelDesigner(null, ".*", ".*").ReadDataModel(args[0]);
            SqlServerSqlBuilder sql = new SqlServerSqlBuilder();
            foreach (Schema schema in model.Schemas)
            {
                foreach (Table table in schema.Tables)
                {
                    Print(sql.Create(table));
                    if (table.PrimaryKeyConstraint != null)
                    {
                        Print(sql.AlterTableAddPk(table.PrimaryKeyConstraint, true));
                    }
                    foreach (ForeignKeyConstraint fk in table.ForeignKeys)
                    {
                        Print(sql.AlterTableAddFk(fk, model, true));
                    }
                    foreach (ObjectLevelGrant grant in table.Grants)
                    {
                        Print(sql.Create(grant));
                    }
                }
            }
        }

        private static void Print(SqlBuilder sql)
        {
            Console.Write(sql.ToString() + sql.EndCommandDelimiter());
            sql.Flush();
        }
    }
}
