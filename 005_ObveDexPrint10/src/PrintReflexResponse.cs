/*
 * Builds the JSON text that a client receives for two print requests: the list of usable printers
 * and a form description of print options. Both methods store the encoded result in the static
 * respstr, write it to the console and return it. printerlist takes the printer names from
 * PrinterClass.SharedPrinterlist. Problems come back as strings starting with "failure" rather
 * than as exceptions.
 */
using System;
using Procurios.Public;
using System.Collections.Generic;
using System.Collections;

namespace ObveDex.Print_1_0
{
    class PrintReflexResponse
    {

        public PrintReflexResponse()
        { }        

        /// <summary>
        /// Shared by both methods and overwritten on every call, so it always holds the most recent
        /// response; concurrent calls would overwrite each other.
        /// </summary>
        public static string respstr;
        public static string printerlist(string sFileName)
        {

            try
            {
                respstr = "";
                ArrayList list = new ArrayList();
                ArrayList NamesList = PrinterClass.SharedPrinterlist();
                
                if (NamesList.Count > 0)
                {
                    // Each printer becomes a four-item entry: name, icon file, label and a map
                    // with PrinterID. For a printer named A this encodes as
                    // ["A","printer.png","Printer",{"PrinterID":"A"}].
                    foreach (string str in NamesList)
                    {
                        ArrayList attList = new ArrayList();
                        SortedList prnList = new SortedList();

                        attList.Add(str);
                        attList.Add("printer.png");
                        attList.Add("Printer");
                        prnList.Add("PrinterID", str);
                        attList.Add(prnList);
                        list.Add(attList);
                    }

                    respstr = JSON.JsonEncode(list);
                    Console.WriteLine(respstr);
                    return respstr;
                }
                else
                    return "failurePrinter(s) not available.";
            }
            catch (Exception ex)
            {
                
                // Any exception, for example from enumerating printers, is turned into a failure
                // string, so callers never see an exception from this method.
                return "failureUnable to find printer list.";
            }
        }

      public static string printerOptions()
        {
            respstr ="";
            // The encoded model is {"model":[["Form View",["Printer Options",layout,copies]]]}.
            // The layout field offers Landscape and Portrait and ends with "Portrait"; printFile
            // compares the Layout value against these same words.
            SortedList list = new SortedList();
            ArrayList actArrayList = new ArrayList();
            ArrayList listArrayList = new ArrayList();
            ArrayList NamesList = new ArrayList();
            ArrayList LayoutList = new ArrayList();
            ArrayList copiesList= new ArrayList();
	      LayoutList.Add("layout"); 
	      SortedList dropDownList = new SortedList(); 
	      SortedList dropDownlist1 = new SortedList(); 
	      dropDownlist1.Add("1","Landscape");
	      dropDownlist1.Add("2","Portrait");
	      dropDownList.Add("OPTION",dropDownlist1);
	      LayoutList.Add(dropDownList);
              LayoutList.Add("Page Layout");
              LayoutList.Add("10");
              LayoutList.Add("Portrait");
              copiesList.Add("copies");
              copiesList.Add("NUMBER");
              copiesList.Add("No. of Copies"); 
              copiesList.Add("5");
              copiesList.Add("1");
              NamesList.Add("Printer Options");
              NamesList.Add(LayoutList);
              NamesList.Add(copiesList);
              actArrayList.Add("Form View");
              actArrayList.Add(NamesList);
              listArrayList.Add(actArrayList);
              list.Add("model",listArrayList);
              respstr = JSON.JsonEncode(list);
              Console.WriteLine(respstr);

              return  respstr;
        }
    }
}
