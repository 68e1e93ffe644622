/*
 * Procedures, views, functions and triggers share one shape, an identification plus SQL text
 * stored as given; Schema adds the first three and Table adds triggers.
 */
namespace BrariVan.Deployment.Database.BOM
{
    /// <summary>
    /// An object defined by its SQL text.
    /// </summary>
    public abstract class SQLStringMetadata : MetadataItem
    {
        private string _sqlText;

        public string SqlText
        {
            get { return _sqlText; }
            set { _sqlText = value; }
        }
    }

    public class Procedure : SQLStringMetadata
    {
    }

    public class View : SQLStringMetadata
    {
    }

    public class Function : SQLStringMetadata
    {
    }

    public class Trigger : SQLStringMetadata
    {
    }
}
