// Stand-in for the Unity engine (Texture, Texture2D, WWW, WWWForm): written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Texture2D and WWW types. A request finishes inside the WWW constructor and
    /// blocks the caller, yet isDone turns true only on a later frame.
    /// </summary>
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        // a 1x1 transparent PNG
        static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        public byte[] imageBytes;
        /// <summary>
        /// The width and height are ignored.
        /// </summary>
        public Texture2D(int width, int height) { }
        public bool LoadImage(byte[] data)
        {
            imageBytes = data;
            return true;
        }
        public byte[] EncodeToPNG() { return imageBytes != null ? (byte[])imageBytes.Clone() : (byte[])blankPng.Clone(); }
    }

    public class WWWForm
    {
        public Dictionary<string, string> fields = new Dictionary<string, string>();
        public Dictionary<string, byte[]> binaryFields = new Dictionary<string, byte[]>();
        public Dictionary<string, string> fileNames = new Dictionary<string, string>();
        public Dictionary<string, string> mimeTypes = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value ?? ""; }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            binaryFields[fieldName] = contents;
            if (fileName != null) fileNames[fieldName] = fileName;
            if (mimeType != null) mimeTypes[fieldName] = mimeType;
        }
    }

    // A download: done one frame after it was made (the fetch itself happens at construction).
    public class WWW : IDisposable, IStandInWait
    {
        public static Action<WWW> requested;   // the host may watch requests
        readonly int madeFrame;
        byte[] data;
        public string url { get; private set; }
        public WWWForm form { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return Time.frameCount > madeFrame; } }
        bool IStandInWait.ready { get { return isDone; } }
        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); if (data != null) t.LoadImage(data); return t; } }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url; this.form = form; madeFrame = Time.frameCount;
            if (requested != null) requested(this);
            Fetch();
        }
        void Fetch()
        {
            try
            {
                if (string.IsNullOrEmpty(url)) { error = "empty URL"; return; }
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                    {
                        System.Net.Http.HttpResponseMessage resp;
                        if (form == null) resp = client.GetAsync(url).GetAwaiter().GetResult();
                        else
                        {
                            System.Net.Http.MultipartFormDataContent content = new System.Net.Http.MultipartFormDataContent();
                            foreach (KeyValuePair<string, string> kv in form.fields) content.Add(new System.Net.Http.StringContent(kv.Value), kv.Key);
                            foreach (KeyValuePair<string, byte[]> kv in form.binaryFields)
                            {
                                string fn; form.fileNames.TryGetValue(kv.Key, out fn);
                                content.Add(new System.Net.Http.ByteArrayContent(kv.Value ?? new byte[0]), kv.Key, fn ?? kv.Key + ".dat");
                            }
                            resp = client.PostAsync(url, content).GetAwaiter().GetResult();
                        }
                        data = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                    return;
                }
                string path = url;
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    try { path = new Uri(url).LocalPath; } catch (Exception) { path = url.Substring(7); }
                }
                if (File.Exists(path)) data = File.ReadAllBytes(path);
                else error = "Couldn't open file " + path;
            }
            catch (Exception e) { error = e.GetType().Name + ": " + e.Message; data = null; }
        }
        public void Dispose() { }
    }
}
