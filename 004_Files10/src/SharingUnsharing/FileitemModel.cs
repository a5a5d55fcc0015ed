/*
 * Holds one shared item's record: its name, path, last-access text, type, file count and image
 * index, each a plain property over a private field. The class is marked serializable. The
 * constructor that takes SerializationInfo reads the same six keys that GetObjectData writes, so a
 * key or type changed on one side only makes GetValue fail for that key. The parameterless
 * constructor leaves the strings null and the numbers zero.
 */
using System;
using System.Runtime.Serialization;

namespace Files_1_0.SharingUnsharing
{
    [Serializable]
    public class FileitemModel 
    {
        private string _filename = null;
        private string _filepath = null;
        private string _Lastaccesdate = null;
        private string _filetype = null;
        private long _no_of_files=0;
        private int _imageindex=0;

        public int imageindex
        {
            get { return _imageindex; }
            set { _imageindex = value; }
        }
	
	
        public string filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
	
	
        public string Lastaccesdate
        {
            get { return _Lastaccesdate; }
            set { _Lastaccesdate = value; }
        }
	
        public string filepath
        {
            get { return _filepath; }
            set { _filepath = value; }
        }
	
        /// <summary>
        /// GarmeNiaResponse treats the value "folder" as a directory and compares any other value
        /// with extensions such as ".exe".
        /// </summary>
        public string filetype
        {
            get { return _filetype; }
            set { _filetype = value; }
        }

        public long no_of_files
        {
            get { return _no_of_files; }
            set { _no_of_files = value; }
        }
        public FileitemModel()
        {
        }

        
        /// <summary>
        /// Casts must match what GetObjectData stored: no_of_files is read as long and imageindex
        /// as int.
        /// </summary>
        public FileitemModel(SerializationInfo info, StreamingContext ctxt)
        {
            _filename= (string)info.GetValue("filename", typeof(string));
            _filepath = (string)info.GetValue("filepath", typeof(string));
            _Lastaccesdate = (string)info.GetValue("Lastaccesdate", typeof(string));
            _filetype = (string)info.GetValue("filetype", typeof(string));
            _no_of_files= (long)info.GetValue("no_of_files", typeof(long));
            _imageindex = (int) info.GetValue("imageindex", typeof(int));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("filename", _filename);
            info.AddValue("filepath", _filepath);
            info.AddValue("Lastaccesdate", _Lastaccesdate);
            info.AddValue("filetype", _filetype);
            info.AddValue("no_of_files", _no_of_files);
            info.AddValue("imageindex", _imageindex);
        }

    }
}
