namespace DRARITEC.IAP
{
    /// <summary>
    /// A product to register with the store in IAPManager.Init.
    /// </summary>
    public class ProductInfo
    {
        public ProductInfo(string id, ProductType type)
        {
            Id = id;
            Type = type;
        }

        public string Id { get; private set; }

        public ProductType Type { get; private set; }
    }
}
