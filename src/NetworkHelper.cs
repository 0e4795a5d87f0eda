/*
 * Reads the hardware (MAC) addresses of the machine's network interfaces through NetworkInterface
 * and returns them as text in the form PhysicalAddress.ToString gives.
 */
#region using
using System.Collections.Generic;
using System.Net.NetworkInformation;
#endregion


namespace FenteLio
{
    public class NetworkHelper
    {
        public string FetchMacIdList()
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            List<string> addressList = new List<string>();
            string clientMacIds = string.Empty;
            foreach (NetworkInterface adapter in nics)
            {
                string address = adapter.GetPhysicalAddress().ToString();
                // Interfaces with no address, tunnel adapters and repeated addresses are skipped,
                // so two adapters that share an address appear once.
                if (!address.Equals("") && adapter.NetworkInterfaceType != NetworkInterfaceType.Tunnel
                    && !addressList.Contains(address))
                {
                    addressList.Add(adapter.GetPhysicalAddress().ToString());
                }
            }
            foreach (string id in addressList)
            {
                clientMacIds = clientMacIds + id + ",";
            }
            // Addresses are joined with commas in interface order and the trailing comma is
            // trimmed; with no qualifying interface the result is empty.
            return clientMacIds.TrimEnd(',');
        }

        public string FetchMacId()
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            string macId = string.Empty;
            foreach (NetworkInterface adapter in nics)
            {
                // Keeps the first non-empty address in interface order; unlike FetchMacIdList, it
                // does not skip tunnel adapters. The result is empty if no interface has an
                // address.
                if (macId == string.Empty)
                {
                    macId = adapter.GetPhysicalAddress().ToString();
                }
            }
            return macId;
        }
        
    }
}
