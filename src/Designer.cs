/*
 * Drives the command-line path that turns a live database design into a DataModel XML file. Run
 * validates the arguments, deserializes the connection and product-version settings from two XML
 * files, and passes them to CreateDataModelFile. That method gets a designer from
 * DataModelDesignerFactory and builds the model. It then records the product version in the same
 * database through a DatabaseAdministrator, and only after that serializes the model to the output
 * file. Every rejected input is logged and surfaces as a DeploymentException.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using BrariVan.Deployment.Common;
using BrariVan.Deployment.Database.BOM;
using BrariVan.Deployment.Database.Execution;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Deployment.Database.Design
{
    public class Designer
    {
        /// <summary>
        /// Create a DataModel file from a User's database design.
        /// </summary>
        /// <param name="databaseConnectionInfo"></param>
        public void CreateDataModelFile(DatabaseConnectionInfo databaseConnectionInfo, ProductVersionInfo productVersionInfo, string dataModelFileName)
        {
            DataModelDesigner dmd = new DataModelDesignerFactory().GetDataModelDesigner(databaseConnectionInfo);
            // The model is built first; the version write and the file write below happen only if
            // this call returns.
            DataModel dm = dmd.CreateDataModel(databaseConnectionInfo, productVersionInfo);

            //Store the version into the User's database
            DatabaseAdministratorFactory daf = new DatabaseAdministratorFactory();
            DatabaseAdministrator da = daf.GetDatabaseAdministrator(databaseConnectionInfo);
            // The version is stored before the file is written, so if WriteDataModel then fails
            // with its SerializationError, the database already holds the new version.
            da.WriteProductVersionInfo(productVersionInfo, string.Empty);

            dmd.WriteDataModel(dm, dataModelFileName);
        }

        /// <summary>
        /// Expects args[1] to be the command and args[2] the settings mode. args[0] is never read,
        /// and both strings must match exactly, case included.
        /// </summary>
        public void Run(string[] args)
        {
            Log.Info("Entering Run");

            // This check runs before any index is read, so fewer than three arguments fail here
            // rather than with an IndexOutOfRangeException.
            if (args.Length < 3)
            {
                Log.Error("Insufficient parameters", args);
                throw new DeploymentException();
            }

            bool useSettings;
            string program = args[1];
            string settingsMode = args[2];

            // The mode is validated before the command, so a bad mode is reported even when the
            // command is also unknown.
            switch (settingsMode)
            {
                case "UseSettings":
                    useSettings = true;
                    break;

                case "UseArguments":
                    useSettings = false;
                    break;

                default:
                    Log.Error("Mode (2nd Parameter) must be UseSettings or UseArguments");
                    throw new DeploymentException();
            }

            switch (program)
            {
                case "CreateDataModelFile":
                    // UseSettings is accepted as a mode, but this command rejects it through
                    // Unsupported, which logs the value at args[2] and throws.
                    if (useSettings)
                    {
                        Unsupported(args, 2);
                    }
                    else
                    {
                        // UseArguments needs three more paths: the connection info XML at args[3],
                        // the product version XML at args[4] and the output model file at args[5].
                        if (args.Length < 6)
                        {
                            Log.Error("Insufficient parameters", args);
                            throw new DeploymentException();
                        }

                        var databaseConnectionInfoFileName = args[3];
                        var productVersionInfoFileName = args[4];
                        var dataModelFileName = args[5];

                        DatabaseConnectionInfo databaseConnectionInfo;
                        // Any read or deserialization failure is logged with the offending file
                        // name and rethrown wrapped, so callers see only DeploymentException.
                        try
                        {
                            var serializer = new XmlSerializer(typeof(DatabaseConnectionInfo));
                            using TextReader reader = new StreamReader(databaseConnectionInfoFileName);
                            databaseConnectionInfo = serializer.Deserialize(reader) as DatabaseConnectionInfo;
                        }
                        catch (Exception e)
                        {
                            Log.Error(e, "Invalid file or file contents for Database Connection Info, fileName '{0}'", databaseConnectionInfoFileName);
                            throw new DeploymentException(e);
                        }

                        ProductVersionInfo productVersionInfo;
                        try
                        {
                            var serializer = new XmlSerializer(typeof(ProductVersionInfo));
                            using TextReader reader = new StreamReader(productVersionInfoFileName);
                            productVersionInfo = serializer.Deserialize(reader) as ProductVersionInfo;
                        }
                        catch (Exception e)
                        {
                            Log.Error(e, "Invalid file or file contents for Product Version Info, fileName '{0}'", productVersionInfoFileName);
                            throw new DeploymentException(e);
                        }

                        // DeploymentExceptions from the creation step pass through as they are;
                        // every other exception is wrapped into one.
                        try
                        {
                            CreateDataModelFile(databaseConnectionInfo, productVersionInfo, dataModelFileName);
                        }
                        catch (DeploymentException de)
                        {
                            throw de;
                        }
                        catch (Exception e)
                        {
                            throw new DeploymentException(e);
                        }
                    }
                    break;

                default:
                    Log.Error("Command (1st Parameter) not recognized");
                    throw new DeploymentException();
            }
        }

        /// <summary>
        /// Never returns normally: it always throws after logging, so callers need no code after
        /// it.
        /// </summary>
        private void Unsupported(string[] args, int pos)
        {
            Log.Error("Sorry but the value {0} used as parameter {1} is not supported at the present time.", args[pos], pos);
            throw new DeploymentException();
        }
    }
}
