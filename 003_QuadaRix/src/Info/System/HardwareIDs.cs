/*
 * Reads hardware identifiers through WMI: processor IDs, baseboard, BIOS and disk serial numbers,
 * and network adapter MAC addresses. Each property queries its WMI class once, on first access,
 * through GetPropertyList and caches the result in its backing field, where null means not yet
 * queried. List-valued properties wrap all non-null values in a read-only collection. Single-value
 * properties keep the first instance's value, or "Unknown" when no instance supplies one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management;

namespace QuadaRix.Info.System
{
    public class HardwareIDs
    {
        private ReadOnlyCollection<string> processorIDs;
        private string mainboardSerialNumber;
        private string biosSerialNumber;
        private ReadOnlyCollection<string> macAddresses;
        private ReadOnlyCollection<string> driveSerialNumbers;

        public ReadOnlyCollection<string> ProcessorIDs
        {
            get
            {
                // An empty result is wrapped as well, so the field becomes non-null and the query
                // is not repeated on later reads.
                if (this.processorIDs == null)
                {
                    this.processorIDs = new ReadOnlyCollection<string>(
                        this.GetPropertyList("Win32_Processor", "ProcessorID"));
                }

                return this.processorIDs;
            }
        }

        public string MainboardSerialNumber
        {
            get
            {
                if (this.mainboardSerialNumber == null)
                {
                    List<string> mainboardSerialNumbers =
                        this.GetPropertyList("Win32_BaseBoard", "SerialNumber");
                    // WMI can return several baseboard instances; only the first value is kept.
                    if (mainboardSerialNumbers.Count > 0)
                    {
                        this.mainboardSerialNumber = mainboardSerialNumbers[0];
                    }
                    else
                    {
                        // Storing "Unknown" instead of leaving null stops later reads from
                        // repeating the WMI query.
                        this.mainboardSerialNumber = "Unknown";
                    }
                }

                return this.mainboardSerialNumber;
            }
        }

        public string BiosSerialNumber
        {
            get
            {
                if (this.biosSerialNumber == null)
                {
                    List<string> biosSerialNumbers = this.GetPropertyList("Win32_BIOS", "SerialNumber");
                    // Same first-instance rule as the mainboard: for example, two BIOS instances
                    // reporting values keep only the first, and no instance with a value gives
                    // "Unknown".
                    if (biosSerialNumbers.Count > 0)
                    {
                        this.biosSerialNumber = biosSerialNumbers[0];
                    }
                    else
                    {
                        this.biosSerialNumber = "Unknown";
                    }
                }

                return this.biosSerialNumber;
            }
        }

        public ReadOnlyCollection<string> MacAddresses
        {
            get
            {
                if (this.macAddresses == null)
                {
                    // Adapters that report no MAC address yield null and are dropped by
                    // GetPropertyList, so this list can be shorter than the number of adapters.
                    this.macAddresses = new ReadOnlyCollection<string>(
                        this.GetPropertyList("Win32_NetworkAdapter", "MacAddress"));
                }

                return this.macAddresses;
            }
        }

        public ReadOnlyCollection<string> DriveSerialNumbers
        {
            get
            {
                if (this.driveSerialNumbers == null)
                {
                    this.driveSerialNumbers = new ReadOnlyCollection<string>(
                        this.GetPropertyList("Win32_DiskDrive", "SerialNumber"));
                }

                return this.driveSerialNumbers;
            }
        }

        /// <summary>
        /// Enumerates every instance of the given WMI class and collects the named property as
        /// text. Instances whose value is null are skipped, so a class with no instances or only
        /// null values gives an empty list rather than null.
        /// </summary>
        private List<string> GetPropertyList(string wmiClass, string propertyName)
        {
            List<string> propertyList = new List<string>();
            ManagementClass managementClass = new ManagementClass(wmiClass);
            ManagementObjectCollection instances = managementClass.GetInstances();
            foreach (ManagementObject managementObject in instances)
            {
                if (managementObject.Properties[propertyName].Value != null)
                {
                    propertyList.Add(managementObject.Properties[propertyName].Value.ToString());
                }
            }
            return propertyList;
        }
    }
}
