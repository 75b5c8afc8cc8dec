
/*
 * Holds static database connection strings and server URL settings. Assigning OriUrl also rebuilds
 * dataUrl and UrlHeader from it.
 */
namespace SelsaRo.U8.OrderCenter.Portal
{
    internal class ListCommon
    {
        internal static string ConnStr = "server=10.10.12.49;database=UFDATA_004_2016;uid=sa;pwd=YOUR_PASSWORD";
        internal static string MetaConnStr = "server=10.10.12.49;database=UFMETA_004;uid=sa;pwd=YOUR_PASSWORD";

        internal static string MetaDBName
        {
            // Rebuilt from the current account id on every read, e.g. AccId "004" gives
            // "UFMeta_004".
            get { return "UFMeta_" + SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.AccId; }
        }

        internal static string dataUrl = "";
        internal static string UrlHeader = "";
        internal static string oriUrl = "";
        internal static string OriUrl
        {
            get
            {
                return oriUrl;
            }
            set
            {
                // A base X yields dataUrl X/common/querysql and UrlHeader X/common/. A trailing
                // slash on X would therefore produce a double slash.
                oriUrl = value;
                dataUrl = value + "/common/querysql";
                UrlHeader = value + "/common/";
            }
        }

        internal static string TestEBAutoid = "78388";

    }
}
