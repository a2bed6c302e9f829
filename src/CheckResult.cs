using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;

namespace TXTvypisWebStranky
{
    /// <summary>
    /// One record of the comparison report, pairing a product's values from the previous snapshot
    /// with those from the current one; either side stays empty when the product exists on only one
    /// side.
    /// </summary>
    public class CheckResultStruct
    {
        /// <summary>
        /// The Order values fix the element sequence in the serialized webcheck.xml report.
        /// </summary>
        [XmlElement(Order = 1)]
        public string pageName;
        [XmlElement(Order = 2)]
        public string oldName;
        [XmlElement(Order = 3)]
        public string newName;
        [XmlElement(Order = 4)]
        public string oldPriceIncTax;
        [XmlElement(Order = 5)]
        public string newPriceIncTax;
        [XmlElement(Order = 6)]
        public string oldPriceExcTax;
        [XmlElement(Order = 7)]
        public string newPriceExcTax;
        [XmlElement(Order = 8)]
        public string oldQuantity;
        [XmlElement(Order = 9)]
        public string newQuantity;
        [XmlElement(Order = 10)]
        public DateTime oldDateOfCheck;
        [XmlElement(Order = 11)]
        public DateTime newDateOfCheck;


        /// <summary>
        /// Konstruktor
        /// </summary>
        public CheckResultStruct()
        {
            // Every string starts empty rather than null so Compare can call Equals on old and new
            // values without a null check.
            pageName = string.Empty;
            oldName = string.Empty;
            newName = string.Empty;
            oldPriceIncTax = string.Empty;
            newPriceIncTax = string.Empty;
            oldPriceExcTax = string.Empty;
            newPriceExcTax = string.Empty;
            oldQuantity = string.Empty;
            newQuantity = string.Empty;
        }

    }

    public class CheckResult
    {
        public List<CheckResultStruct> differences;
        /// <summary>
        /// Working list holding every product from both runs; only the changed entries are copied
        /// into differences.
        /// </summary>
        private List<CheckResultStruct> differtmp;


        /// <summary>
        /// Konstruktor
        /// </summary>
        public CheckResult()
        {
            differences = new List<CheckResultStruct>();
            differtmp = new List<CheckResultStruct>();
        }


        /// <summary>
        /// Porovná seznamy "prev" a "actual".
        /// Porovnává vždy záznamy s názvem stránky a názvem produktu.
        /// Případná nalezená a takto ztotožněná odlišnost je uložena v "differences".
        /// </summary>
        /// <param name="prev">původní čistě načtený seznam</param>
        /// <param name="actual">nově načtený čistý seznam</param>
        /// <returns>vždy true</returns>
        public bool Compare(List<ProductInfo> prev, List<ProductInfo> actual)
        {
            // Compare appends to differtmp and differences without clearing them, so a second call
            // on the same instance adds to the earlier results.
            int index;

            // Do pomocného seznamu výsledků se nejprve vloží kompletní obsah minulého načtení.
            foreach (ProductInfo p in prev)
            {
                differtmp.Add(new CheckResultStruct());
                differtmp.Last().pageName = p.Page;
                differtmp.Last().oldName = p.Name;
                differtmp.Last().oldPriceExcTax = p.PriceExcTax;
                differtmp.Last().oldPriceIncTax = p.PriceIncTax;
                differtmp.Last().oldQuantity = p.Quantity;
                differtmp.Last().oldDateOfCheck = p.DateOfCheck;
            }

            // Následně se postupně načítají kompletní seznamy produktů načtených dnes a předchozí seznam
            // se podle klíče údajů (stránka a název produktu) doplňují o data z aktuálního načtení.
            index = -1;
            // Matching is keyed on page plus the old name; a renamed product therefore appears
            // once as disappeared and once as new. When a page lists the same name twice, Find
            // always returns the first entry, so the later duplicate overwrites its new values.
            foreach (ProductInfo a in actual)
            {
                // Zjisti, zda už je daný produkt v seznamu a pokud ano, nastav index.
                index = differtmp.IndexOf(differtmp.Find(r => r.pageName == a.Page && r.oldName == a.Name));

                // Pokud produkt v seznamu není, přidej jej, jinak pouze doplň.
                if (index == -1)
                {
                    // A product not present in the previous run gets empty old values, so it
                    // always differs and lands in the report.
                    differtmp.Add(new CheckResultStruct());
                    differtmp.Last().pageName = a.Page;
                    differtmp.Last().newName = a.Name;
                    differtmp.Last().newPriceExcTax = a.PriceExcTax;
                    differtmp.Last().newPriceIncTax = a.PriceIncTax;
                    differtmp.Last().newQuantity = a.Quantity;
                    differtmp.Last().newDateOfCheck = a.DateOfCheck;
                }
                else
                {
                    differtmp[index].newName = a.Name;
                    differtmp[index].newPriceExcTax = a.PriceExcTax;
                    differtmp[index].newPriceIncTax = a.PriceIncTax;
                    differtmp[index].newQuantity = a.Quantity;
                    differtmp[index].newDateOfCheck = a.DateOfCheck;
                }
            }

            // Závěrečná kontrola do výsledného seznamu nově načtené a nesedící záznamy včetně těch,
            // které na stránce nenajdeme s ohledem na cenu a množství.
            foreach (CheckResultStruct dt in differtmp)
            {
                // Porovná hodnoty a je-li vše rovné, další záznam.
                if (dt.oldPriceExcTax.Equals(dt.newPriceExcTax) &&
                    dt.oldPriceIncTax.Equals(dt.newPriceIncTax) &&
                    dt.oldQuantity.Equals(dt.newQuantity))
                { }
                else
                {
                    // A product seen before but absent now is labelled "(missing)"; products whose
                    // values are all equal are never reported, even if missing.
                    if (!string.IsNullOrWhiteSpace(dt.oldName) && string.IsNullOrWhiteSpace(dt.newName)) dt.newName = "(missing)";
                    differences.Add(dt);
                }
            }
            // The result carries no information; the report is read from differences.
            return true;
        }

        /// <summary>
        /// Uloží aktuální seznam s odlišnostmi.
        /// </summary>
        /// <returns>úspěch ukládání</returns>
        public bool Save()
        {
            try
            {
                // Writes to webcheck.xml in the working directory, overwriting the report of the
                // previous run.
                XmlSerializer xmlSerializer = new XmlSerializer(differences.GetType());
                using (StreamWriter sw = new StreamWriter("webcheck.xml"))
                {
                    xmlSerializer.Serialize(sw, differences);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and reported only through the false return value.
                MessageBox.Show(ex.Message);
                return false;
            }
        }
    }
}
