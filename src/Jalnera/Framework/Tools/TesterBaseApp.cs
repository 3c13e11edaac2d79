namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// The app's general log, for messages without a registered format.
    /// </summary>
    public class TesterBaseApp : Singletons<TesterBaseApp>, ITester
    {
        public TesterBaseApp()
        {
            Tester.Instance.AddTester(this);
        }

        #region ITester
        public string Name { get; set; }
        #endregion
    }
}
