using System.Text;
using UnityEngine;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 字符串工具类
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// 参数分隔字符 .
        /// </summary>
        public const char DOT_CHAT = '.';
        
        /// <summary>
        /// 路径分隔字符 /
        /// </summary>
        public const char PATH_SYMBOL_CHAR = '/';

        /// <summary>
        /// 文件协议
        /// </summary>
        public const string PATH_FILE = "file:/";
        
        /// <summary>
        /// 路径符号 /
        /// </summary>
        public const string PATH_SYMBOL = "/";

        /// <summary>
        /// AssetBundle 文件的后缀名
        /// </summary>
        public const string DOT_AB = ".ab";

        /// <summary>
        /// 获取对象类型的完整类名
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static string GetQualifiedClassName(System.Object target)
        {
            // Gives the namespace-qualified name, e.g. "System.String" for a string target.
            return target.GetType()?.FullName;
        }

        /// <summary>
        /// 解析 string 为 int
        /// </summary>
        public static int ParseInt(this string value)
        {
            // TryParse leaves valueInt at 0 on failure, so null, "", "abc" and out-of-range text
            // like "99999999999" all return 0, the same as "0".
            int.TryParse(value, out int valueInt);
            return valueInt;
        }

        /// <summary>
        /// 内部临时变量
        /// </summary>
        private static string mResourcePathTemp;
        /// <summary>
        /// Both path methods share these statics, so each call overwrites the path returned by the
        /// previous call.
        /// </summary>
        private static StringBuilder mSbd;

        /// <summary>
        /// 获取 应用程序 的可读写目录下的资源路径
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        /// <param name="isText"></param>
        /// <returns></returns>
        public static string ResourceReadWritePath(string path, string fileName, bool isText = false)
        {
            mResourcePathTemp = Application.persistentDataPath.Append(ref mSbd, path, fileName);

            // The file:/ scheme is added only after path and fileName are joined, so it always
            // lands at the very start.
            if (isText)
                mResourcePathTemp = PATH_FILE.Append(ref mSbd, mResourcePathTemp);

            return mResourcePathTemp;
        }

        /// <summary>
        /// 获取 应用程序 的只读目录下的资源路径
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        /// <param name="isText"></param>
        /// <returns></returns>
        public static string ResourceReadOnlyPath(string path, string fileName, bool isText = false)
        {
            // Same as the read-write version, but rooted at streamingAssetsPath instead of
            // persistentDataPath.
            mResourcePathTemp = Application.streamingAssetsPath.Append(ref mSbd, path, fileName);

            if (isText)
                mResourcePathTemp = PATH_FILE.Append(ref mSbd, mResourcePathTemp);

            return mResourcePathTemp;
        }
    }
}
