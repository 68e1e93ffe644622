namespace BrariVan.Deployment.Common
{
    /// <summary>
    /// The database systems a model can be read from or written for.
    /// </summary>
    public enum TargetDBMS
    {
        SqlServer2005,
        Oracle10g
    }
}
