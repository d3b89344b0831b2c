namespace Privilge.IntegrateEvritraID
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;

    public class HttpResult
    {
        /// <summary>
        /// The response's status; 0 when no response came.
        /// </summary>
        public HttpStatusCode Statu { get; set; }

        public string ResponseContent { get; set; }
    }

    public static class HttpCommProcess
    {
        /// <summary>
        /// Sends a GET with the parameters as a URL-encoded query string. An error status or a
        /// failed connection comes back as the result, not as an exception.
        /// </summary>
        public static HttpResult GetRequest(string url, Hashtable parameters)
        {
            List<string> pairs = new List<string>();
            if (parameters != null)
            {
                foreach (DictionaryEntry entry in parameters)
                {
                    pairs.Add(Uri.EscapeDataString(Convert.ToString(entry.Key)) + "=" + Uri.EscapeDataString(Convert.ToString(entry.Value)));
                }
            }
            if (pairs.Count > 0)
            {
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", pairs);
            }

            HttpResult result = new HttpResult();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    Read(response, result);
                }
            }
            catch (WebException e)
            {
                LogHelper.Info(url + " " + e.Message);
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null)
                {
                    using (response)
                    {
                        Read(response, result);
                    }
                }
            }
            return result;
        }

        private static void Read(HttpWebResponse response, HttpResult result)
        {
            result.Statu = response.StatusCode;
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                result.ResponseContent = reader.ReadToEnd();
            }
        }
    }
}
