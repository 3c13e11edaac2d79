namespace Jalnera
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// The name a bundle has in the resource versions: its last path part ("a/b.ab" gives "b.ab"),
        /// without the ".ab" tail unless isWithDotAB.
        /// </summary>
        public static string SplitToResVersionName(this string abName, bool isWithDotAB)
        {
            string name = abName.Substring(abName.LastIndexOf('/') + 1);
            return isWithDotAB || !name.EndsWith(".ab") ? name : name.Substring(0, name.Length - 3);
        }
    }
}
