using System;

namespace DRARITEC.IAP
{
    /// <summary>
    /// The clock IAPManager stamps its transactions with.
    /// </summary>
    public interface ITimeProvider
    {
        DateTime Now { get; }
    }
}
