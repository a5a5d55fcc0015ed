/*
 * Builds a directory tree and encodes it as nested JSON arrays. The public constructor makes a
 * root node that carries the directory's full path. enumerateDirs makes the child nodes
 * recursively, and each child carries only its folder name and its depth. Nodes at depth 3 list no
 * subfolders and no files. ToString gives each node the form [name, file entries..., child
 * arrays...], e.g. ["C:\s", "a.txt|10kb|date time", ["sub", ...]].
 */
using Files_1_0;
using Procurios.Public;
using System;
using System.IO;
using System.Collections;

namespace check.Network_Framework
{
   internal class TreeNodeStruct
    {
      

        private int level = 0;

        public ArrayList child;
        private string dirname;
        
       public  ArrayList files = new ArrayList();

       public TreeNodeStruct(DirectoryInfo directory)
        {
            this.dirname = directory.FullName;
            this.enumerateFiles(directory);       
            this.enumerateDirs(directory);
        }
       /// <summary>
       /// At depth 3, files are not listed; a folder holding any file or subfolder gets the single
       /// marker ":|:|:" instead, and an empty folder gets nothing.
       /// </summary>
       public TreeNodeStruct(DirectoryInfo directory, int level)
        {
            this.level = level;
            this.dirname = directory.Name;
            
            if (level < 3)
                this.enumerateFiles(directory);
            else
                if(directory.GetFiles().Length!=0 || directory.GetDirectories().Length!=0)
                this.files.Add(":|:|:");
            this.enumerateDirs(directory);
        }
       private void enumerateDirs(DirectoryInfo directory)
       {
           this.child = new ArrayList(); 
         
           
        // If listing the subfolders fails, the node keeps an empty child list.
        try
        {
            int lvl = this.level + 1;
            // A subfolder that cannot be read is left out; the loop goes on with the others.
            foreach (DirectoryInfo d in directory.GetDirectories())
            {
                if (this.level < 3)
                {
                    try
                    {
                    TreeNodeStruct tn = new TreeNodeStruct(d, lvl);
                       this.child.Add(tn);    
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Exception in treenode : " + e);
                    }
                }
            }
        }
        catch (Exception e)
        {            
            Console.WriteLine("Exception in treenode : " + e);
             
        }
            
       }
       /// <summary>
       /// Each entry reads "name|size kb|last access date time", with the KB size shown with at
       /// least two digits, e.g. 10240 bytes gives "10" and 300 bytes gives "00". Errors here are
       /// not caught, so they propagate out of the constructor.
       /// </summary>
       private void enumerateFiles(DirectoryInfo directory)
       {           
                if (directory.GetFiles().Length != 0)
                {
                    foreach (FileInfo x in directory.GetFiles())
                    {
                        string extension = Path.GetExtension(x.Name);
                        float size = x.Length / 1024f;
                        if (!Directory.Exists(x.FullName))
                            this.files.Add(x.Name + "|" + String.Format("{0:00}", size) + "kb|" + x.LastAccessTime.ToShortDateString() + " " + x.LastAccessTime.ToShortTimeString());
                    }
                }  

       }

       public static string Indent(int count)
       {
           return "".PadLeft(count);
       }
       /// <summary>
       /// Works on files in place: dirname goes to the front, and each child's decoded array is
       /// appended before encoding.
       /// </summary>
       public override string ToString()
        { 
            this.files.Insert(0,this.dirname);
            foreach (var item in this.child)
            {
                TreeNodeStruct n = (TreeNodeStruct)item;

                this.files.Add(JSON.JsonDecode(n.ToString()));
               
            }
            return JSON.JsonEncode(this.files);
        }  
    }
}
