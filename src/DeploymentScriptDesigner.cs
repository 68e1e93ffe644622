/*
 * Declares an empty class, internal to this assembly by default.
 */
namespace BrariVan.Deployment.Database.Design
{
    class DeploymentScriptDesigner
    {
    }
}
