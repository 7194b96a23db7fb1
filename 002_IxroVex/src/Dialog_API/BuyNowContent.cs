/*
 * Holds the texts, products, terms entries and web page settings shown by the buy now dialog. The
 * constructor fills resource defaults, and ParseXML then overwrites them from an xml document.
 * ParseXML walks the children of the buynow root and hands each known element to a private parser,
 * usually through a subtree reader; those parsers write into the shared fields and lists. After
 * parsing, AdjustBuyNowReasonText may derive a reason text from feature resources, and
 * ClearSpecialOffer can blank the offer texts. Once the product list holds more than three
 * entries, it is split for display into main and sub products.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Dialog_API
{
    /// <summary>
    /// BuyNow Dialog Content
    /// </summary>
    class BuyNowContent
    {
        /// <summary>
        /// ParseXmlTextBlock writes these four fields by reference, which is why they are plain
        /// fields rather than auto-properties. The reason fields start null, and the offer fields
        /// start from resource defaults.
        /// </summary>
        string buyNowReasonCaption;
        string buyNowReasonText;
        string specialOfferCaption;
        string specialOfferText;

        public string BuyNowReasonCaption
        {
            get { return buyNowReasonCaption; }
        }

        /// <summary>
        /// The setter lets AdjustBuyNowReasonText supply a text when the xml had no reason element.
        /// </summary>
        public string BuyNowReasonText 
        {
            get { return buyNowReasonText; }
            set { buyNowReasonText = value;  }
        }

        public string SpecialOfferCaption
        {
            get { return specialOfferCaption; }
        }

        public string SpecialOfferText
        {
            get { return specialOfferText; }
        }

        public ImageSource SpecialOfferImage { get; set; }

        /// <summary>
        /// This starts with a resource default, but ParseXmlProducts overwrites it with the
        /// products element's subProductPopupText attribute, which is null when the attribute is
        /// absent.
        /// </summary>
        public string SubProductPopupText { get; private set; }

        List<BuyNowProduct> products;

        public List<BuyNowProduct> Products
        {
            get { return this.products; }
        }

        List<BuyNowAGB> agbs;
        public List<BuyNowAGB> Agbs { get { return this.agbs; } }

        Uri webPageRedirectUri;
        public Uri WebPageRedirectUri { get { return this.webPageRedirectUri; } }

        /// <summary>
        /// This is kept as a field of the mutable System.Drawing.Size struct so that ParseXmlCustom
        /// can set Width and Height in place; going through the property would only modify a copy.
        /// </summary>
        System.Drawing.Size webPageSize;
        public System.Drawing.Size WebPageSize { get { return this.webPageSize; } }

        public string ErrorCode { get; set; }
        public string DialogId { get; private set; }

        // private stuff
        FeatureTexts featureTexts;

        public bool IsProductListEmpty
        {
            get { return this.products.Count == 0; }
        }

        public bool HasSubProducts
        {
            // More than three products switches the layout to one main product plus a list of sub
            // products, and BuyNowProductPanel enlarges its grids on this flag.
            get { return (this.products.Count > 3) ; }
        }

        public List<BuyNowProduct> MainProducts
        {
            get 
            {
                // Example: with five products, MainProducts holds only products[0] and SubProducts
                // holds products[1] to products[4]. With three products, MainProducts is the whole
                // list. On the split path, each call builds a new list.
                if (this.products.Count > 3)
                {
                    return this.products.GetRange(0, 1);
                }
                else
                {
                    return this.products;
                }
            }
        }

        public List<BuyNowProduct> SubProducts
        {
            get 
            {
                if (this.products.Count > 3)
                {
                    return this.products.GetRange(1, this.products.Count - 1);
                }
                else 
                { 
                    // Callers get null, not an empty list, when there are three or fewer products.
                    return null;
                }
            }
        }

        /// <summary>
        /// Defaults come from string resources so the dialog has texts even when the xml lacks
        /// them. The image stays null until ParseXML supplies one, either from the xml or the
        /// default bitmap.
        /// </summary>
        public BuyNowContent()
        {
            this.featureTexts = new FeatureTexts();
            this.SubProductPopupText = this.featureTexts.GetStringResource("BuyNow_DefaultSubProductPopupText");
            this.specialOfferCaption = this.featureTexts.GetStringResource("BuyNow_DefaultSpecialOfferCaption");
            this.specialOfferText = this.featureTexts.GetStringResource("BuyNow_DefaultSpecialOfferText");
            this.SpecialOfferImage = null;


            this.products = new List<BuyNowProduct>();
            this.agbs = new List<BuyNowAGB>();
        }

        /// <summary>
        /// Parse an xml with buy now content
        /// </summary>
        /// <param name="xml"></param>
        public void ParseXML(string xml)
        {
            // products may be set again later from xml
            products.Clear();

            // create an xml reader
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.CheckCharacters = true;
            XmlReader reader = XmlReader.Create(new System.IO.StringReader(xml), settings);

            // Parsing proceeds only when the very first node is an XML declaration. Otherwise the
            // method returns with products emptied and every other value unchanged.
            if (reader.Read() && reader.NodeType == XmlNodeType.XmlDeclaration)
            {
                // start reading the xml with the root element
                reader.ReadStartElement("buynow");

                // Unknown child elements are skipped whole. Elements read through a subtree reader
                // up to their end tag leave the outer reader there for ReadEndElement. The custom
                // and dialoginfo handlers only read start-tag attributes, so Skip passes over the
                // rest of those elements.
                while (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "reason": // reason
                            reader.ReadStartElement("reason");
                            // The reason element is parsed on the outer reader itself, and the
                            // headline and text of its textblock land directly in the reason
                            // fields.
                            ParseXmlTextBlock(reader, ref this.buyNowReasonCaption, ref this.buyNowReasonText);
                            reader.ReadEndElement();
                            break;
                        case "specialoffer": // specialoffer
                            this.ParseXmlSpecialOffer(reader.ReadSubtree());
                            reader.ReadEndElement();
                            break;
                        case "products": // products
                            this.ParseXmlProducts(reader.ReadSubtree());
                            reader.ReadEndElement();
                            break;
                        case "agb": // agb
                            this.ParseXmlAgb(reader.ReadSubtree());
                            reader.ReadEndElement();
                            break;
                        case "custom": // custom
                            this.ParseXmlCustom(reader.ReadSubtree());
                            reader.Skip();
                            break;
                        case "dialoginfo": // dialog info
                            this.ParseXmlDialogInfo(reader.ReadSubtree());
                            reader.Skip();
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
                reader.ReadEndElement();

                // fill in default image if no image was parsed
                if (this.SpecialOfferImage == null)
                {
                    // The default bitmap is applied only here, so an image set from the xml is
                    // kept.
                    this.SpecialOfferImage = featureTexts.GetBitmapResource("DefaultSpecialOffer");
                }
            }
        }

        /// <summary>
        /// Parse the specialoffer element
        /// </summary>
        /// <param name="reader"></param>
        private void ParseXmlSpecialOffer(XmlReader reader)
        {
            reader.ReadStartElement("specialoffer");
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == "image") // image
                {
                    string url = reader.GetAttribute("url");
                    // A missing or unusable url makes the Uri or bitmap setup throw. The exception
                    // is swallowed and the previous image is kept, or the default image is used
                    // later.
                    try
                    {
                        BitmapImage bi = new BitmapImage();
                        bi.BeginInit();
                        bi.UriSource = new Uri(url);
                        bi.EndInit();
                        this.SpecialOfferImage = bi;
                    }
                    catch (Exception)
                    {
                    }

                    reader.ReadStartElement("image");
                }
                else if (reader.Name == "textblock") // textblock
                {
                    // The textblock replaces the caption and text defaults from the constructor; a
                    // missing headline attribute sets the caption to null.
                    this.ParseXmlTextBlock(reader, ref this.specialOfferCaption, ref this.specialOfferText);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Parse products element
        /// </summary>
        /// <param name="reader"></param>
        private void ParseXmlProducts(XmlReader reader)
        {
            // The subtree reader starts before the products element, so Read moves onto it and
            // makes its attributes readable.
            reader.Read();

            this.SubProductPopupText = reader.GetAttribute("subProductPopupText");
            reader.ReadStartElement("products");
            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == "product")
                {
                    // Each product gets its own subtree reader. Disposing it leaves this reader on
                    // the product's end tag, which ReadEndElement then consumes.
                    using (XmlReader productReader = reader.ReadSubtree())
                    {
                        BuyNowProduct p = BuyNowProduct.FromXml(productReader);
                        this.products.Add(p);
                    }
                    reader.ReadEndElement();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Parse AGB element
        /// </summary>
        /// <param name="reader"></param>
        private void ParseXmlAgb(XmlReader reader)
        {
            reader.Read();
            reader.ReadStartElement("agb");
            // The list is cleared for each agb element, so only the entries of the last one
            // remain.
            this.agbs.Clear();
            // we expect a list of links or text in the agb element, so we
            // accept text and links at the root level of agb
            while (reader.NodeType == XmlNodeType.Element || reader.NodeType == XmlNodeType.Text)
            {
                // Text nodes have an empty Name, so loose text between links becomes a header-only
                // entry. A link whose url is missing or not an absolute URI gets a null url, and
                // the dialog shows it as plain text.
                if (reader.Name == "link") 
                {
                     BuyNowAGB agb = new BuyNowAGB();
                    string urlstr = reader.GetAttribute("url");
                    try
                    {
                        agb.url = new Uri(urlstr);
                    }
                    catch (Exception)
                    {
                        agb.url = null;
                    }
                    agb.header = reader.ReadElementContentAsString();
                    this.agbs.Add(agb);
                }
                else if (String.IsNullOrEmpty(reader.Name)) 
                {
                     BuyNowAGB agb = new BuyNowAGB();
                    agb.header = reader.ReadContentAsString();
                    agb.url = null;
                    this.agbs.Add(agb);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }


        /// <summary>
        /// Writes straight into the referenced fields: the headline from the attribute (null if
        /// absent) and the text as trimmed text content. The reader must be on a textblock start
        /// tag and ends past its end tag.
        /// </summary>
        private void ParseXmlTextBlock(XmlReader reader, ref string headline, ref string text)
        {
            headline = reader.GetAttribute("headline");
            reader.ReadStartElement("textblock");
            text = reader.ReadContentAsString().Trim();
            reader.ReadEndElement();
        }

        /// <summary>
        /// Parse custom element
        /// </summary>
        /// <param name="reader"></param>
        private void ParseXmlCustom(XmlReader reader)
        {
            reader.Read();

            this.webPageRedirectUri = new Uri(reader.GetAttribute("src"));

            // The size attribute is read as width x height: "800x600" gives Width 800 and Height
            // 600, and the x may be either case. A value without that pattern leaves both groups
            // empty, and ToInt32 on an empty string throws FormatException.
            Match m  = Regex.Match(reader.GetAttribute("size"), @"(?<width>\d+)x(?<height>\d+)", RegexOptions.IgnoreCase);
            webPageSize.Width = System.Convert.ToInt32(m.Groups["width"].Value);
            webPageSize.Height = System.Convert.ToInt32(m.Groups["height"].Value);
        }

        /// <summary>
        /// Parse dialog info element
        /// </summary>
        /// <param name="reader"></param>
        private void ParseXmlDialogInfo(XmlReader reader)
        {
            reader.Read();
            this.DialogId = reader.GetAttribute("dialogId");
        }

        /// <summary>
        /// Blanking both texts makes BuyNowDlg collapse the special offer border.
        /// </summary>
        internal void ClearSpecialOffer()
        {
            this.specialOfferCaption = null;
            this.specialOfferText = null;
        }

        /// <summary>
        /// Fills the reason text from feature resources only when a feature is given and no reason
        /// came from the xml, so ParseXML must run first for the xml text to take precedence. The
        /// derived text depends on the licence manager's best level for the feature and on the
        /// active view.
        /// </summary>
        internal void AdjustBuyNowReasonText(eTormeraFeatures feature, ManagedInterfaces.ILicenseManager licenseManager)
        {
            if (feature == eTormeraFeatures.undefined)
                return;
            if (this.BuyNowReasonText != null)
                return; //reason text is given in xml
            string buyNowViewString = BuyNowConvert.ToString(DialogAPIStatics.ActiveTormeraView);
            this.BuyNowReasonText = featureTexts.GetFeatureRestrictionText(feature, licenseManager.GetBestFeatureLevel((int)feature), buyNowViewString);
        }

        internal string GetBuyNowCloseButtonText(eTormeraFeatures feature)
        {
            return featureTexts.GetBuyNowCloseButtonText(feature);
        }
    }

}
