using System;
using System.IO;
using UnityEngine;

namespace DRARITEC
{
    public static class TextureUtils
    {
        private const string GalleryFolder = "Gallery";

        /// <summary>
        /// Saves the texture as a PNG into the Gallery folder under Application.persistentDataPath,
        /// named by the time of saving.
        /// </summary>
        public static void SaveToGallery(Texture2D texture)
        {
            string folder = Path.Combine(Application.persistentDataPath, GalleryFolder);
            Directory.CreateDirectory(folder);
            string fileName = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png";
            File.WriteAllBytes(Path.Combine(folder, fileName), texture.EncodeToPNG());
        }
    }
}
