/*
 * Result of a market update, or which download failed.
 */
namespace DRARITEC.Market
{
    public enum UpdateStatus
    {
        None,
        Success,
        DownloadManifestFailed,
        DownloadResourcesFailed
    }
}
