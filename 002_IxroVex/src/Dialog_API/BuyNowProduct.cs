/*
 * Describes one product offered in the buy now dialog. FromXml is the only builder, reading a
 * product element's attributes and its description children. Setters are private, so values are
 * fixed once parsed. The remaining properties derive display flags from those values and, for
 * CanTry, from the currently active view.
 */
using System;
using System.Xml;
using System.Windows;

namespace Dialog_API
{
    // Contains information about a product for Buy Now Dialog
    class BuyNowProduct
    {
        public int RegType { get; private set; }
        public string Name { get; private set; }
        public string ShortDesc { get; private set; } // short description
        public string MidDesc { get; private set; }   // mid description
        string longDesc;
        public string LongDesc 
        { 
            get 
            { 
                // Falls back to the mid description when no longdesc element was read.
                return this.longDesc == null ? this.MidDesc : this.longDesc;  // long description
            }
            private set 
            {
                this.longDesc = value;
            }
        }
        public string FurtherInfo { get; private set; }
        public string FurtherInfoLinkUrl  { get; private set; }
        public string FurtherInfoLinkCaption { get; private set; }
        public string OrigPrice { get; private set; }
        public string ReducedPrice { get; private set; }
        public string ShopUrl { get; private set; }
        public string ProductShortName { get; private set; }

        TormeraProductId productId = TormeraProductId.Undefined;

        public TormeraProductId ProductId
        {
            get { return this.productId; }
        }

        bool allowTry = true;
        /// <summary>
        /// A product can be tried unless the xml set allowTry to "0" or its view is already the
        /// active one.
        /// </summary>
        public bool CanTry
        {
            get 
            {
                // products allow try per default if attribute 
                // is not in xml   
                return this.allowTry && !(BuyNowConvert.ToTormeraView(this.productId) == DialogAPIStatics.ActiveTormeraView);
            }
        }
        public bool HasFurtherProductInfo
        {
            get { return !string.IsNullOrEmpty(this.FurtherInfo); }
        }
        public bool HasFurtherInfoLink
        {
            get { return !string.IsNullOrEmpty(this.FurtherInfoLinkUrl); }
        }


        public static BuyNowProduct FromXml(XmlReader reader)
        {
            // The subtree reader starts before the product element, so Read moves onto it and
            // makes its attributes readable.
            reader.Read();

            BuyNowProduct product = new BuyNowProduct();

            // Convert.ToInt32 returns 0 for a null string, so a missing id or regType attribute
            // becomes 0.
            int productid = Convert.ToInt32(reader.GetAttribute("id"));
            // Enum.ToObject accepts numbers that have no named value in TormeraProductId.
            product.productId = (TormeraProductId)Enum.ToObject(typeof(TormeraProductId), productid);

            product.RegType = Convert.ToInt32(reader.GetAttribute("regType"));
            product.Name = reader.GetAttribute("name");

            product.OrigPrice = reader.GetAttribute("origPrice");
            product.ReducedPrice = reader.GetAttribute("reducedPrice");

            // Only the exact value "0" disables trying; a missing attribute or any other value
            // keeps it allowed.
            product.allowTry = ! (reader.GetAttribute("allowTry") == "0");

            product.ShopUrl = reader.GetAttribute("shopUrl");

            product.ProductShortName = reader.GetAttribute("shortname");

            // The first pass sees the product element itself, falls to the else branch and steps
            // into its children. Each known child is consumed by ReadElementContentAsString, which
            // moves past its end tag. The loop stops at the product's end tag.
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == "shortdesc")
                {
                    product.ShortDesc = reader.ReadElementContentAsString().Trim();
                }
                else if (reader.Name == "middesc")
                {
                    product.MidDesc = reader.ReadElementContentAsString().Trim();
                }
                else if (reader.Name == "longdesc")
                {
                    product.LongDesc = reader.ReadElementContentAsString().Trim();
                }
                else if (reader.Name == "furtherinfo")
                {
                    // A link attribute turns the element text into the link caption; without it,
                    // the text becomes plain further info.
                    product.FurtherInfoLinkUrl = reader.GetAttribute("link"); 
                    if (!string.IsNullOrEmpty(product.FurtherInfoLinkUrl))
                    {
                        product.FurtherInfoLinkCaption = reader.ReadElementContentAsString().Trim();
                    }
                    else
                    {
                        product.FurtherInfo = reader.ReadElementContentAsString().Trim();
                    }
                }
                else {
                    reader.Read();
                }
            }

            return product;
        }
    }

}
