using System;

namespace DRARITEC.IAP
{
    /// <summary>
    /// The device clock.
    /// </summary>
    public class DefaultTimeProvider : ITimeProvider
    {
        public DateTime Now
        {
            get { return DateTime.Now; }
        }
    }
}
