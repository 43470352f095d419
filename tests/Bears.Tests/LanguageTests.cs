/*
 * Checks how the device's language facts choose the localization. Launch repeats Game.Start but
 * sets the system language and locale between the reset and the scene load, so the game reads them
 * when it wakes. The offline purchase message is used to read localized text.
 */
using System.Linq;
using DRARITEC.UI;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void BrazilianPortugueseGetsPortugueseAndPortugalGetsEnglish()
        {
            Launch(SystemLanguage.Portuguese, "BR", "pt");
            // With the same Portuguese system language, country BR gives the Portuguese title and
            // PT gives the English one.
            Assert.Equal("Sem internet", OfflinePurchaseMessageTitle());

            Launch(SystemLanguage.Portuguese, "PT", "pt");
            Assert.Equal("No Internet", OfflinePurchaseMessageTitle());
        }

        [Fact]
        public void UnknownSystemLanguageUsesTheLocaleAndUnknownLanguagesFallBackToEnglish()
        {
            Launch(SystemLanguage.Unknown, "IN", "hi");
            // An unknown system language falls back to the locale's language, and "hi" selects
            // Hindi.
            Assert.Equal("Hindi", Localization.language);

            Launch(SystemLanguage.German, "DE", "de");
            // A German device still ends in English.
            Assert.Equal("English", Localization.language);
        }

        /// <summary>Game.Start on a device whose language facts are set before the game wakes.</summary>
        private static void Launch(SystemLanguage system, string country, string language)
        {
            EngineHost.Reset();
            // These facts must be set before Scenes.Register and the Start scene load, or the game
            // wakes with the defaults.
            EngineHost.SystemLanguage = system;
            EngineHost.LocaleCountry = country;
            EngineHost.LocaleLanguage = language;
            Scenes.Register();
            EngineHost.LoadScene("Start");
            EngineHost.RunFor(1f);
        }

        /// <summary>Offline, a tap on the locked Catch entry and Buy end in the no-internet message.</summary>
        private static string OfflinePurchaseMessageTitle()
        {
            // The device is made unreachable before Buy is pressed so the purchase ends in the
            // no-internet message.
            EngineHost.InternetReachability = NetworkReachability.NotReachable;
            Game.Click(GameObject.Find("Catch").transform, "Button");
            Game.Click(Game.FindObject<PurchasePopup>(), "BuyButton");
            EngineHost.RunFor(1f);
            return Game.FindObject<MessagePopup>().GetComponentsInChildren<UILabel>().First(l => l.name == "Title").text;
        }
    }
}
