/*
 * Holds one product's fields and pulls them out of an HTML block with plain string searches. Each
 * parser finds a marker, skips to the next '>' and takes the text up to the following '<',
 * trimmed; if the marker is missing, it returns an empty string. The parsing constructor fills
 * every field from a block and stamps the current time. The parameterless constructor is what
 * XmlSerializer uses, and it writes the properties in their Order.
 */
using System;
using System.Xml.Serialization;

namespace TXTvypisWebStranky
{
    /// <summary>
    /// Jednotlivý produkt do seznamu
    /// </summary>
    public class ProductInfo
    {
        /// <summary>
        /// The raw block is left out of the XML, so a product read back from a snapshot has an
        /// empty block.
        /// </summary>
        [XmlIgnore]
        public string block;        // celý html blok s produktem

        [XmlElement(Order = 1)]
        public string Page { get; set; }
        [XmlElement(Order = 2)]
        public string Name { get; set; }
        [XmlElement(Order = 3)]
        public string PriceIncTax { get; set; }
        [XmlElement(Order = 4)]
        public string PriceExcTax { get; set; }
        [XmlElement(Order = 5)]
        public string Quantity { get; set; }
        [XmlElement(Order = 6)]
        public string Availability { get; set; }
        [XmlElement(Order = 7)]
        public DateTime DateOfCheck { get; set; }


        /// <summary>
        /// Konstruktor
        /// </summary>
        public ProductInfo()
        {
            block = string.Empty;
            Name = string.Empty;
            PriceIncTax = string.Empty;
            PriceExcTax = string.Empty;
            Quantity = string.Empty;
            Availability = string.Empty;
            Page = string.Empty;
            // The copy has the same ticks as DateTime.Now but DateTimeKind Unspecified. When a
            // product is deserialized, the value read from the file replaces it.
            DateOfCheck = new DateTime(DateTime.Now.Ticks);
        }


        /// <summary>
        /// Konstruktor s parsingem
        /// </summary>
        public ProductInfo(string block, string page)
        {
            // The parsers read this.block, so it has to be assigned before they are called.
            this.block = block;
            Name = ParseProductName();
            PriceIncTax = ParseProductPriceIncTax();
            PriceExcTax = ParseProductPriceExcTax();
            Quantity = ParseProductQuantity();
            Availability = ParseProductAvailability();
            Page = page;
            DateOfCheck = new DateTime(DateTime.Now.Ticks);
        }

        /// <summary>
        /// Poskytne název produktu.
        /// </summary>
        public string ParseProductName()
        {
            string text = string.Empty;
            // For example, '<h2 class="product-name"><a href="/x"> Lamp </a></h2>': the code moves
            // to "a href=", takes the text after its '>', which is " Lamp </a></h2>", cuts it at
            // '<' and trims it to "Lamp".
            int pos = block.IndexOf("h2 class=\"product-name\"");

            if (pos >= 0)
            {
                text = block.Substring(pos);
                pos = text.IndexOf("a href=");
                // If the name heading lacks the link, the heading's own text is the name.
                if (pos >= 0) text = text.Substring(pos);
                pos = text.IndexOf(">") + 1;
                text = text.Substring(pos);
                // The name has to be followed by a '<' in the block; with none, IndexOf gives -1
                // and Substring throws.
                text = text.Substring(0, text.IndexOf("<"));
                text = text.Trim();
            }
            return text;
        }

        /// <summary>
        /// Poskytne cenu s daní
        /// </summary>
        public string ParseProductPriceIncTax()
        {
            string text = string.Empty;
            // The marker has no closing quote, so an id such as "price-including-tax-42" also
            // matches; the price is the text after that tag's '>'.
            int pos = block.IndexOf("id=\"price-including-tax");

            if (pos >= 0)
            {
                text = block.Substring(pos);
                pos = text.IndexOf(">") + 1;
                text = text.Substring(pos);
                text = text.Substring(0, text.IndexOf("<"));
                text = text.Trim();
            }
            return text;
        }

        /// <summary>
        /// Poskytne cenu bez daně
        /// </summary>
        public string ParseProductPriceExcTax()
        {
            string text = string.Empty;
            int pos = block.IndexOf("id=\"price-excluding-tax");

            if (pos >= 0)
            {
                text = block.Substring(pos);
                pos = text.IndexOf(">") + 1;
                text = text.Substring(pos);
                text = text.Substring(0, text.IndexOf("<"));
                text = text.Trim();
            }
            return text;
        }

        /// <summary>
        /// Poskytne množství
        /// </summary>
        public string ParseProductQuantity()
        {
            string text = string.Empty;
            // Quantity is kept as the raw text of the product-qty element. Compare checks it as a
            // string, so "1" and " 1" would differ only if the trimming did not remove the spaces.
            int pos = block.IndexOf("class=\"product-qty\"");

            if (pos >= 0)
            {
                text = block.Substring(pos);
                pos = text.IndexOf(">") + 1;
                text = text.Substring(pos);
                text = text.Substring(0, text.IndexOf("<"));
                text = text.Trim();
            }
            return text;
        }


        public string ParseProductAvailability()
        {
            string text = string.Empty;
            int pos = block.IndexOf("class=\"availability");

            if (pos >= 0)
            {
                // 19 is the length of the marker 'class="availability', so the text keeps the rest
                // of the class value. For example, 'class="availability in-stock"' becomes
                // "in-stock". Availability is saved in snapshots, but Compare does not check it.
                text = block.Substring(pos + 19);
                text = text.TrimStart();
                pos = text.IndexOf("\"");
                // Keeps the rest of the class value, up to its closing quote.
                text = text.Substring(0, pos);
            }
            return text;
        }
    }
}
