namespace BrariVan.Framework.ErrorHandling
{
    /// <summary>
    /// Framework-wide error code; product codes such as DeploymentErrorCode are cast to it.
    /// </summary>
    public enum ErrorCode
    {
    }
}
