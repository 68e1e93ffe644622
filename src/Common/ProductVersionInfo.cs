namespace BrariVan.Deployment.Common
{
    /// <summary>
    /// The product and version whose design a model holds; read from XML.
    /// </summary>
    public class ProductVersionInfo
    {
        private string _productName;
        private string _version;

        public string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
    }
}
