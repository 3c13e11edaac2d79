using UnityEngine;

namespace Jalnera.Framework
{
    /// <summary>
    /// A request as it goes to the server: its URL and, for a POST, its form.
    /// </summary>
    public class HTTPRequest
    {
        public HTTPRequest(string url, WWWForm formData)
        {
            URL = url;
            FormData = formData;
        }

        public string URL { get; private set; }
        public WWWForm FormData { get; private set; }
    }
}
