/*
 * Connects to a remote WMI namespace with credentials from environment variables and prints each
 * physical disk drive's size in GiB. For each drive it walks the drive, partition and logical disk
 * associations. It prints the drive's system name, size and status once for each local-disk volume
 * it finds.
 */
using System;
using System.Management;

namespace WMIQueryCSharp
{
    class Program
    {
        static void Main(string[] args)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.Username = Environment.GetEnvironmentVariable("WMI_USERNAME");
            options.Password = Environment.GetEnvironmentVariable("WMI_PASSWORD");

            var connectionScope = new ManagementScope(@"\\SUPERSECRECTSERVER\root\cimv2", options);
            connectionScope.Connect();

            var objectQuery = new ObjectQuery("SELECT * FROM Win32_Diskdrive");
            var managementSearcher = new ManagementObjectSearcher(connectionScope, objectQuery);

            foreach (ManagementObject managementObject in managementSearcher.Get())
            {
                // Size is in bytes, so dividing by 1073741824 gives GiB; 500107862016 bytes prints
                // 465.76.
                Console.WriteLine( Math.Round(Convert.ToDecimal(managementObject["Size"]) / (1024 * 1024 * 1024), 2));

                foreach (ManagementObject diskPartition in managementObject.GetRelated("Win32_DiskPartition"))
                {
                    foreach (var logicalDisk in diskPartition.GetRelated("Win32_LogicalDisk"))
                    {
                        // DriveType 3 marks a local fixed disk, and the details block repeats for
                        // each such volume on the drive.
                        if (Convert.ToInt32(logicalDisk["DriveType"]) == 3)
                        {
                            Console.WriteLine("\t System: {0}", managementObject["SystemName"]);
                            Console.WriteLine("\t Size: {0}", Math.Round(Convert.ToDecimal(managementObject["Size"]) / 1024 / 1024 / 1024, 2));
                            Console.WriteLine("\t Health: {0}", Convert.ToString(managementObject["Status"]));
                        }
                    }
                }               

            }
        }
    }
}
