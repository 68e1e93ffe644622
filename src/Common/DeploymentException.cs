using System;
using BrariVan.Framework.ErrorHandling;

namespace BrariVan.Deployment.Common
{
    /// <summary>
    /// The one exception type that the deployment tools let escape; the message names the error
    /// code and its arguments.
    /// </summary>
    public class DeploymentException : Exception
    {
        public DeploymentException()
        {
        }

        public DeploymentException(Exception inner)
            : base(inner.Message, inner)
        {
        }

        public DeploymentException(ErrorCode code)
            : base(String.Format("Error code {0}", code))
        {
        }

        public DeploymentException(Exception inner, DeploymentErrorCode code, params object[] args)
            : base(String.Format("{0}: {1}", code, String.Join(", ", args)), inner)
        {
        }
    }
}
