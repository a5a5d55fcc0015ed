/*
 * Builds a hardware fingerprint from WMI data: getUID joins the volume serial of the first ready
 * drive, the first processor's ID and the baseboard serial in that order, then returns their MD5
 * as 32 uppercase hex characters. The helper methods are instance members, so getUID creates its
 * own instance to call them. getMacAddress is a separate static lookup and does not feed into the
 * ID.
 */
using System;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace GarmeNia.Activation
{
    /*this class gets systems's key properties from several WMI elements, calculates some MD5 hashes to have a fingerprint 
     * of this hardware. */
    
    public class hardwareID
    {
        private hardwareID()
        {
        }


        public static string getUID()
        {
            // Kept if no drive reports ready, so the ID then falls back to the C volume.
            string drive = "C"; // default
            //get first local harddrive
            DriveInfo[] allDrives = DriveInfo.GetDrives();
            foreach (DriveInfo d in allDrives)
            {
                if (d.IsReady)
                {
                    // The root prints as e.g. "C:\", which the check below trims to the bare
                    // letter "C" that getVolumeSerial expects.
                    drive = d.RootDirectory.ToString();
                    break;
                }
            }

            //remove ":" if it exists
            if (drive.EndsWith(":\\"))
            {
                //C:\ -> C
                drive = drive.Substring(0, drive.Length - 2);
            }

            hardwareID h = new hardwareID();

            string volumeSerial = h.getVolumeSerial(drive);
            string cpuID = h.getCPUID();
            string boardSerial = h.getBoardSerial();

            // The parts are joined without separators, so a change in any one changes the hash,
            // and an empty board serial simply drops out of the input.
            string id = h.CalculateMD5Hash(volumeSerial + cpuID + boardSerial);

            return id;
        }


        public string CalculateMD5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            MD5 md5 = MD5.Create();
            // ASCII turns any non-ASCII character into '?', so inputs differing only in such
            // characters hash alike.
            byte[] inputBytes = Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // X2 writes each of the 16 bytes as two uppercase hex digits, e.g. 0x0A becomes
                // "0A", giving 32 characters.
                sb.Append(hash[i].ToString("X2"));
            }

            return sb.ToString();
        }

        private string getVolumeSerial(string drive)
        {
            // Builds a WMI object path such as win32_logicaldisk.deviceid="C:"; there is no try
            // here, so a failed lookup throws out of getUID.
            ManagementObject disk = new ManagementObject(@"win32_logicaldisk.deviceid=""" + drive + @":""");
            disk.Get();
            string volumeSerial = disk["VolumeSerialNumber"].ToString();
            disk.Dispose();

            return volumeSerial;
        }
        
        // get motherboard serial no
        private string getBoardSerial()
        {

            string serial = "";
            try 
            {

                 System.Management.ManagementObjectCollection information=null;
                 System.Management.ManagementObjectSearcher searcher = new
                System.Management.ManagementObjectSearcher("select SerialNumber from Win32_BaseBoard");
                information = searcher.Get();

                foreach (System.Management.ManagementObject obj in information) 
                 {
                     // Overwrites on each result, so with several baseboards the last serial wins;
                     // any WMI failure is swallowed and leaves the empty string.
                     serial = obj["SerialNumber"].ToString();
                 }

               
            }
            catch { }

            return serial;
        }
         
        private string getCPUID()
        {
            string cpuid = "";
            ManagementClass mc = new ManagementClass("win32_processor");
            ManagementObjectCollection moc = mc.GetInstances();

            foreach (ManagementObject mo in moc)
            {
                if (cpuid == "")
                {
                    {
                        // Only the first processor's ID is taken, so on multi-socket machines
                        // later CPUs do not affect the result.
                        cpuid = mo.Properties["processorID"].Value.ToString();
                        break;
                    }
                }
            }
            return cpuid;
        }




        public static string getMacAddress()
        {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            string MacAddress = string.Empty;
            foreach (ManagementObject mo in moc)
            {
                if (MacAddress == string.Empty)
                {
                    // Keeps the first adapter with IP enabled; later ones are still disposed but
                    // not read, and the result stays empty if none qualifies.
                    if ((bool)mo["IPEnabled"] == true) MacAddress = mo["MacAddress"].ToString();
                }
                mo.Dispose();
            }
            return MacAddress;
        }
    }
}
