/*
 * Runs the Geocode client against the local MapsServer, which it reaches as the default web proxy.
 * The tests check search results, lookups by address component type, the static map URL built from
 * MapOptions, and the size of the returned image. A class fixture starts one server for every test
 * in the class and closes its listener afterwards. The server returns a place only when each
 * accent-free, lower-case word of the query appears in that place's formatted address.
 */
using System;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using MapsStandIn;
using Xunit;
using static FenteLio.GeocodeResponse.Result.AddressComponents;
using static FenteLio.MapOptions;

namespace FenteLio.Tests
{
    /// <summary>
    /// Starts the maps stand-in and makes it the proxy, as http_proxy does for a program; local
    /// addresses still go direct.
    /// </summary>
    public class MapsStandInFixture : IDisposable
    {
        private readonly HttpListener mListener;

        public MapsStandInFixture()
        {
            int port = FreePort();
            mListener = MapsServer.Start(port);
            // The second argument bypasses the proxy for local addresses, so only non-local
            // requests, such as those to the maps host, go to the server on this port.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port, true);
        }

        public static int FreePort()
        {
            // Binding to port 0 lets the system pick an unused port; the probe is stopped so the
            // port can be bound again by the caller.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }

    public class GeocodeTests : IClassFixture<MapsStandInFixture>
    {
        [Fact]
        public void SearchFindsAKnownAddress()
        {
            // "Rhone" without an accent still matches "Rhône" because the server folds accents and
            // case before comparing words.
            GeocodeResponse response = new Geocode().Search("Rue du Rhone 1, Genève");

            Assert.Equal(GeocodeResponse.StatusTypes.OK, response.Status);
            GeocodeResponse.Result place = Assert.Single(response.results);
            Assert.Equal("Rue du Rhône 1, 1204 Genève, Suisse", place.formatted_address);
            Assert.Equal("46.2037,6.1468", place.geometry.ToString());
            Assert.Equal(GeocodeResponse.Result.Geometry.LocationTypes.ROOFTOP, place.geometry.LocationType);
            // The response indexer selects results by their own type, so it finds the
            // street_address result but nothing for locality. The result indexer below searches
            // the result's address components instead, and there locality is present.
            Assert.Same(place, Assert.Single(response[Types.street_address]));
            Assert.Empty(response[Types.locality]);
            Assert.Equal("Genève", Assert.Single(place[Types.locality]).long_name);
            Assert.Equal("GE", Assert.Single(place[Types.administrative_area_level_1]).short_name);
            Assert.Equal("1204", Assert.Single(place[Types.postal_code]).ToString());
        }

        [Fact]
        public void SearchAnswersUnknownAndEmptyKeys()
        {
            Geocode geocode = new Geocode();

            Assert.Equal(GeocodeResponse.StatusTypes.ZERO_RESULTS, geocode.Search("Atlantis").Status);
            // An empty key would match every place of the stand-in; UNKNOW shows that no request went out.
            GeocodeResponse empty = geocode.Search("");
            Assert.Equal(GeocodeResponse.StatusTypes.UNKNOW, empty.Status);
            Assert.Empty(empty[Types.locality]);
        }

        [Fact]
        public void MapUrlCarriesEveryOption()
        {
            MapOptions options = new MapOptions(new MapLocation(46.2037, 6.1468), new MapSize(640, 480), 15, MapTypes.terrain,
                new MapMarker('A', MapMarker.MarkerSize.mid, MapMarker.MarkerColor.blue));

            Assert.Equal("http://maps.googleapis.com/maps/api/staticmap?center=46.2037,6.1468&size=640x480&zoom=15"
                + "&maptype=terrain&markers=color:blue|size:mid|label:A|46.2037,6.1468&sensor=false", new Geocode().GetMapUrl(options));
        }

        [Fact]
        public void MapUrlRepairsOrDropsBadOptions()
        {
            Geocode geocode = new Geocode();
            // The zero and negative size values are replaced by 500 and the zero zoom by 12. The
            // options object itself is changed, as the next assertions show, and a null marker
            // adds no markers parameter.
            MapOptions options = new MapOptions(46.5, 6.6, 0, -1, 0, (MapMarker)null);

            Assert.Equal("http://maps.googleapis.com/maps/api/staticmap?center=46.5,6.6&size=500x500&zoom=12&maptype=roadmap&sensor=false",
                geocode.GetMapUrl(options));
            Assert.Equal(500, options.Size.Height);
            Assert.Equal(12, options.Zoom);
            // Without a location, GetMapUrl returns an empty string instead of a URL.
            Assert.Equal("", geocode.GetMapUrl(new MapOptions { Location = null }));
        }

        [Fact]
        public void MapImageHasTheSizeAskedFor()
        {
            // The server answers a staticmap request with a blank PNG of the requested size, so
            // only the dimensions can be checked.
            Image image = new Geocode().GetMapImage(new MapOptions(46.2037, 6.1468, 320, 240));

            Assert.NotNull(image);
            Assert.Equal(new Size(320, 240), image.Size);
        }
    }
}
