/*
 * Builds a Google Static Maps request URL from a map center, an image size, a zoom level, a map
 * type and an optional marker. MapOptions keeps these settings in fields that all start with
 * defaults. They can be replaced through many constructor overloads or through plain properties.
 * The nested MapLocation, MapSize and MapMarker classes hold each part, and the first two format
 * their part of the query text through ToString. GetMapUrl is the only place where the settings
 * are read together. It fills in missing or non-positive size and zoom values, writes those back
 * into the object, and appends the parts in a fixed order.
 */
using System;
using FenteLio.Extensions;

namespace FenteLio
{
    public class MapOptions
    {
        #region public types
        /// <summary>
        /// Member names, not numbers, reach the URL: GetMapUrl writes Enum.GetName of the chosen
        /// value into the maptype parameter, so renaming a member changes the request text. An
        /// unset field is roadmap because roadmap is 0.
        /// </summary>
        public enum MapTypes
        {
            roadmap = 0,
            satellite = 1,
            terrain = 2,
            hybrid = 3
        };
        #endregion
        #region privat fields

        private MapTypes mMapType;
        /// <summary>
        /// Every field starts with a usable value, so a constructor that sets only some of them
        /// still gives a complete URL: center -90,-180 from MapLocation's own field values, size
        /// 500x500, zoom 12, roadmap and a visible red marker.
        /// </summary>
        private MapLocation mLocation = new MapLocation();
        private MapSize mSize = new MapSize();
        /// <summary>
        /// Twelve is also the value GetMapUrl writes back when the zoom is zero or negative.
        /// </summary>
        private int mZoom = 12;
        /// <summary>
        /// A marker object is created for each instance, so a map shows a marker unless Marker is
        /// set to null or its Visible flag is turned off.
        /// </summary>
        private MapMarker mMarker = new MapMarker();

        #endregion
        #region constructors
        /// <summary>
        /// Keeps every field value; the overloads below each replace some subset of location, size,
        /// zoom, map type and marker and leave the rest as they start.
        /// </summary>
        public MapOptions()
        { }

        /// <summary>
        /// Overloads that take raw coordinates or width and height build new helper objects that
        /// only this instance refers to.
        /// </summary>
        public MapOptions(double latitudes, double longitudes)
        {
            mLocation = new MapLocation(latitudes, longitudes);
        }

        /// <summary>
        /// Overloads that take a MapLocation, MapSize or MapMarker store the caller's reference, so
        /// later changes to that object are seen on both sides, including GetMapUrl's size repair.
        /// A null location makes GetMapUrl return an empty string.
        /// </summary>
        public MapOptions(MapLocation location)
        {
            mLocation = location;
        }

        public MapOptions(int widht, int height)
        {
            mSize = new MapSize(widht, height);
        }

        public MapOptions(MapSize size)
        {
            mSize = size;
        }

        public MapOptions(double latitudes, double longitudes, int widht, int height)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mSize = new MapSize(widht, height);
        }

        public MapOptions(MapLocation location, MapSize size)
        {
            mLocation = location;
            mSize = size;
        }

        /// <summary>
        /// The zoom is stored as given; a value of 0 or less is replaced only when GetMapUrl runs.
        /// </summary>
        public MapOptions(double latitudes, double longitudes, int zoom)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mZoom = zoom;
        }

        public MapOptions(MapLocation location, int zoom)
        {
            mLocation = location;
            mZoom = zoom;
        }

        public MapOptions(int widht, int height, int zoom)
        {
            mSize = new MapSize(widht, height);
            mZoom = zoom;
        }

        public MapOptions(MapSize size, int zoom)
        {
            mSize = size;
            mZoom = zoom;
        }

        public MapOptions(double latitudes, double longitudes, int widht, int height, int zoom)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mSize = new MapSize(widht, height);
            mZoom = zoom;
        }

        public MapOptions(MapLocation location, MapSize size, int zoom)
        {
            mLocation = location;
            mSize = size;
            mZoom = zoom;
        }

        public MapOptions(double latitudes, double longitudes, MapTypes maptype)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mMapType = maptype;
        }

        public MapOptions(MapLocation location, MapTypes maptype)
        {
            mLocation = location;
            mMapType = maptype;
        }

        public MapOptions(int widht, int height, MapTypes maptype)
        {
            mSize = new MapSize(widht, height);
            mMapType = maptype;
        }

        public MapOptions(MapSize size, MapTypes maptype)
        {
            mSize = size;
            mMapType = maptype;
        }

        public MapOptions(double latitudes, double longitudes, int widht, int height, MapTypes maptype)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mSize = new MapSize(widht, height);
            mMapType = maptype;
        }

        public MapOptions(MapLocation location, MapSize size, MapTypes maptype)
        {
            mLocation = location;
            mSize = size;
            mMapType = maptype;
        }

        public MapOptions(double latitudes, double longitudes, int zoom, MapTypes maptype)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mZoom = zoom;
            mMapType = maptype;
        }

        public MapOptions(MapLocation location, int zoom, MapTypes maptype)
        {
            mLocation = location;
            mZoom = zoom;
            mMapType = maptype;
        }

        public MapOptions(int widht, int height, int zoom, MapTypes maptype)
        {
            mSize = new MapSize(widht, height);
            mZoom = zoom;
            mMapType = maptype;
        }

        public MapOptions(MapSize size, int zoom, MapTypes maptype)
        {
            mSize = size;
            mZoom = zoom;
            mMapType = maptype;
        }

        public MapOptions(double latitudes, double longitudes, int widht, int height, int zoom, MapTypes maptype)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mSize = new MapSize(widht, height);
            mZoom = zoom;
            mMapType = maptype;
        }

        public MapOptions(MapLocation location, MapSize size, int zoom, MapTypes maptype)
        {
            mLocation = location;
            mSize = size;
            mZoom = zoom;
            mMapType = maptype;
        }

        /// <summary>
        /// A null marker leaves the URL without a markers part.
        /// </summary>
        public MapOptions(double latitudes, double longitudes, MapMarker marker)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mMarker = marker;
        }

        public MapOptions(MapLocation location, MapMarker marker)
        {
            mLocation = location;
            mMarker = marker;
        }

        public MapOptions(int widht, int height, MapMarker marker)
        {
            mSize = new MapSize(widht, height);
            mMarker = marker;
        }

        public MapOptions(MapSize size, MapMarker marker)
        {
            mSize = size;
            mMarker = marker;
        }

        public MapOptions(double latitudes, double longitudes, int widht, int height, MapMarker marker)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mSize = new MapSize(widht, height);
            mMarker = marker;
        }

        public MapOptions(MapLocation location, MapSize size, MapMarker marker)
        {
            mLocation = location;
            mSize = size;
            mMarker = marker;
        }

        public MapOptions(double latitudes, double longitudes, int zoom, MapMarker marker)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mZoom = zoom;
            mMarker = marker;
        }

        public MapOptions(MapLocation location, int zoom, MapMarker marker)
        {
            mLocation = location;
            mZoom = zoom;
            mMarker = marker;
        }

        public MapOptions(int widht, int height, int zoom, MapMarker marker)
        {
            mSize = new MapSize(widht, height);
            mZoom = zoom;
            mMarker = marker;
        }

        public MapOptions(MapSize size, int zoom, MapMarker marker)
        {
            mSize = size;
            mZoom = zoom;
            mMarker = marker;
        }

        public MapOptions(double latitudes, double longitudes, int widht, int height, int zoom, MapMarker marker)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mSize = new MapSize(widht, height);
            mZoom = zoom;
            mMarker = marker;
        }

        public MapOptions(MapLocation location, MapSize size, int zoom, MapMarker marker)
        {
            mLocation = location;
            mSize = size;
            mZoom = zoom;
            mMarker = marker;
        }

        public MapOptions(double latitudes, double longitudes, MapTypes maptype, MapMarker marker)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mMapType = maptype;
            mMarker = marker;
        }

        public MapOptions(MapLocation location, MapTypes maptype, MapMarker marker)
        {
            mLocation = location;
            mMapType = maptype;
            mMarker = marker;
        }

        public MapOptions(int widht, int height, MapTypes maptype, MapMarker marker)
        {
            mSize = new MapSize(widht, height);
            mMapType = maptype;
            mMarker = marker;
        }

        public MapOptions(MapSize size, MapTypes maptype, MapMarker marker)
        {
            mSize = size;
            mMapType = maptype;
            mMarker = marker;
        }

        public MapOptions(double latitudes, double longitudes, int widht, int height, MapTypes maptype, MapMarker marker)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mSize = new MapSize(widht, height);
            mMapType = maptype;
            mMarker = marker;
        }

        public MapOptions(double latitudes, double longitudes, int zoom, MapTypes maptype, MapMarker marker)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mZoom = zoom;
            mMapType = maptype;
            mMarker = marker;
        }

        public MapOptions(MapLocation location, int zoom, MapTypes maptype, MapMarker marker)
        {
            mLocation = location;
            mZoom = zoom;
            mMapType = maptype;
            mMarker = marker;
        }

        public MapOptions(int widht, int height, int zoom, MapTypes maptype, MapMarker marker)
        {
            mSize = new MapSize(widht, height);
            mZoom = zoom;
            mMapType = maptype;
            mMarker = marker;
        }

        public MapOptions(MapSize size, int zoom, MapTypes maptype, MapMarker marker)
        {
            mSize = size;
            mZoom = zoom;
            mMapType = maptype;
            mMarker = marker;
        }

        public MapOptions(double latitudes, double longitudes, int widht, int height, int zoom, MapTypes maptype, MapMarker marker)
        {
            mLocation = new MapLocation(latitudes, longitudes);
            mSize = new MapSize(widht, height);
            mZoom = zoom;
            mMapType = maptype;
            mMarker = marker;
        }

        public MapOptions(MapLocation location, MapSize size, int zoom, MapTypes maptype, MapMarker marker)
        {
            mLocation = location;
            mSize = size;
            mZoom = zoom;
            mMapType = maptype;
            mMarker = marker;
        }


        #endregion

        #region public properties
        /// <summary>
        /// Setters store the value as given with no checks; null or non-positive values are dealt
        /// with only inside GetMapUrl.
        /// </summary>
        public MapLocation Location
        {
            get { return mLocation; }
            set { mLocation = value; }
        }

        public MapSize Size
        {
            get { return mSize; }
            set { mSize = value; }
        }

        public int Zoom
        {
            get { return mZoom; }
            set { mZoom = value; }
        }

        public MapTypes MapType
        {
            get { return mMapType; }
            set { mMapType = value; }
        }

        /// <summary>
        /// Setting this to null, or setting Visible to false on the marker, drops the marker from
        /// the URL.
        /// </summary>
        public MapMarker Marker
        {
            get { return mMarker; }
            set { mMarker = value; }
        }
        #endregion

        #region helper classes
        /// <summary>
        /// A latitude and longitude pair whose ToString gives the text used for both the map center
        /// and the marker position.
        /// </summary>
        public class MapLocation
        {
            /// <summary>
            /// These coordinates are used when no location is supplied, and they go into the URL
            /// unchanged.
            /// </summary>
            public double mLatitudes = -90;
            public double mLongitudes = -180;

            public MapLocation()
            { }

            public MapLocation(double latitudes, double longitudes)
            {
                mLatitudes = latitudes;
                mLongitudes = longitudes;
            }

            public double Latitudes
            {
                get { return mLatitudes; }
                set { mLatitudes = value; }
            }

            public double Longitudes
            {
                get { return mLongitudes; }
                set { mLongitudes = value; }
            }

            public override string ToString()
            {
                // double.ToString follows the current culture, so in a culture with a decimal
                // comma 48.1 prints as 48,1. Replacing commas with dots restores 48.1 before the
                // separating comma is added, giving 48.1,11.5 in both kinds of culture.
                return mLatitudes.ToString().Replace(",", ".") + "," + mLongitudes.ToString().Replace(",", ".");
            }
        }

        /// <summary>
        /// Pixel dimensions of the requested image.
        /// </summary>
        public class MapSize
        {
            public MapSize()
            { }

            public MapSize(int widht, int height)
            {
                mWidht = widht;
                mHeight = height;
            }

            /// <summary>
            /// 500 by 500 is also what GetMapUrl puts back when a dimension is zero or negative.
            /// </summary>
            private int mWidht = 500;
            private int mHeight = 500;

            public int Widht
            {
                get { return mWidht; }
                set { mWidht = value; }
            }

            public int Height
            {
                get { return mHeight; }
                set { mHeight = value; }
            }

            public override string ToString()
            {
                // A width of 640 and a height of 480 give 640x480, the form the size parameter
                // takes.
                return mWidht.ToString() + "x" + mHeight.ToString();
            }
        }

        /// <summary>
        /// Style of the single pin that GetMapUrl places at the map center; only Visible, Color,
        /// Size and Label affect the URL.
        /// </summary>
        public class MapMarker
        {
            /// <summary>
            /// Every constructor sets Visible to true; settings not passed keep a space as label,
            /// size normal and color red.
            /// </summary>
            public MapMarker()
            {
                Visible = true;
            }

            public MapMarker(char label)
            {
                Visible = true;
                mLabel = label;
            }

            public MapMarker(MarkerSize size)
            {
                Visible = true;
                mSize = size;
            }

            public MapMarker(MarkerColor color)
            {
                Visible = true;
                mColor = color;
            }

            public MapMarker(char label, MarkerSize size)
            {
                Visible = true;
                mLabel = label;
                mSize = size;
            }

            public MapMarker(char label, MarkerColor color)
            {
                Visible = true;
                mLabel = label;
                mColor = color;
            }

            public MapMarker(char label, MarkerSize size, MarkerColor color)
            {
                Visible = true;
                mLabel = label;
                mSize = size;
                mColor = color;
            }

            /// <summary>
            /// Not initialized, so it holds MarkerSize.normal, the member with value 0.
            /// </summary>
            private MarkerSize mSize;
            private bool mVisible = true;
            /// <summary>
            /// A space is the label when none is given, and GetMapUrl writes it into the label
            /// entry as it is.
            /// </summary>
            private char mLabel = ' ';
            private MarkerColor mColor = MarkerColor.red;

            public bool Visible
            {
                get { return mVisible; }
                set { mVisible = value; }
            }

            public char Label
            {
                get { return mLabel; }
                set { mLabel = value; }
            }

            public MarkerSize Size
            {
                get { return mSize; }
                set { mSize = value; }
            }

            public MarkerColor Color
            {
                get { return mColor; }
                set { mColor = value; }
            }

            /// <summary>
            /// A readable summary that uses enum names instead of numbers; GetMapUrl builds its
            /// marker text separately and does not call this.
            /// </summary>
            public override string ToString()
            {
                return "visible:" + mVisible + ", label" + mLabel + ", size:" + MarkerSize.GetName(typeof(MarkerSize), mSize) + ", color:" + MarkerColor.GetName(typeof(MarkerColor), mColor);
            }

            /// <summary>
            /// As with MapTypes, GetMapUrl writes the member names, so they are also the request
            /// values.
            /// </summary>
            public enum MarkerSize
            {
                normal = 0,
                tiny = 1,
                mid = 2,
                small = 3
            }

            /// <summary>
            /// Members have implicit values 0 to 9 in the listed order; only the names are used in
            /// the URL.
            /// </summary>
            public enum MarkerColor
            {
                black,
                brown,
                green,
                purple,
                yellow,
                blue,
                gray,
                orange,
                red,
                white
            }
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Returns an empty string when Location is null. Otherwise it returns a URL with center,
        /// size, zoom, maptype, an optional markers part and sensor=false, in that order. It also
        /// changes this object: a missing or bad size and a bad zoom are replaced in the fields,
        /// not only in the output.
        /// </summary>
        internal string GetMapUrl()
        {
            string url = "";
            if (Location != null)
            {
                // The center text comes from MapLocation.ToString, so it has dot decimals and a
                // comma between latitude and longitude.
                url = "http://maps.googleapis.com/maps/api/staticmap?center=" + mLocation.ToString();

                // A null Size is replaced by a new 500x500 object, and each non-positive dimension
                // separately by 500; for a width of 0 and a height of 300 the request asks for
                // 500x300.
                if (mSize == null) { mSize = new MapSize(); }
                if (mSize.Widht <= 0) { mSize.Widht = 500; }
                if (mSize.Height <= 0) { mSize.Height = 500; }
                url += "&size=" + mSize.ToString();

                // A zoom of 0 or less becomes 12 and stays 12 in the field; positive values pass
                // through unchanged.
                if (mZoom <= 0) { mZoom = 12; }
                url += "&zoom=" + mZoom.ToString();
                // Enum.GetName returns null for a number that is not a declared member, and
                // concatenating null adds nothing, so a cast value outside 0 to 3 leaves maptype
                // empty.
                url += "&maptype=" + System.Enum.GetName(typeof(MapTypes), mMapType);
                if (mMarker != null && mMarker.Visible)
                {
                    // With default marker settings and center 48.1,11.5 this adds
                    // &markers=color:red|size:normal|label: |48.1,11.5; the marker position is
                    // always the map center.
                    url += "&markers=color:" + MapMarker.MarkerColor.GetName(typeof(MapMarker.MarkerColor),mMarker.Color) + "|size:" + MapMarker.MarkerSize.GetName(typeof(MapMarker.MarkerSize),mMarker.Size) + "|label:" + mMarker.Label + "|" + mLocation.ToString();
                }
                url += "&sensor=false";
            }
            return url;
        }
        #endregion

    }
}
