// Stand-in for Unity's WWWForm: form fields, url-encoded into data.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> mFields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            mFields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", mFields)); } }
    }
}
