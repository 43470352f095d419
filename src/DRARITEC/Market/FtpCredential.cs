/*
 * Supplies a fixed FTP user name and password as compile-time constants.
 */
namespace DRARITEC.Market
{
    internal class FtpCredential
    {
        public const string UserName = "ftp_readonly_user";

        public const string Password = "YOUR_FTP_PASSWORD";
    }
}
