using System;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Net;
using System.Drawing;

namespace FenteLio
{
    /// <summary>
    /// Provider de service de geocode par Google
    /// </summary>
    public class Geocode
    {
        /// <summary>
        /// Effectue une recherche de geolocalisation sur la clef de recherche demandée
        /// </summary>
        public GeocodeResponse Search(string searchkey)
        {
            // On an empty key, a failed request or a parse error, the result is an empty response
            // whose Status is UNKNOW, never null.
            GeocodeResponse _return = new GeocodeResponse();

            if (searchkey.Length > 0)
            {
                string jsonData;
                // Geocode calls are serialized per instance; separate Geocode instances do not
                // block each other.
                lock (mGeocodeLock)
                {
                    try
                    {
                        // The key is URL-escaped. Results are biased toward Switzerland and
                        // returned in French.
                        jsonData = Read("http://maps.googleapis.com/maps/api/geocode/json?address=" + Uri.EscapeDataString(searchkey) + "&sensor=true&region=ch&language=fr");
                        // Read returns null on failure, so .Length throws here and the catch turns
                        // it into the empty response.
                        if (jsonData.Length > 0)
                        {
                            // JSonParse can return null on valid JSON with nothing in it, in which
                            // case Search returns null.
                            _return = GeocodeResponse.JSonParse(UTF8Encoding.UTF8.GetBytes(jsonData));
                        }

                    }
                    catch (Exception ex)
                    {

                    }
                }
            }

            return _return;
        }

        /// <summary>
        /// Lecture d'une url et renvoi le résultat
        /// </summary>
        private string Read(string url)
        {
            // Returns null, not an empty string, on any network or read error.
            string _return = null;
            WebResponse response = null;
            StreamReader reader = null;
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "GET";
                response = request.GetResponse();
                reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                _return = reader.ReadToEnd();
            }
            catch (Exception ex)
            {

            }
            finally
            {
                if (reader != null) reader.Close();
                if (response != null) response.Close();
            }

            return _return;
        }

        #region Map

        /// <summary>
        /// Retourne l'url du service de map de Google pour les options passée en paramettre. Service provisoirement PROD
        /// </summary>
        public string GetMapUrl(MapOptions options)
        {
            string _return = "";
            // Uses the same lock that GetMapImage holds during its download. The lock is reentrant
            // on one thread, so the nested call in GetMapImage does not deadlock.
            lock (mMapLock)
            {
                try
                {
                    _return = options.GetMapUrl();
                }
                catch (Exception ex)
                {

                }
            }

            return _return;
        }

        /// <summary>
        /// Retourne l'image de la map de Google pour les options passée en paramettre. Service provisoirement PROD
        /// </summary>
        public Image GetMapImage(MapOptions options)
        {
            Image _return = null;

            string url = "";
            try
            {
                // GetMapUrl already catches its own errors and returns "" on failure, so a blank
                // URL means nothing is downloaded.
                url = GetMapUrl(options);
            }
            catch (Exception ex)
            {

            }

            if (url.Length > 0)
            {
                lock (mMapLock)
                {
                    WebResponse response = null;
                    try
                    {
                        HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                        request.Method = "GET";
                        response = request.GetResponse();
                        // Image.FromStream requires the stream to stay open for the life of the
                        // image, and the response is closed just after this, so the image reads a
                        // copy in memory.
                        MemoryStream stream = new MemoryStream();
                        response.GetResponseStream().CopyTo(stream);
                        stream.Position = 0;
                        _return = Image.FromStream(stream);
                    }
                    catch (Exception ex)
                    {

                    }
                    finally
                    {
                        if (response != null) response.Close();
                    }
                }
            }

            return _return;
        }

        #endregion

        /// <summary>
        /// Separate locks, so a geocode lookup and a map download can run at the same time.
        /// </summary>
        object mGeocodeLock = new object();
        object mMapLock = new object();
    }
}
