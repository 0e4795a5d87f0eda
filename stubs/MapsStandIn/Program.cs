// Stand-in for the maps web services that Geocode calls: the geocode JSON service and the static
// map image service. It is not the real service. It answers geocode requests from the few Swiss
// places in places.json beside it, and static map requests with a blank PNG of the size asked.
// Clients reach it as an HTTP proxy, so the library keeps its own URLs.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace MapsStandIn
{
    public static class MapsServer
    {
        public static void Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: MapsStandIn PORT");
                return;
            }
            Start(port);
            Console.WriteLine("Maps stand-in listening on port " + port + ".");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Serves both services on the port until the returned listener is closed.
        /// </summary>
        public static HttpListener Start(int port)
        {
            JsonArray places = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "places.json"))).AsArray();
            // A proxied request names the service's own host, which only the wildcard prefix accepts.
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    Answer(context, places);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, JsonArray places)
        {
            HttpListenerResponse response = context.Response;
            byte[] body;
            if (context.Request.Url.AbsolutePath == "/maps/api/geocode/json")
            {
                string[] words = Words(context.Request.QueryString["address"] ?? "");
                JsonArray results = new JsonArray(places
                    .Where(place => words.All(Words((string)place["formatted_address"]).Contains))
                    .Select(place => place.DeepClone()).ToArray());
                JsonObject answer = new JsonObject
                {
                    ["status"] = results.Count > 0 ? "OK" : "ZERO_RESULTS",
                    ["results"] = results
                };
                response.ContentType = "application/json; charset=utf-8";
                body = Encoding.UTF8.GetBytes(answer.ToJsonString());
            }
            else if (context.Request.Url.AbsolutePath == "/maps/api/staticmap")
            {
                string[] size = (context.Request.QueryString["size"] ?? "").Split('x');
                using (Bitmap image = new Bitmap(int.Parse(size[0]), int.Parse(size[1])))
                using (MemoryStream png = new MemoryStream())
                {
                    image.Save(png, ImageFormat.Png);
                    body = png.ToArray();
                }
                response.ContentType = "image/png";
            }
            else
            {
                response.StatusCode = 404;
                body = new byte[0];
            }
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>
        /// The words of a text in lower case and without accents, so "Genève" and "geneve" match.
        /// </summary>
        private static string[] Words(string text)
        {
            string plain = new string(text.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
            return Regex.Split(plain.ToLowerInvariant(), @"[^\p{L}\p{N}]+").Where(word => word.Length > 0).ToArray();
        }
    }
}
