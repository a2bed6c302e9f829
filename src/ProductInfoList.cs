using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace TXTvypisWebStranky
{
    /// <summary>
    /// Holds one snapshot of products and saves it to numbered files prodinfoNNN.xml in the working
    /// directory.
    /// </summary>
    public class ProductInfoList
    {
        public List<ProductInfo> productInfo;


        /// <summary>
        /// Konstruktor
        /// </summary>
        public ProductInfoList()
        {
            productInfo = new List<ProductInfo>();
        }



        /// <summary>
        /// Najde poslední/předposlední existující soubor se záznamem o výsledku předešlého vyhledání.
        /// Najde-li volný název pro poslední záznam, vrací jej.
        /// </summary>
        /// <param name="offset">-1, 0 nebo 1, tedy předposlední, poslední nebo jeden nad posledním existujícím.</param>
        /// <returns>null=poslední prvek nenalezen, jinak název souboru</returns>
        public string GetLastFileName(int offset)
        {
            string ret = null;
            int actual = 0;
            int max = 0;
            IEnumerable<string> filenames;
            SortedList sorted = new SortedList();

            // The ??? pattern selects the three-character number slot; a file whose slot is not
            // digits makes int.Parse throw.
            filenames = Directory.EnumerateFiles(Directory.GetCurrentDirectory(), "prodinfo???.xml");
            // EnumerateFiles does not return null, so an empty directory takes the path below with
            // an empty list.
            if (filenames == null) return offset == 1 ? "prodinfo001.xml" : null;

            // Abecední seřazení nenastane pro celá čísla, budou seřazeny dle své číselné podoby.
            foreach (string filename in filenames)
            {
                // The numeric value is the key, so SortedList orders 9 before 10 where a string
                // sort would not.
                actual = int.Parse(Path.GetFileNameWithoutExtension(filename).
                    Substring("prodinfo".Length, 3));
                sorted.Add(actual, Path.GetFileNameWithoutExtension(filename));
                // When no snapshot exists, max stays 0 and offset 1 yields prodinfo001.xml.
                if (actual > max) max = actual;
            }

            // Pokud vstupní parametr neodpovídá předpokladům, je vracen prázdny název.
            int right = sorted.Count - 1;
            // With no files, right is -1 and offset 0 or -1 reaches GetByIndex with a negative
            // index, which throws.
            if (offset < -1 * right || offset > 1) return null;

            if (offset == 1)
            {
                // D3 keeps three digits up to 999, e.g. max 41 gives prodinfo042.xml; past 999 the
                // name no longer matches the ??? pattern.
                ret = string.Format("prodinfo{0:D3}.xml", (max + 1));
            }
            else
            {
                // Offset 0 selects the newest file and -1 the one before it, e.g. files 1, 2, 5
                // with offset -1 give prodinfo002.xml.
                right += offset;
                ret = string.Format("{0}.xml", sorted.GetByIndex(right).ToString());
            }
            return ret;
        }


        /// <summary>
        /// Uloží aktuální seznam.
        /// </summary>
        /// <returns>úspěch ukládání</returns>
        public bool Save()
        {
            // Each save creates a new numbered file, so snapshots accumulate rather than being
            // overwritten.
            string savefile = GetLastFileName(1);

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(productInfo.GetType());
                using (StreamWriter sw = new StreamWriter(savefile))
                {
                    xmlSerializer.Serialize(sw, productInfo);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Načte poslední uložený seznam.
        /// </summary>
        /// <returns>false... Při načítání došlo k chybě.</returns>
        public bool Load()
        {
            return Load(GetLastFileName(0));
        }

        /// <summary>
        /// Načte seznam ze zadaného souboru.
        /// </summary>
        /// <returns>false... Při načítání došlo k chybě.</returns>
        public bool Load(string filename)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(productInfo.GetType());
                using (StreamReader sr = new StreamReader(filename))
                {
                    // Replaces the list wholesale; on failure the previous contents remain.
                    productInfo = (List<ProductInfo>)xmlSerializer.Deserialize(sr);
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
