/*
 * Whether a store product is used up or owned for good.
 */
namespace DRARITEC.IAP
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }
}
