namespace DRARITEC.IAP
{
    /// <summary>
    /// IAPManager's product: IsPurchased turns true when the store reports it paid.
    /// </summary>
    internal class Product : IProduct
    {
        public Product(string id, ProductType type)
        {
            Id = id;
            Type = type;
        }

        public string Id { get; private set; }

        public ProductType Type { get; private set; }

        public bool IsPurchased { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1}, purchased: {2})", Id, Type, IsPurchased);
        }
    }
}
