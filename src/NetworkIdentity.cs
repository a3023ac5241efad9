/*
 * Picks one MAC address for this machine as a 12-digit hex string, or returns an empty string when
 * none qualifies. GetMacAddress drops loopback and tunnel adapters and any invalid address. It
 * then ranks the rest with a set of adapter ids that GetPhysicalAdapterIds reads from the
 * registry, so the choice is deterministic for a given set of adapters.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace hwp_merge
{
    internal static class NetworkIdentity
    {
        internal static bool IsValidMacAddress(string address)
        {
            // Accepts exactly 12 hex digits with no separators, the form PhysicalAddress.ToString
            // produces, and rejects all-zero and all-F values; "00-1A-2B-3C-4D-5E" fails because
            // of its dashes.
            return address != null && Regex.IsMatch(address, @"\A[0-9A-Fa-f]{12}\z") && address != "000000000000" && !address.Equals("FFFFFFFFFFFF", StringComparison.OrdinalIgnoreCase);
        }

        internal static string GetMacAddress()
        {
            try
            {
                HashSet<string> physicalIds = GetPhysicalAdapterIds();
                var selected = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(nic => nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && nic.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    .Select(nic => new { Adapter = nic, Address = nic.GetPhysicalAddress().ToString() })
                    .Where(item => IsValidMacAddress(item.Address))
                    .OrderByDescending(item => physicalIds.Contains(item.Adapter.Id))
                    .ThenByDescending(item => item.Adapter.OperationalStatus == OperationalStatus.Up)
                    .ThenBy(item => item.Adapter.Id, StringComparer.OrdinalIgnoreCase)
                    .FirstOrDefault();
                return selected == null ? string.Empty : selected.Address;
            }
            catch (NetworkInformationException)
            {
                return string.Empty;
            }
        }

        private static HashSet<string> GetPhysicalAdapterIds()
        {
            HashSet<string> identifiers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using (RegistryKey root = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{4d36e972-e325-11ce-bfc1-08002be10318}"))
                {
                    if (root == null)
                        return identifiers;
                    // Reads a Characteristics integer and a NetCfgInstanceId string from each
                    // subkey, and keeps the id only when bit 0x4 of Characteristics is set.
                    foreach (string name in root.GetSubKeyNames())
                        using (RegistryKey key = root.OpenSubKey(name))
                        {
                            object characteristics = key == null ? null : key.GetValue("Characteristics");
                            string identifier = key == null ? null : key.GetValue("NetCfgInstanceId") as string;
                            if (characteristics is int && ((int)characteristics & 4) != 0 && !string.IsNullOrEmpty(identifier))
                                identifiers.Add(identifier);
                        }
                }
            }
            catch (System.Security.SecurityException) { }
            catch (UnauthorizedAccessException) { }
            catch (System.IO.IOException) { }
            // On missing rights or unreadable keys this returns whatever was collected, possibly
            // nothing, and the ranking then falls back to status and id.
            return identifiers;
        }
    }
}
