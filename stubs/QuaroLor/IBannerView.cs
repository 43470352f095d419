// The QuaroLor ad package's interfaces IBannerView and IParentalControl, which the game implements.
using System;
using UnityEngine;

namespace QuaroLor
{
    public interface IBannerView
    {
        event Action BannerClicked;
        event Action CloseClicked;

        void Show(Texture2D texture);
        void Hide();
    }

    public interface IParentalControl
    {
        /// <summary>
        /// Carries no arguments, so listeners learn only that an adult confirmed.
        /// </summary>
        event Action AgeConfirmed;
        void ShowParentalControl();
    }
}
