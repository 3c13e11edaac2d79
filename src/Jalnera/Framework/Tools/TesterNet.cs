/*
 * Registers the HTTP layer's log messages with Tester, and prints a request's form body between a
 * header line and a footer line.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// web通讯 log
    /// </summary>
    public class TesterNet : Singletons<TesterNet>, ITester
    {
        public const int LOG0 = 0;
        public const int LOG1 = 1;
        public const int LOG2 = 2;
        public const int LOG3 = 3;
        public const int LOG4 = 4;
        public const int LOG5 = 5;
        public const int LOG7 = 7;
        public const int LOG8 = 8;
        public const int LOG9 = 9;

        public TesterNet()
        {
            Tester _instance = Tester.Instance;
            // queue to Tester
            _instance.AddTester(this);
            // register
            _instance.AddLogger(this, LOG0, "error: http request send failed..{0} URL: {1} RESPONSE CODE: {2}");
            // LOG0 reports failure text, URL and response code in one line with three arguments.
            // LOG1 to LOG3 each print one of these as a separate error line.
            _instance.AddLogger(this, LOG1, "error: http request send failed..{0}");
            _instance.AddLogger(this, LOG2, "error: URL: {0}");
            _instance.AddLogger(this, LOG3, "error: RESPONSE CODE: {0}");
            _instance.AddLogger(this, LOG4, "log: call server.. {0}", "#1AE6E6");
            // LOG5, LOG7, LOG8 and LOG9 have no "log", "warning" or "error" prefix, so Tester
            // prints them with Debug.Log.
            _instance.AddLogger(this, LOG5, "http request from www.");
            _instance.AddLogger(this, LOG7, "POST Params: ");
            _instance.AddLogger(this, LOG8, "{0}");
            _instance.AddLogger(this, LOG9, "POST Params end..");
        }

        #region 工具方法
        /// <summary>
        /// Removed unless G_LOG is defined. When it runs, it prints three lines in order: LOG7, the
        /// body, then LOG9.
        /// </summary>
        [System.Diagnostics.Conditional("G_LOG")]
        public void LogRequestParams(HTTPRequest request)
        {
            Tester.Instance.Log(TesterNet.Instance, LOG7);
            // The form bytes are decoded as UTF-8 and passed as the argument of the "{0}" message,
            // so braces inside the body are not read as format items.
            var formData = System.Text.Encoding.UTF8.GetString(request.FormData.data);
            Tester.Instance.Log(TesterNet.Instance, LOG8, formData);
            Tester.Instance.Log(TesterNet.Instance, LOG9);
        }
        #endregion

        #region ITester
        public string Name { get; set; }
        #endregion
    }
}
