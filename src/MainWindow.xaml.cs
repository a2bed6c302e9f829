/*
 * Runs the whole web check when the window is built and then closes it. It loads the page list and
 * the newest saved snapshot, then downloads each page line by line. Each block that starts at a
 * "product-info" div and runs until its div tags balance becomes a ProductInfo. It then saves the
 * new snapshot under the next free number and writes the comparison report. The previous snapshot
 * has to be loaded before the new one is saved, because saving creates a file with a higher number
 * that GetLastFileName(0) would then return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;

namespace TXTvypisWebStranky
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        public List<ProductInfo> productInfoHtml = new List<ProductInfo>();
        /// <summary>
        /// lastCheck holds the snapshot from the previous run, and actualCheck gathers every
        /// product parsed in this run across all pages; the two lists are compared at the end of
        /// WebCheck.
        /// </summary>
        public ProductInfoList lastCheck = new ProductInfoList();
        public ProductInfoList actualCheck = new ProductInfoList();
        PagesToCheckCfg pagesToCheck = new PagesToCheckCfg();
        CheckResult checkResult = new CheckResult();


        /// <summary>
        /// Konstruktor
        /// </summary>
        public MainWindow()
        {
            // WebCheck writes into the vypis text box, so the controls must exist before it runs.
            InitializeComponent();
            // The check runs to completion inside the constructor, and only then is Close called.
            WebCheck();
            Close();
        }


        /// <summary>
        /// Zjistí rozdíl počtu uzavíracích a otevíracích tagů --> <div> </div>
        /// </summary>
        /// <param name="text">Prověřovaný text.</param>
        private int CountDivs(string text)
        {
            // Returns opening minus closing div tags. Splitting on '<' makes each piece start with
            // a tag name, and TrimStart allows spaces after '<'. For example, "<div a><div></div>"
            // gives the pieces "", "div a>", "div>" and "/div>", so the count is +1 +1 -1 = 1.
            int retval = 0;
            string[] tags = text.Split('<');
            string tagRest = string.Empty;

            foreach (string tag in tags)
            {
                tagRest = tag.TrimStart();
                // The length checks keep Substring from throwing on short pieces such as "" or
                // "p>". A piece starting with "/div" fails the "div" test because of its leading
                // '/', so it is only counted down.
                if (tagRest.Length >= 3 && tagRest.Substring(0, 3) == "div") retval++;
                if (tagRest.Length >= 4 && tagRest.Substring(0, 4) == "/div") retval--;
            }

            return retval;
        }

        private void WebCheck()
        {
            string html = string.Empty;
            string product = string.Empty;
            string text = string.Empty;
            int divstate = 0;

            pagesToCheck.Load();
            // With no snapshot file yet, GetLastFileName(0) returns null and File.Exists returns
            // false. lastCheck then stays empty, and every product that has a price or quantity is
            // reported as new.
            if (File.Exists(lastCheck.GetLastFileName(0)))
                lastCheck.Load();

            // One WebClient is reused for every page.
            WebClient client = new WebClient();
            foreach (string pageHtml in pagesToCheck.htmlPages)
            {
                Stream stream;
                try
                {
                    stream = client.OpenRead(pageHtml);
                }
                catch (WebException ex)
                {
                    // A page that cannot be read is reported and skipped, so the other pages are
                    // still checked and the snapshot and report are written.
                    MessageBox.Show(ex.Message);
                    continue;
                }
                using (stream)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        while ((html = reader.ReadLine()) != null)
                        {
                            if (html.IndexOf("div class=\"product-info\"") >= 0)
                            {
                                // The count starts from the first line alone. If that line already
                                // balances to 0 or less, the block is just that line.
                                divstate = CountDivs(html);
                                text += html.Trim() + "\r\n";
                                product += html.Trim() + "\r\n";
                                // At end of stream the block ends with what was read, even if
                                // its divs are not balanced.
                                while (divstate > 0 && (html = reader.ReadLine()) != null)
                                {
                                    text += html.Trim() + "\r\n";
                                    product += html.Trim() + "\r\n";
                                    divstate += CountDivs(html);
                                }
                                // The next block starts its count fresh at its first line, so
                                // a block left open at the end of a page does not carry over.
                                actualCheck.productInfo.Add(new ProductInfo(product, pageHtml));
                                product = string.Empty;
                            }
                        }
                        // After each page the text box is rebuilt from all products collected so
                        // far, one "name-price with tax-price without tax" line each.
                        text = string.Empty;
                        foreach (ProductInfo productInfo in actualCheck.productInfo)
                        {
                            text += productInfo.Name + "-" + productInfo.PriceIncTax + "-" + productInfo.PriceExcTax + "\r\n";
                        }
                        vypis.Text = text;
                    }
                }
            }

            // Save picks the next free number at this point, after lastCheck has already been read
            // from the highest existing one.
            actualCheck.Save();
            checkResult.Compare(lastCheck.productInfo, actualCheck.productInfo);
            checkResult.Save();
        }


        public void WebCheckDom()
        {
            string text = string.Empty;
            WebClient client = new WebClient();
            XmlDocument doc = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities that the
            // document refers to.
            doc.XmlResolver = null;

            using (Stream stream = client.OpenRead("puvodnihtml.htm"))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    // XmlDocument.Load needs well-formed XML; ordinary HTML that is not
                    // well-formed makes it throw XmlException.
                    doc.Load(reader);

                    // Lists every div element with its name and inner markup.
                    XmlNodeList nodeList = doc.GetElementsByTagName("div");
                    text = string.Empty;
                    foreach (XmlNode xmlNode in nodeList)
                    {
                        text += xmlNode.Name + "-" + xmlNode.InnerXml + "\r\n";
                    }
                }
            }
            vypis.Text = text;
        }
    }
}
