namespace DRARITEC.Bears.InApp
{
    /// <summary>
    /// One row of InAppInfo.csv: a purchase name and the store id that unlocks it.
    /// </summary>
    public class InAppInfo
    {
        public string PurchaseObj { get; set; }

        public string PurchaseIdendificator { get; set; }
    }
}
