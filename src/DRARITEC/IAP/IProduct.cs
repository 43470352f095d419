namespace DRARITEC.IAP
{
    /// <summary>
    /// A store product as IAPManager knows it; ToString is meant for logs.
    /// </summary>
    public interface IProduct
    {
        string Id { get; }

        bool IsPurchased { get; }
    }
}
