using System.Collections.Generic;

namespace DRARITEC.UserInput
{
    /// <summary>
    /// Provides information about user input (touches).
    /// </summary>
    public interface IInputController
    {
        /// <summary>
        /// Gets or sets whether the input controller is enabled.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets the <see cref="Touch"/>es registered during the last <see cref="Update"/>.
        /// </summary>
        IEnumerable<Touch> Touches { get; }

        /// <summary>
        /// The zoom delta registered during the last <see cref="Update"/>.
        /// </summary>
        float DeltaZoom { get; }

        /// <summary>
        /// Reset registered touches and updates the <see cref="Touches"/> property.
        /// </summary>
        void ResetTouches();

        /// <summary>
        /// Polls new user input.
        /// </summary>
        void Update();
    }
}
