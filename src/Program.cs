using System;
using BrariVan.Deployment.Common;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Deployment.Database.Design
{
    /// <summary>
    /// Starts the command line; args[0] of GetCommandLineArgs is the program's own path.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            try
            {
                new Designer().Run(Environment.GetCommandLineArgs());
                return 0;
            }
            catch (DeploymentException e)
            {
                Log.Error(e);
                return 1;
            }
        }
    }
}
