/*
 * Models a geocoding JSON response and builds it from JSON text. DataContractJsonSerializer fills
 * the public fields by name, so status, results, address_components, geometry, location and the
 * rest must keep the exact key names of the JSON. Status and LocationType expose the raw strings
 * as enums, giving UNKNOW for an empty or unrecognised value, and the two indexers filter results
 * or address components by type name. JSonParse works on bytes the caller already fetched, as
 * Geocode.Search does, while JSonParseFromUri downloads the body itself and returns null on any
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Net;
using System.Text;


namespace FenteLio
{
    /// <summary>
    /// Parser de réponse Google Place au format Json
    /// </summary>
    public class GeocodeResponse
    {
        /// <summary>
        /// Statut de la reponse
        /// </summary>
        public string status = "";
        /// <summary>
        /// Maps the status string with an exact, case-sensitive switch: "OK" gives StatusTypes.OK,
        /// while "ok", an unlisted code, an empty string or null falls through to UNKNOW.
        /// </summary>
        public StatusTypes Status
        {
            get
            {
                if (status != "")
                {
                    try
                    {
                        switch (status)
                        {
                            case "OK":
                                return StatusTypes.OK;
                            case "ZERO_RESULTS":
                                return StatusTypes.ZERO_RESULTS;
                            case "OVER_QUERY_LIMIT":
                                return StatusTypes.OVER_QUERY_LIMIT;
                            case "REQUEST_DENIED":
                                return StatusTypes.REQUEST_DENIED;
                            case "INVALID_REQUEST":
                                return StatusTypes.INVALID_REQUEST;
                        }
                    }
                    catch (Exception ex)
                    {

                        return StatusTypes.UNKNOW;
                    }
                }

                return StatusTypes.UNKNOW;
            }
        }

        /// <summary>
        /// Status de retour d'une requete Place
        /// </summary>
        public enum StatusTypes
        {
            /// <summary>
            /// UNKNOW is the first member, so it is also the enum's default value 0.
            /// </summary>
            UNKNOW,
            OK,
            ZERO_RESULTS,
            OVER_QUERY_LIMIT,
            REQUEST_DENIED,
            INVALID_REQUEST
        }

        /// <summary>
        /// Result
        /// </summary>
        public Result[] results;
        /// <summary>
        /// Returns the results whose types list holds the enum member's name;
        /// response[Types.locality] picks results tagged "locality". With no results it returns an
        /// empty array, never null.
        /// </summary>
        public Result[] this[Result.AddressComponents.Types addressComponentsType]
        {
            get
            {
                List<Result> _return = new List<Result>();
                if (this.results != null && this.results.Length > 0)
                {
                    foreach (Result result in this.results)
                    {
                        // Contains is the LINQ extension over the string array, an exact
                        // case-sensitive comparison.
                        if (result.types.Contains(addressComponentsType.ToString()))
                        {
                            _return.Add(result);
                        }
                    }
                }

                return _return.ToArray();
            }
        }

        /// <summary>
        /// Retour de geocode au format Json.
        /// </summary>
        public class Result
        {
            /// <summary>
            /// Componment de l'adresse
            /// </summary>
            public AddressComponents[] address_components;
            /// <summary>
            /// Applies the same filter one level down: the address components of this result whose
            /// types contain the name, so result[Types.postal_code] gives the components tagged
            /// postal_code.
            /// </summary>
            public AddressComponents[] this[AddressComponents.Types addressComponentsType]
            {
                get
                {
                    List<AddressComponents> _return = new List<AddressComponents>();
                    if (this.address_components != null && this.address_components.Length > 0)
                    {
                        foreach (AddressComponents addressComponents in this.address_components)
                        {
                            if (addressComponents.types.Contains(addressComponentsType.ToString()))
                            {
                                _return.Add(addressComponents);
                            }
                        }
                    }

                    return _return.ToArray();
                }
            }

            /// <summary>
            /// Composant de l'adresse
            /// </summary>
            public class AddressComponents
            {
                /// <summary>
                /// Type de l'adresse
                /// </summary>
                public string[] types;
                /// <summary>
                /// Les différents type d'adresse
                /// </summary>
                public enum Types
                {
                    /// <summary>
                    /// Member names are compared by ToString with the strings in the JSON types
                    /// arrays, so each must stay spelled exactly like the service's type string;
                    /// renaming one stops it matching.
                    /// </summary>
                    street_address,
                    route,
                    intersection,
                    political,
                    country,
                    administrative_area_level_1,
                    administrative_area_level_2,
                    administrative_area_level_3,
                    colloquial_area,
                    locality,
                    sublocality,
                    neighborhood,
                    premise,
                    subpremise,
                    postal_code,
                    natural_feature,
                    airport,
                    park,
                    point_of_interest,
                    post_box,
                    street_number,
                    floor,
                    room
                }

                /// <summary>
                ///  Nom exact
                /// </summary>
                public string long_name = "";
                /// <summary>
                /// Abréviation (en générale le numéro postale)
                /// </summary>
                public string short_name = "";

                /// <summary>
                /// Retourne le nom de l'adresse
                /// </summary>
                public override string ToString()
                {
                    return long_name;
                }
            }

            /// <summary>
            /// Géométrie du résultat
            /// </summary>
            public Geometry geometry;

            /// <summary>
            /// Geometry
            /// </summary>
            public class Geometry
            {
                /// <summary>
                /// Location
                /// </summary>
                public Location location;
                /// <summary>
                /// The values lat -90 and lng -180 only hold for a Location built with new; the
                /// data contract serializer creates objects without running field initializers, so
                /// a deserialized Location lacking a key holds 0.
                /// </summary>
                public class Location
                {
                    /// <summary>
                    /// Latitude
                    /// </summary>
                    public double lat = -90;
                    /// <summary>
                    /// Longitude
                    /// </summary>
                    public double lng = -180;
                    public override string ToString()
                    {
                        // double.ToString follows the current culture, so a culture with a decimal
                        // comma would print 46,5; replacing commas keeps the "lat,lng" form, so
                        // 46.5 and 6.6 give "46.5,6.6".
                        return lat.ToString().Replace(",", ".") + "," + lng.ToString().Replace(",", ".");
                    }
                }

                /// <summary>
                /// Exactitude de la récupération des données
                /// </summary>
                public string location_type = "";
                /// <summary>
                /// Uses the same mapping pattern as Status: exact matches of the four location_type
                /// strings, and UNKNOW for anything else.
                /// </summary>
                public LocationTypes LocationType
                {
                    get
                    {
                        if (location_type != "")
                        {
                            try
                            {
                                switch (location_type)
                                {
                                    case "ROOFTOP":
                                        return LocationTypes.ROOFTOP;
                                    case "RANGE_INTERPOLATED":
                                        return LocationTypes.RANGE_INTERPOLATED;
                                    case "GEOMETRIC_CENTER":
                                        return LocationTypes.GEOMETRIC_CENTER;
                                    case "APPROXIMATE":
                                        return LocationTypes.APPROXIMATE;
                                }
                            }
                            catch (Exception ex)
                            {

                                return LocationTypes.UNKNOW;
                            }
                        }

                        return LocationTypes.UNKNOW;
                    }
                }
                /// <summary>
                /// Type d'exactitude de récupération des données
                /// </summary>
                public enum LocationTypes
                {
                    /// <summary>
                    /// As in StatusTypes, UNKNOW comes first and is the default value 0.
                    /// </summary>
                    UNKNOW,
                    ROOFTOP,
                    RANGE_INTERPOLATED,
                    GEOMETRIC_CENTER,
                    APPROXIMATE
                }

                /// <summary>
                /// Fenetre de recherche
                /// </summary>
                public ViewPort viewport;
                /// <summary>
                /// Holds the two corners of the suggested view box; each corner uses the same
                /// Location class, so it prints as "lat,lng".
                /// </summary>
                public class ViewPort
                {
                    /// <summary>
                    /// À propos du coin nord-est de la fenetre de recherche
                    /// </summary>
                    public Location northeast;
                    /// <summary>
                    /// À propos du coin sud-est de la fenetre de recherche
                    /// </summary>
                    public Location southwest;
                }

                /// <summary>
                /// Prints the location as "lat,lng", or an empty string when location is null.
                /// </summary>
                public override string ToString()
                {
                    if (location != null)
                        return location.ToString();

                    return "";
                }
            }

            /// <summary>
            /// Adresse complette
            /// </summary>
            public string formatted_address = "";
            /// <summary>
            /// Réponse partielle
            /// </summary>
            public string partial_match = "";

            /// <summary>
            /// Type de l'adresse retournée
            /// </summary>
            public string[] types;

            /// <summary>
            /// A Result prints as its formatted_address string.
            /// </summary>
            public override string ToString()
            {
                return this.formatted_address;
            }
        }

        /// <summary>
        /// Null bytes give null; malformed JSON makes ReadObject throw, and that exception reaches
        /// the caller, which Geocode.Search catches.
        /// </summary>
        internal static GeocodeResponse JSonParse(byte[] jsonBytes)
        {     
            if (jsonBytes != null)
            {
                using (MemoryStream ms = new MemoryStream(jsonBytes))
                {
                    // Deserialize the JSON data
                    DataContractJsonSerializer jsonSer = new DataContractJsonSerializer(typeof(GeocodeResponse));
                    // The serializer is built for GeocodeResponse, so nested Result, Geometry and
                    // Location objects are created from the JSON's nested objects through the
                    // declared field types.
                    return (GeocodeResponse)jsonSer.ReadObject(ms);
                }
            }
            return null;
        }

        /// <summary>
        /// Downloads the URI and parses the body as JSON. Any error returns null.
        /// </summary>
        internal static GeocodeResponse JSonParseFromUri(string uri)
        {
            // The reader and response are declared before the try so the finally block can close
            // whichever of them was opened.
            string _return = null;
            WebResponse response = null;
            StreamReader reader = null;
            try
            {
                HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
                request.Method = "GET";
                // GetResponse throws a WebException for an HTTP error status such as 404, which
                // also ends in the null return.
                response = request.GetResponse();
                reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                _return = reader.ReadToEnd();

                // The downloaded text is turned back into UTF-8 bytes so it can be parsed from a
                // stream the same way JSonParse does.
                byte[] jsonBytes = UTF8Encoding.UTF8.GetBytes(_return);
                if (jsonBytes != null)
                {
                    using (MemoryStream ms = new MemoryStream(jsonBytes))
                    {
                        // Deserialize the JSON data
                        DataContractJsonSerializer jsonSer = new DataContractJsonSerializer(typeof(GeocodeResponse));
                        return (GeocodeResponse)jsonSer.ReadObject(ms);
                    }
                }

            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Runs after the success return as well as after errors; the reader is closed
                // before the response whose stream it reads.
                if (reader != null) reader.Close();
                if (response != null) response.Close();
            }
            
            return null;
        }
    }
}
