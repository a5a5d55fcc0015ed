/*
 * Keeps the shared entries and their file total in one lazily built instance, and saves or reloads
 * it as a binary file under the user's application-data folder. Callers reach the list only
 * through getInstance. deserializeList swaps that instance for the one read from disk, and
 * serializeList writes the current one back. The ISerializable members store two named values, and
 * FileListBinder limits reading to the list, its entry type and their collection types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Files_1_0.SharingUnsharing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Files_1_0
{
  [Serializable]
    class FileList: ISerializable
    {
      private  List<FileitemModel> _sharedfiles ;
      /// <summary>
      /// Total of shared files. Form2 adds 1 for each file and a folder's recursive file count for
      /// each folder, and subtracts the same no_of_files when an entry is removed.
      /// </summary>
      private long _presentfilecount ;
      /// <summary>
      /// Private, so new instances come only from getInstance; BinaryFormatter uses the
      /// SerializationInfo constructor instead.
      /// </summary>
      FileList() { }
      private static FileList filelist;
        public static FileList getInstance
        {
            get
            {
                if (filelist == null)
                {
                    filelist = new FileList();
                    filelist._sharedfiles = new List<FileitemModel>();
                    filelist._presentfilecount = 0;
                }
                return filelist;
            }
        }
    
        public List<FileitemModel> sharedfiles
        {
            get { return _sharedfiles; }
        }
        public long presentfilecount
        {
            get { return _presentfilecount; }
           set{ _presentfilecount = value;}
        }
        /// <summary>
        /// Called by BinaryFormatter when reading. The keys "sharedfiles" and "filecount" must
        /// match those written in GetObjectData, or GetValue throws.
        /// </summary>
        public FileList(SerializationInfo info, StreamingContext ctxt)
        {
            _sharedfiles=(List<FileitemModel>)info.GetValue("sharedfiles", typeof(List<FileitemModel>));
            _presentfilecount=(long)info.GetValue("filecount",typeof(long));
        }


        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("sharedfiles", _sharedfiles);
            info.AddValue("filecount", _presentfilecount);
        }
        public void serializeList()
        {
            // To write a particular serialized object into the file.
            string strappdata = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            if (!Directory.Exists(strappdata + GarmeNiaConstant.PROJECTFOLDERNAME))
            {
                Directory.CreateDirectory(strappdata + GarmeNiaConstant.PROJECTFOLDERNAME);
            }
            // FileMode.Create replaces any earlier save, so the file holds only the latest whole
            // list.
            using (Stream fStream = File.Open(strappdata + GarmeNiaConstant.STORAGEFILENAME, FileMode.Create))
            {

                    BinaryFormatter converter = new BinaryFormatter();
                    Console.WriteLine("Writing files Information");
                    converter.Serialize(fStream, this);
                    fStream.Close();
            }
        }                
        public void deserializeList()
        {
            // Clearing first means a missing save file leaves filelist null, so the next
            // getInstance builds an empty list. The same holds if Deserialize throws.
            filelist = null;
            string strappdata = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            if (File.Exists(strappdata + GarmeNiaConstant.STORAGEFILENAME))
            {
                using (Stream fStream = File.Open(strappdata + GarmeNiaConstant.STORAGEFILENAME, FileMode.OpenOrCreate))
                {


                    BinaryFormatter fileconverter = new BinaryFormatter();
                    fileconverter.Binder = new FileListBinder();
                    filelist = (FileList)(fileconverter.Deserialize(fStream));
                    fStream.Close();
                }
            }


          
        }
    }

    /// <summary>
    /// Any type name other than the four below throws, so reading stops before an unlisted type is
    /// built. For List&lt;FileitemModel&gt;, the generic name carries the element's full name, then
    /// a comma and its assembly, so only the part up to that comma is compared.
    /// </summary>
    sealed class FileListBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(FileList).FullName)
                return typeof(FileList);
            if (typeName == typeof(FileitemModel).FullName)
                return typeof(FileitemModel);
            if (typeName == typeof(FileitemModel).FullName + "[]")
                return typeof(FileitemModel[]);
            if (typeName.StartsWith("System.Collections.Generic.List`1[[" + typeof(FileitemModel).FullName + ","))
                return typeof(List<FileitemModel>);
            throw new SerializationException("Unexpected type in shared files list: " + typeName);
        }
    }
}
