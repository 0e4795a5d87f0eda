/*
 * Sends a POST to a URL with an optional JSON body and one optional header, then reads a 200 OK
 * reply and deserializes its JSON into the response type.
 */
using System.Net;
using System.IO;
using Newtonsoft.Json;

namespace FenteLio
{
    public class WebHelper
    {
        public ResponseTypeT DoJsonPostRequest<RequestTypeT, ResponseTypeT>(string url,
            object bodyObjectToSerialize = null,
            string headerName = "",
            string headerValue = "")
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);

            webRequest.Method = "POST";
            webRequest.ContentType = "application/json; charset=utf-8";

            // The header is added only when both its name and value are non-empty, and it is
            // passed as one "name: value" string.
            if (headerName != "" && headerValue != "")
            {
                webRequest.Headers.Add(headerName + ": " + headerValue);
            }

            if (bodyObjectToSerialize != null)
            {
                // Disposing the writer closes the request stream, which completes the body before
                // GetResponse is called.
                using (var streamWriter = new StreamWriter(webRequest.GetRequestStream()))
                {
                    streamWriter.Write(JsonConvert.SerializeObject(bodyObjectToSerialize));
                }
            }
            else
            {
                //This is needed cause if we don;t send body we should turn off expecting it
                webRequest.ContentLength = 0;
            }
            
            using (HttpWebResponse httpResponse = (HttpWebResponse)webRequest.GetResponse())
            {
                HttpStatusCode statusCode = httpResponse.StatusCode;

                if (statusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        return JsonConvert.DeserializeObject<ResponseTypeT>(streamReader.ReadToEnd());
                    }
                }
            }

            // Reached when the response status is not 200 but GetResponse did not throw, for
            // example 204, giving null for reference types.
            return default(ResponseTypeT);
        }
    }
}
