namespace BrariVan.Deployment.Common
{
    /// <summary>
    /// Error codes raised by the deployment tools.
    /// </summary>
    public enum DeploymentErrorCode
    {
        SerializationError = 1,
        SQL2000SyntaxViolation = 2
    }
}
