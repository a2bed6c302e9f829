/*
 * Keeps the list of pages to check in a plain text file in the working directory, one entry per
 * line. Load replaces htmlPages with the file's non-blank lines, and Save writes the list back
 * line by line. Both show any exception in a message box and return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace TXTvypisWebStranky
{
    public class PagesToCheckCfg
    {
        public List<string> htmlPages;
        string cfgFile;


        public PagesToCheckCfg()
        {
            cfgFile = "pagesToCheck.cfg";
            htmlPages = new List<string>();
        }


        public bool Save()
        {
            try
            {
                // StreamWriter overwrites the file, so the saved file holds exactly the current
                // list.
                using (StreamWriter sWriter = new StreamWriter(cfgFile))
                {
                    foreach (string pageName in htmlPages)
                    {
                        sWriter.WriteLine(pageName);
                    }
                    sWriter.Flush();
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        public bool Load()
        {
            try
            {
                using (StreamReader sReader= new StreamReader(cfgFile))
                {
                    // The list is cleared only after the file has opened, so a missing file leaves
                    // the current list unchanged.
                    htmlPages.Clear();
                    string html;
                    while ((html = sReader.ReadLine()) != null)
                    {
                        // Each line is kept as is and becomes a page to download; empty lines,
                        // such as a blank one at the end of the file, are skipped.
                        if (!string.IsNullOrWhiteSpace(html)) htmlPages.Add(html);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
    }
}
