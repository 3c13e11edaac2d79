/*
 * Registers the UI manager's log messages with Tester when constructed.
 */
using Jalnera.Framework;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// UIManager log
    /// </summary>
    public class TesterUI : Singletons<TesterUI>, ITester
    {
        public const int LOG0 = 0;
        public const int LOG1 = 1;
        public const int LOG2 = 2;
        public const int LOG3 = 3;
        public const int LOG4 = 4;
        public const int LOG5 = 5;
        public const int LOG6 = 6;

        public TesterUI()
        {
            Tester _instance = Tester.Instance;
            // queue to Tester
            _instance.AddTester(this);
            // register
            _instance.AddLogger(this, LOG0, $"warning: View is null when destroy a ui. name is {{0}}");
            _instance.AddLogger(this, LOG1, $"log: UI track {{0}} signed wiht destroyed.");
            _instance.AddLogger(this, LOG2, $"warning: Arg do not allow empty when load target ui panel. Type is {{0}}");
            _instance.AddLogger(this, LOG3, $"error: UI reference is null, ui name is {{0}}");
            _instance.AddLogger(this, LOG4, $"error: UIPanel 的模板不可见，name: {{0}}");
            _instance.AddLogger(this, LOG5, $"error: 加载的Prefab没有增加对应UIPanel组件: {{0}}");
            _instance.AddLogger(this, LOG6, $"error: 资源加载错误：{{0}}");
        }

        #region ITester
        /// <summary>
        /// When empty, Tester.AddTester fills this with "TesterUI" at registration.
        /// </summary>
        public string Name { get; set; }
        #endregion
    }
}
