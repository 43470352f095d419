/*
 * On Awake, picks the Localization language from Unity's system language and refines it with the
 * country and language codes of the Android default Locale. Each Is helper queries
 * java.util.Locale afresh. The checks run in a fixed order, so later ones override earlier ones.
 * The result is kept only if Localization already lists it; otherwise English is used.
 */
using System.Linq;
using UnityEngine;

namespace DRARITEC.Config
{
    public class LocalizationInitializer : MonoBehaviour
    {
        private bool IsBrazil()
        {
            AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
 
            // Only the country code is compared, so any language used with country BR counts.
            return obj_Locale.Call<string>("getCountry") == "BR";
        }

        private bool IsHindi()
        {
            AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
 
            return obj_Locale.Call<string>("getCountry") == "IN" && obj_Locale.Call<string>("getLanguage") == "hi" ;
        } 
                    
        private bool IsMalay()
        {
            AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
 
            return obj_Locale.Call<string>("getCountry") == "MY" && obj_Locale.Call<string>("getLanguage") == "ms" ;
        }
                
        /// <summary>
        /// This always returns false, so both Chinese system languages map to the simplified table.
        /// </summary>
        private bool NoSimplifiedChinese()
        {
			return false;
		}
                        
        private bool IsFilipino()
        {
            AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
 
            return obj_Locale.Call<string>("getCountry") == "PH" && obj_Locale.Call<string>("getLanguage") == "fil";
        }

        public void Awake()
        {
            string language = Application.systemLanguage.ToString();
            print("Current system language is " + language);
            
            AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
 
            Debug.Log("Country: " + obj_Locale.Call<string>("getCountry"));
            Debug.Log("Language: " + obj_Locale.Call<string>("getLanguage"));
            
            // Hindi and Malay are tried only when Unity reports the language as Unknown.
            if (language == "Unknown")
            {
                if (IsHindi())
                {
                    language = "Hindi";
                }
                else if (IsMalay())
                {
                    language = "Malay";
                }
            }

            // This runs for every language, so a PH locale with language fil overrides whatever
            // was chosen above.
            if(IsFilipino())
            {
                language = "Filipino";
            }

            if (language == "Chinese" || language == "ChineseSimplified")
            {
                if (NoSimplifiedChinese())
                {
                    language = "English";
                }
                else
                {
                    language = "Chinese (Simplified)";
                }
            }
            
            // Portuguese stays only for Brazil; country PT, for example, yields English.
            if (language == "Portuguese" && !IsBrazil())
            {
                language = "English";
            }
            
            // Any name missing from knownLanguages, including a system language that has no table,
            // falls back to English.
            if (Localization.knownLanguages.Any(l => l == language))
            {
                Localization.language = language;
            }
            else
            {
                Localization.language = "English";
            }
        }
    }
}
