/*
 * Keeps a per-language local copy of market files in sync with a remote listing that maps each
 * file name to an integer version. Init fixes the server and local folders, fetches the listing
 * over FTP (retrying with English folders when that fails and no local listing exists), then
 * downloads new or outdated files over HTTP into files with a staging suffix. Only if every needed
 * file arrives are they moved into place and the listing saved. Last, the folder is compared with
 * the saved listing to delete extras, find the HTML entry page and set Inited. Every path helper
 * reads the folder fields, so Init or SwitchLocale must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace DRARITEC.Market
{
    public class Manifest : MonoBehaviour
    {
        #region Params

        /// <summary>
        /// Folder under persistentDataPath that holds one subfolder per language.
        /// </summary>
        private const string _pluginFolderName = "MarketV3";
        /// <summary>
        /// Appended to a file's local path while it is downloaded; TryToUpdateResources counts
        /// names containing it to decide whether the whole update arrived.
        /// </summary>
        private const string _stagingAreaSuffix = ".downloading";
        private string _manifestFileName;
        private string _serverResourcesFolder;
        /// <summary>
        /// Local copy folder, built as persistentDataPath/MarketV3/&lt;last segment of the server
        /// folder URL&gt;, so each language gets its own folder.
        /// </summary>
        private string _saveFolder;
        /// <summary>
        /// Set only by TryToSynchronizeFilesWithLocalManifest to the first folder file that starts
        /// with the platform prefix and contains ".html"; stays null when none matches.
        /// </summary>
        private string _indexHTML;
        /// <summary>
        /// Set to a failure value by failed downloads and to Success after a full update; read only
        /// by DonwloadMetadata to decide on the English retry.
        /// </summary>
        private UpdateStatus _updateStatus;

        public bool Inited { get; private set; }

        /// <summary>
        /// Turns the local path of the HTML entry page into an absolute file URI; if no page was
        /// found, the null name concatenates as empty and the URI points at the save folder.
        /// </summary>
        public string MarketURL
        {
            get
            {
                Uri marketURI = new Uri(getAbsolutePathToFile(_indexHTML));
                return marketURI.AbsoluteUri;
            }
        }

        /// <summary>
        /// Combines the platform prefix with the base name, giving "android_files.json"; the same
        /// name is used for the saved local listing.
        /// </summary>
        private static string ManifestName
        {
            get
            {
                string manifestName = "files.json";
                return PlatformPrefix + manifestName;
            }
        }

        private static string PlatformPrefix
        {
            get
            {
                return "android_";
            }
        }

        #endregion

        #region Init

        /// <summary>
        /// Coroutine that callers run with StartCoroutine and wait on. Synchronization runs even
        /// when the listing download or update fails, so a previously saved listing and its files
        /// still decide Inited.
        /// </summary>
        public IEnumerator Init()
        {
            _manifestFileName = ManifestName;
            _serverResourcesFolder = UrlBuilder.CreateMarketRootFolderURL();
            // DirectoryInfo is used only to take the last segment of the URL, which is the
            // language name.
            string resourcesFolderName = new DirectoryInfo(_serverResourcesFolder).Name;
            _saveFolder = Application.persistentDataPath + "/" + _pluginFolderName + "/" + resourcesFolderName;
            CreateDirectoryIfNeeded(_saveFolder);
            
            //Download server files manifest 
            bool metadataDonloaded = false;
            string manifest = string.Empty;
            // The callback writes only on success, so on failure manifest stays empty and the
            // update step is skipped.
            yield return StartCoroutine(DonwloadMetadata((success, metadata) =>
                {
                    if (success)
                    {
                        manifest = metadata;
                        metadataDonloaded = true;
                    }
                }));
            
            //We found the manifest. We update
            if (metadataDonloaded)
            {
                yield return StartCoroutine(TryToUpdateResources(manifest));
            }

            //If something goes wrong, we simply synchronize the files with our manifest
            TryToSynchronizeFilesWithLocalManifest();

            Debug.Log("[Market] successfully inited: " + Inited);
            Debug.Log("[Market] local resources folder: " + _saveFolder);
        }

        /// <summary>
        /// Fetches the FTP folder metadata and reports it as compact JSON through onComplete(true,
        /// json), or onComplete(false, null) when nothing arrived. On failure, with a non-English
        /// device language and no saved listing for the current language, it switches all folders
        /// to English and tries once more.
        /// </summary>
        private IEnumerator DonwloadMetadata(Action<bool, string> onComplete)
        {
            string metadataJson = null;
            string server = UrlBuilder.CreateFtpMarketRootFolderURL();
            
            Debug.Log("[Market] Connecting to market server");
            yield return StartCoroutine(FTPMetaDownloader.DownloadFtpFolderMetaInCoroutine(server, "FTP_USER_PLACEHOLDER", "FTP_PASSWORD_PLACEHOLDER", (success, manifest) =>
            {
                if (success)
                {
                    // The downloaded metadata is reserialized into one JSON string, which is later
                    // parsed as a name-to-version dictionary and also saved as the local listing.
                    metadataJson = JsonConvert.SerializeObject(manifest, Formatting.None);
                }
                else
                {
                    _updateStatus = UpdateStatus.DownloadManifestFailed;
                }
            }));

            // When a listing is already saved for the current language, the retry is skipped so
            // that copy is kept instead of switching languages.
            if (_updateStatus == UpdateStatus.DownloadManifestFailed && UrlBuilder.Language != SystemLanguage.English.ToString() && !ManifestExists())
            {
                // Switching first matters: the update and sync that follow then read and write the
                // English save folder.
                SwitchLocale(SystemLanguage.English.ToString());
                server = UrlBuilder.CreateFtpMarketRootFolderURL(SystemLanguage.English.ToString());
                yield return StartCoroutine(FTPMetaDownloader.DownloadFtpFolderMetaInCoroutine(server, "FTP_USER_PLACEHOLDER", "FTP_PASSWORD_PLACEHOLDER", (success, manifest) =>
                {
                    if (success)
                    {
                        metadataJson = JsonConvert.SerializeObject(manifest, Formatting.None);
                    }
                    else
                    {
                        _updateStatus = UpdateStatus.DownloadManifestFailed;
                    }
                }));
            }

            // A null or empty JSON string counts as failure.
            if (string.IsNullOrEmpty(metadataJson))
            {
                onComplete(false, null);
                Debug.LogError("[Market] Manifest not found");
            }
            else
            {
                onComplete(true, metadataJson);
                Debug.Log("[Market] Manifest downloaded: " + metadataJson);
            }
        }

        /// <summary>
        /// Repeats the folder setup from Init for an explicit language, creating its save folder if
        /// needed.
        /// </summary>
        private void SwitchLocale(string language)
        {
            _manifestFileName = ManifestName;
            _serverResourcesFolder = UrlBuilder.CreateMarketRootFolderURL(language);
            string resourcesFolderName = new DirectoryInfo(_serverResourcesFolder).Name;
            _saveFolder = Application.persistentDataPath + "/" + _pluginFolderName + "/" + resourcesFolderName;
            CreateDirectoryIfNeeded(_saveFolder);
        }

        /// <summary>
        /// Compares file names in the save folder with keys of the saved listing. Example: folder
        /// {android_files.json, a.png, old.png}, listing {a.png, b.png}: old.png is deleted, the
        /// listing file is kept, b.png is missing, so Inited is false.
        /// </summary>
        private void TryToSynchronizeFilesWithLocalManifest()
        {
            //What we have
            string[] haveResources = new DirectoryInfo(_saveFolder).GetFiles().Select(o => o.Name).ToArray();
            // With no saved listing this is empty, which makes Inited false.
            string[] resourcesFromManifest = DeserializeLocalManifestToDictionary().Keys.ToArray();
            _indexHTML = haveResources.Where(f => f.StartsWith(PlatformPrefix)).FirstOrDefault(f => f.Contains(".html"));

            //What we need to delete
            string[] resourcesNeedToDelete = haveResources.Except(resourcesFromManifest).ToArray();

            //What we missed
            string[] resourcesMissed = resourcesFromManifest.Except(haveResources).ToArray();
            
            foreach (string resource in resourcesNeedToDelete)
            {
                // The listing file is never a key of itself, so it must be skipped here or sync
                // would delete it.
                if (resource != _manifestFileName)
                {
                    DeleteIfExist(resource);
                }
            }
            
            // True only when the listing names at least one file and none of them is missing from
            // the folder.
            Inited = resourcesFromManifest.Count() != 0 && resourcesMissed.Count() == 0;
        }
        
        /// <summary>
        /// All-or-nothing update: needed files are downloaded one after another into staging files,
        /// then staged files are counted. If the count matches, each is moved over its live file
        /// and the new listing is saved last; otherwise the staged files are deleted, leaving the
        /// old files and listing as they were.
        /// </summary>
        private IEnumerator TryToUpdateResources(string actualManifestJson)
        {
            IEnumerable<string> resourcesNeedToDownload = GetResourcesNeedToDownload(actualManifestJson);

            foreach (string resource in resourcesNeedToDownload)
            {
                // A failed download writes no staging file, which the count below detects.
                yield return StartCoroutine(DownloadInStagingArea(resource, actualManifestJson));
            }

            string[] downloadedResources = new DirectoryInfo(_saveFolder).GetFiles().Where(o => o.Name.Contains(_stagingAreaSuffix)).Select(o => o.Name)
                .ToArray();

            // Example: 3 files needed and 2 staged gives 2 != 3, so everything staged is
            // discarded.
            bool everythingIsDownloaded = downloadedResources.Count() == resourcesNeedToDownload.Count();

            if (everythingIsDownloaded)
            {
                foreach (string resource in resourcesNeedToDownload)
                {
                    ReplaceWithFileFromStagingArea(resource);
                }

                // Saved only after every file is in place, so a later run still sees outdated
                // entries if anything above stopped early.
                SaveNewManifest(actualManifestJson);
                _updateStatus = UpdateStatus.Success;
            }
            else
            {
                // These names already include the staging suffix, so DeleteIfExist removes the
                // staged copies, not the live files.
                foreach (string resource in downloadedResources)
                {
                    DeleteIfExist(resource);
                }
            }

            Debug.Log("[Market] Update is successfully completed: " + everythingIsDownloaded);
        }

        /// <summary>
        /// The live file is deleted first because File.Move throws when the destination already
        /// exists.
        /// </summary>
        private void ReplaceWithFileFromStagingArea(string resource)
        {
            DeleteIfExist(resource);
            
            string filePath = getAbsolutePathToFile(resource);
            string stagingAreaFilePath = filePath + _stagingAreaSuffix;

            File.Move(stagingAreaFilePath, filePath);
            Debug.Log("[Market] Resource " + resource + " replaced");
        }

        private bool ManifestExists()
        {
            string localPath = getAbsolutePathToFile(_manifestFileName);
            return File.Exists(localPath);
        }

        /// <summary>
        /// Returns an empty dictionary when no listing file is saved; callers treat that as nothing
        /// installed.
        /// </summary>
        private Dictionary<string, int> DeserializeLocalManifestToDictionary()
        {
            Dictionary<string, int> deserializeManifest = new Dictionary<string, int>();
            string localPath = getAbsolutePathToFile(_manifestFileName);
        
            if (File.Exists(localPath))
            {
                deserializeManifest = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(localPath));
            }

            return deserializeManifest;
        }

        /// <summary>
        /// Downloads one file over HTTP and writes it beside the live file with the staging suffix.
        /// It is rejected on a request error, or when the version derived from the server's
        /// Last-Modified header is lower than the listing's version: listing 500 against server 400
        /// fails, 500 against 500 passes.
        /// </summary>
        private IEnumerator DownloadInStagingArea(string resource, string actualManifestJson)
        {
            Dictionary<string, int> actualManifestDictionary = JsonConvert.DeserializeObject<Dictionary<string, int>>(actualManifestJson);
            string resourceUrl = getResourceURL(resource);
            WWW resourceWww = new WWW(resourceUrl);
            yield return resourceWww;

            if (!string.IsNullOrEmpty(resourceWww.error))
            {
                Debug.LogError(String.Format("[Market] Resource {0} not found", resourceUrl));
                _updateStatus = UpdateStatus.DownloadResourcesFailed;
                yield break;
            }
            
            int versionInServer = getVersionByLastModifiedHeader(resourceWww);
            // Names passed in all come from this listing's keys, so the lookup finds them.
            int neededVersion = actualManifestDictionary[resource];

            if (versionInServer < neededVersion)
            {
                Debug.LogError(String.Format("[Market] the resource {0} has not yet been updated on the server. Please wait", resourceUrl));
                _updateStatus = UpdateStatus.DownloadResourcesFailed;
                yield break;
            }

            string localPath = getAbsolutePathToFile(resource) + _stagingAreaSuffix;
            File.WriteAllBytes(localPath, resourceWww.bytes);
            Debug.Log("[Market] Resource " + localPath + " downloaded to staging area");
        }

        /// <summary>
        /// Parses the Last-Modified header, converts it to UTC and passes it through
        /// ToUnixTimestamp; returns 0 when the header is absent, so any positive listing version
        /// then fails. DateTime.Parse throws on a malformed header.
        /// </summary>
        private int getVersionByLastModifiedHeader(WWW resourceWww)
        {
            const string cLastModified = "Last-Modified";
            int version = 0;

            if (resourceWww.responseHeaders.Count > 0 && resourceWww.responseHeaders.ContainsKey(cLastModified))
            {
                string lastModified = resourceWww.responseHeaders[cLastModified];
                DateTime date = DateTime.Parse(lastModified).ToUniversalTime();
                version = date.ToUnixTimestamp();
            }

            return version;
        }

        private void DeleteIfExist(string resource)
        {
            string path = getAbsolutePathToFile(resource);
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            Debug.Log("[Market] Old resource " + path + " deleted");
        }

        #endregion

        #region Get resource needed to download
        
        /// <summary>
        /// Combines files listed remotely but absent from the folder with files that are new or
        /// have a higher version than in the saved listing. Example: remote {a:2, b:1, c:1}, saved
        /// {a:1, b:1}, folder {a, b}: update gives {a, c}, missing gives {c}, result {c, a}; Union
        /// drops the duplicate.
        /// </summary>
        private IEnumerable<string> GetResourcesNeedToDownload(string actualJsonManifest)
        {
            Dictionary<string, int> actualResources = JsonConvert.DeserializeObject<Dictionary<string, int>>(actualJsonManifest);
            Dictionary<string, int> oldResources = DeserializeLocalManifestToDictionary();

            IEnumerable<string> resourceNeedToUpdate = GetResourcesNeedToUpdate(actualResources, oldResources);

            string[] haveResources = new DirectoryInfo(_saveFolder).GetFiles().Select(o => o.Name).ToArray();
            string[] resourcesFromManifest = actualResources.Keys.ToArray();
            string[] resourcesNotFound = resourcesFromManifest.Except(haveResources).ToArray();

            return resourcesNotFound.Union(resourceNeedToUpdate).ToArray();
        }

        /// <summary>
        /// Keys present in both listings with a higher remote version, plus keys only in the remote
        /// listing; keys dropped remotely are not returned, and synchronization deletes their files
        /// later.
        /// </summary>
        private IEnumerable<string> GetResourcesNeedToUpdate(Dictionary<string, int> actualResources, Dictionary<string, int> oldResources)
        {
            string[] notActual = actualResources
                .Where(kv => oldResources.ContainsKey(kv.Key))
                .Where(kv => oldResources[kv.Key] < kv.Value)
                .Select(kv => kv.Key)
                .ToArray();

            string[] newResources = actualResources.Keys.Except(oldResources.Keys).ToArray();
            return notActual.Union(newResources).ToArray();
        }

        /// <summary>
        /// Overwrites any saved listing with the exact downloaded JSON.
        /// </summary>
        private void SaveNewManifest(string actualJsonManifest)
        {
            string localPath = getAbsolutePathToFile(_manifestFileName);
            File.WriteAllText(localPath, actualJsonManifest);
        }

        #endregion
        
        #region Utils

        private void CreateDirectoryIfNeeded(string directoryName)
        {
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }

        /// <summary>
        /// Joins with "/" onto the current save folder, so it depends on Init or SwitchLocale
        /// having run.
        /// </summary>
        private string getAbsolutePathToFile(string fileName)
        {
            return _saveFolder + "/" + fileName;
        }
        
        private string getResourceURL(string resource)
        {
            return _serverResourcesFolder + "/" + resource;
        }

        /// <summary>
        /// Cuts off the last path segment: for a URI ending in /a/b.html it keeps everything up to
        /// and including /a/.
        /// </summary>
        private string GetParentUriString(Uri uri)
        {
            return uri.AbsoluteUri.Remove(
                startIndex:  uri.AbsoluteUri.Length - uri.Segments.Last().Length
            );
        }

        #endregion
    }
}
