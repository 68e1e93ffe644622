/*
 * Holds the SQL Server keywords that the SQL Server builder uses on top of the shared Sql set,
 * each exposed as a static property returning fixed text.
 */
using BrariVan.Deployment.Common;
using BrariVan.Deployment.Database.BOM;

namespace BrariVan.Deployment.Database.Design
{
    public class SqlServerSql : Sql
    {
        public static string AlterColumn
        {
            get { return "ALTER COLUMN"; }
        }
    
        public static string With
        {
            get { return "WITH"; }
        }
    
        /// <summary>
        /// The default-constraint suffix appends this so that the default is also written into
        /// existing rows.
        /// </summary>
        public static string WithValues
        {
            get { return "WITH VALUES"; }
        }
    
        public static string Login
        {
            get { return "LOGIN"; }
        }
    
        public static string WithDefaultSchema
        {
            get { return "WITH DEFAULT_SCHEMA"; }
        }
    
        /// <summary>
        /// Used as the default-database option when a login is created.
        /// </summary>
        public static string DefaultDatabase
        {
            get { return "DEFAULT_DATABASE"; }
        }
    
        public static string DefaultLanguage
        {
            get { return "DEFAULT_LANGUAGE"; }
        }
    
        public static string Filegroup
        {
            get { return "FILEGROUP"; }
        }
    }
}
