/*
 * Builds the market folder URLs from a fixed host, the application id, the "MarketV3" folder and a
 * language name. The FTP form ends with a slash and serves the metadata listing; the HTTP form has
 * no trailing slash, so its last segment is the language, which Manifest takes as the local folder
 * name before appending "/" and a file name.
 */
using UnityEngine;

namespace DRARITEC.Market
{
    public class UrlBuilder
    {
        /// <summary>
        /// Name of Application.systemLanguage, with English used when the language is Unknown.
        /// </summary>
        public static string Language
        {
            get
            {
                if (Application.systemLanguage == SystemLanguage.Unknown)
                {
                    return SystemLanguage.English.ToString();
                }
                else
                {
                    return Application.systemLanguage.ToString();
                }
            }
        }

        public static string CreateFtpMarketRootFolderURL()
        {
            return CreateFtpMarketRootFolderURL(Language);
        }
        
        public static string CreateFtpMarketRootFolderURL(string language)
        {
            string folder =
                "ftp://cdn-origin.example/" +
                ApplicationIdentifier + "/" +
                "MarketV3" + "/" +
                language + "/";
            // Passing through Uri normalizes the text and throws UriFormatException if the result
            // is not a valid absolute URI.
            System.Uri ftpMarketFolder = new System.Uri(folder);
            return ftpMarketFolder.AbsoluteUri;
        }
        
        public static string CreateMarketRootFolderURL()
        {
            return CreateMarketRootFolderURL(Language);
        }

        /// <summary>
        /// No trailing slash here, so callers can append "/" plus a file name and read the language
        /// as the last segment.
        /// </summary>
        public static string CreateMarketRootFolderURL(string language)
        {
            string folder = 
                "http://cdn.example/" +
                ApplicationIdentifier + "/" +
                "MarketV3" + "/" +
                language;
            System.Uri marketRootFolder = new System.Uri(folder);
            return marketRootFolder.AbsoluteUri;
        }

        #region Params
        
        private static string ApplicationIdentifier
        {
            get
            {
                return "com.example.market";
            }
        }
        
        #endregion
    }
}
