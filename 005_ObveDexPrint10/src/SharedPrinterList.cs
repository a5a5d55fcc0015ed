/*
 * Keeps one process-wide list of shared printers with a stored count, and saves it to or loads it
 * from a file under the user's application data folder. getInstance lazily builds the single empty
 * instance. serializeList writes that instance through a DataContractSerializer, which calls
 * GetObjectData. deserializeList replaces it with one rebuilt through the serialization
 * constructor, so references taken before loading still point at the old object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;

namespace ObveDex.Print_1_0
{
    [Serializable()]
    class SharedPrinterList : ISerializable
    {
        #region member variables

        private List<PrinteritemModel> _sharedprinters;
        /// <summary>
        /// Set by callers and saved with the list; nothing here ties it to the list's length.
        /// </summary>
        private long _presentprintercount;
        #endregion
        
        #region Constructor
        private SharedPrinterList()
        {

        }

        /// <summary>
        /// Stays null until getInstance first runs, and again after deserializeList finds no file
        /// or cannot read it.
        /// </summary>
        static SharedPrinterList printerlist;
        public static SharedPrinterList getInstance
        {
            get
            {
                if (printerlist == null)
                {
                    printerlist = new SharedPrinterList();
                    printerlist._sharedprinters = new List<PrinteritemModel>();
                    printerlist._presentprintercount = 0;
                }
                return printerlist;
            }
        }
        #endregion

        public List<PrinteritemModel> sharedprinters  
        {
            get {
                return _sharedprinters; 
            }

        }
        public long presentprintercount
        {
            get { return _presentprintercount; }
            set { _presentprintercount = value;}
        }
        /// <summary>
        /// The serializer calls this when loading; its keys must match those written in
        /// GetObjectData, or GetValue throws.
        /// </summary>
        public SharedPrinterList(SerializationInfo info, StreamingContext ctxt)
        {
            _sharedprinters = (List<PrinteritemModel>)info.GetValue("sharedprinters", typeof(List<PrinteritemModel>));
            _presentprintercount = (long)info.GetValue("printercount", typeof(long));
        }


        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("sharedprinters", _sharedprinters);
            info.AddValue("printercount", _presentprintercount);
        }

        private static DataContractSerializer CreateSerializer()
        {
            return new DataContractSerializer(typeof(SharedPrinterList), new Type[] { typeof(List<PrinteritemModel>) });
        }

        public void serializeList()
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            //creating directory store 
            if (!Directory.Exists(path + @"\garmenia\Print_1_0"))
            {
                Directory.CreateDirectory(path + @"\garmenia\Print_1_0");
            }
            using Stream fileStream = File.Open(path + @"\garmenia\\Print_1_0\\SharedPrinterInfo.osl", FileMode.Create);
            DataContractSerializer serializer = CreateSerializer();
            Console.WriteLine("Writing files Information");
            // Writes the static instance, not this, so calling it on any reference saves the
            // current shared list.
            serializer.WriteObject(fileStream, printerlist);
            fileStream.Close();
        }

        public void deserializeList()
        {
            // Cleared first, so a missing file or a failed read leaves it null, and the next
            // getInstance builds an empty list.
            printerlist = null;
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            if (File.Exists(path + @"\garmenia\\Print_1_0\\SharedPrinterInfo.osl"))
            {
                Stream fileStream = File.Open(path + @"\garmenia\\Print_1_0\\SharedPrinterInfo.osl", FileMode.OpenOrCreate);
                DataContractSerializer deserializer = CreateSerializer();
                try
                {
                    printerlist = (SharedPrinterList)deserializer.ReadObject(fileStream);
                }
                catch (Exception ex)
                {
                }
                fileStream.Close();
            }
        }
    }
}
