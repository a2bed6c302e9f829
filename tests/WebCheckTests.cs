/*
 * Uses xUnit to test how the web check parses a product block, compares two snapshots and names
 * snapshot files. Two tests build a ProductInfo from HTML and check every field, both when the
 * markers are present and when they are missing. The comparison test builds two lists with the
 * Product helper, passes them to CheckResult.Compare and inspects the differences it records. The
 * file-name test runs inside a new temporary directory that it makes the current directory, then
 * restores the old one and deletes the temporary one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace TXTvypisWebStranky.Tests
{
    /// <summary>
    /// Tests of the parts of the check that run without WPF. All of them sit in one class, so
    /// the tests that change the working directory never run side by side.
    /// </summary>
    public class WebCheckTests
    {
        /// <summary>
        /// A product block as WebCheck cuts it out of the page: trimmed lines joined by "\r\n".
        /// </summary>
        const string Block =
            "<div class=\"product-info\">\r\n" +
            "<h2 class=\"product-name\"><a href=\"http://shop.test/kolo.html\" title=\"Kolo\">Kolo Tempo 26</a></h2>\r\n" +
            "<div class=\"price-box\">\r\n" +
            "<span class=\"price\" id=\"price-excluding-tax-17\">\r\n" +
            "8 264,46 Kč</span>\r\n" +
            "<span class=\"price\" id=\"price-including-tax-17\">10 000,00 Kč</span>\r\n" +
            "</div>\r\n" +
            "<span class=\"product-qty\"> 3 </span>\r\n" +
            "<p class=\"availability in-stock\"><span>Skladem</span></p>\r\n" +
            "</div>\r\n";


        /// <summary>
        /// Sets only the fields the comparison test varies. PriceExcTax is always "100", so it
        /// never differs between the two lists, and Availability keeps whatever the parameterless
        /// constructor gives it.
        /// </summary>
        static ProductInfo Product(string page, string name, string priceIncTax, string quantity)
        {
            ProductInfo p = new ProductInfo();
            p.Page = page;
            p.Name = name;
            p.PriceIncTax = priceIncTax;
            p.PriceExcTax = "100";
            p.Quantity = quantity;
            return p;
        }


        [Fact]
        public void ProductInfoParsesEveryFieldOfTheBlock()
        {
            // The expected values show how the block is read: the name is the link text, not the
            // title attribute "Kolo". The excluding-tax price spans two lines yet comes back as
            // one value. The quantity " 3 " is trimmed to "3", and availability is the class that
            // follows "availability".
            ProductInfo p = new ProductInfo(Block, "http://shop.test/kola.html");

            Assert.Equal("http://shop.test/kola.html", p.Page);
            Assert.Equal("Kolo Tempo 26", p.Name);
            Assert.Equal("10 000,00 Kč", p.PriceIncTax);
            Assert.Equal("8 264,46 Kč", p.PriceExcTax);
            Assert.Equal("3", p.Quantity);
            Assert.Equal("in-stock", p.Availability);
        }

        [Fact]
        public void ProductInfoLeavesFieldsEmptyWithoutMarkers()
        {
            // The block keeps the product-info wrapper but has no name, price, quantity or
            // availability markers, so every field is expected to be an empty string.
            ProductInfo p = new ProductInfo("<div class=\"product-info\">\r\n<p>Nic</p>\r\n</div>\r\n", "page");

            Assert.Equal(string.Empty, p.Name);
            Assert.Equal(string.Empty, p.PriceIncTax);
            Assert.Equal(string.Empty, p.PriceExcTax);
            Assert.Equal(string.Empty, p.Quantity);
            Assert.Equal(string.Empty, p.Availability);
        }

        [Fact]
        public void CompareReportsChangedNewAndMissingProductsOnly()
        {
            // "same" is unchanged, "dearer" rises from 10 to 12, and "gone" exists only here. Only
            // the last two should produce differences.
            List<ProductInfo> prev = new List<ProductInfo>
            {
                Product("p1", "same", "10", "1"),
                Product("p1", "dearer", "10", "1"),
                Product("p1", "gone", "10", "1"),
            };
            // "new" exists only in this list, on page p2. That makes three differences in all:
            // dearer, new and gone.
            List<ProductInfo> actual = new List<ProductInfo>
            {
                Product("p1", "same", "10", "1"),
                Product("p1", "dearer", "12", "1"),
                Product("p2", "new", "20", "5"),
            };
            CheckResult checkResult = new CheckResult();

            // Compare is expected to return true here, where differences exist.
            Assert.True(checkResult.Compare(prev, actual));

            Assert.Equal(3, checkResult.differences.Count);
            Assert.DoesNotContain(checkResult.differences, d => d.oldName == "same");

            CheckResultStruct dearer = checkResult.differences.Find(d => d.oldName == "dearer");
            Assert.Equal("p1", dearer.pageName);
            Assert.Equal("dearer", dearer.newName);
            Assert.Equal("10", dearer.oldPriceIncTax);
            Assert.Equal("12", dearer.newPriceIncTax);

            // A product found only in the new list gets empty old fields and carries its own page,
            // price and quantity.
            CheckResultStruct added = checkResult.differences.Find(d => d.newName == "new");
            Assert.Equal("p2", added.pageName);
            Assert.Equal(string.Empty, added.oldName);
            Assert.Equal(string.Empty, added.oldPriceIncTax);
            Assert.Equal(string.Empty, added.oldQuantity);
            Assert.Equal("20", added.newPriceIncTax);
            Assert.Equal("5", added.newQuantity);

            // A product that disappeared keeps its old price, gets "(missing)" as its new name and
            // an empty new price.
            CheckResultStruct gone = checkResult.differences.Find(d => d.oldName == "gone");
            Assert.Equal("(missing)", gone.newName);
            Assert.Equal("10", gone.oldPriceIncTax);
            Assert.Equal(string.Empty, gone.newPriceIncTax);
        }

        [Fact]
        public void GetLastFileNameSortsSnapshotNumbersAsNumbers()
        {
            string previous = Directory.GetCurrentDirectory();
            // The Guid makes the directory unique, so no leftover snapshot files affect the
            // expected names.
            string dir = Path.Combine(Path.GetTempPath(), "webcheck-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Directory.SetCurrentDirectory(dir);
                ProductInfoList list = new ProductInfoList();

                // In an empty directory, offset 1 gives the first number and offset 0 gives null,
                // because no snapshot exists yet.
                Assert.Equal("prodinfo001.xml", list.GetLastFileName(1));
                Assert.Null(list.GetLastFileName(0));

                foreach (string name in new[] { "prodinfo001.xml", "prodinfo002.xml", "prodinfo009.xml", "prodinfo010.xml" })
                    File.WriteAllText(name, "<ArrayOfProductInfo />");

                // With 001, 002, 009 and 010 present, offset 1 is one past the highest (011), 0 is
                // the highest (010), and -1 is the one before it (009).
                Assert.Equal("prodinfo011.xml", list.GetLastFileName(1));
                Assert.Equal("prodinfo010.xml", list.GetLastFileName(0));
                Assert.Equal("prodinfo009.xml", list.GetLastFileName(-1));
            }
            finally
            {
                // Restoring the old directory first means the temporary one is no longer current,
                // so the recursive Delete can remove it together with its files.
                Directory.SetCurrentDirectory(previous);
                Directory.Delete(dir, true);
            }
        }
    }
}
