// Example: splits an address line, geocodes it and saves the map of the first place found.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FenteLio.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Exactly two arguments are needed, the address line and the PNG path; otherwise only
            // the usage line is printed.
            if (args.Length != 2)
            {
                Console.WriteLine("usage: dotnet run --project example -- \"ADDRESS LINE\" MAP.png");
                return;
            }

            // The result holds street, number and supplement at indexes 0 to 2; for example, "Rue
            // 5 bis 12a" gives "Rue 5 bis", "12" and "a".
            string[] parts = new AddressHelper().SplitAddressText(args[0]);
            Console.WriteLine("street: " + parts[0] + " | number: " + parts[1] + " | supplement: " + parts[2]);

            Geocode geocode = new Geocode();
            GeocodeResponse response = geocode.Search(args[0]);
            Console.WriteLine("status: " + response.Status);
            // With no results there are no coordinates for a map, so the program stops here.
            if (response.results == null || response.results.Length == 0)
                return;
            foreach (GeocodeResponse.Result result in response.results)
                Console.WriteLine(result.formatted_address + " at " + result.geometry);

            MapOptions options = new MapOptions(new MapOptions.MapLocation(response.results[0].geometry.location.lat,
                response.results[0].geometry.location.lng));
            Console.WriteLine("map: " + geocode.GetMapUrl(options));
            // GetMapImage may return null, which is checked before saving; the using block
            // disposes the image after Save.
            using (Image map = geocode.GetMapImage(options))
            {
                if (map == null)
                {
                    Console.WriteLine("no map image");
                    return;
                }
                map.Save(args[1], ImageFormat.Png);
                Console.WriteLine("saved " + args[1] + " (" + map.Width + "x" + map.Height + ")");
            }
        }
    }
}
