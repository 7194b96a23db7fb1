/*
 * Converts between the edition enums: ToString gives the display name for an eTormeraView, and
 * ToTormeraView maps a TormeraProductId to its eTormeraView, so chaining the two turns a product
 * id into a display name.
 */
#pragma warning disable 1591

namespace Dialog_API
{
    class BuyNowConvert
    {
        /// <summary>
        /// TormeraOne and TormeraStandard come back as their bare identifiers, while each other
        /// edition gets a "Tormera " prefix. Undefined and any unlisted value, including an integer
        /// cast into the enum, return "&lt;undefined&gt;" instead of throwing.
        /// </summary>
        static public string ToString(eTormeraView view)
        {
            switch (view)
            {
                case eTormeraView.TormeraOne:
                    return "TormeraOne";
                case eTormeraView.TormeraStandard:
                    return "TormeraStandard";
                case eTormeraView.Tunebite:
                    return "Tormera Tunebite";
                case eTormeraView.Radiotracker:
                    return "Tormera Radiotracker";
                case eTormeraView.Mediaraptor:
                    return "Tormera Mediaraptor";
                case eTormeraView.Light:
                    return "Tormera Light";
                case eTormeraView.Moviebox:
                    return "Tormera Moviebox";
                default:
                    return "<undefined>";
            }
        }

        /// <summary>
        /// Maps a product id to its edition. There is no TormeraStandard product id case, so no id
        /// maps to that edition; unlisted ids give Undefined.
        /// </summary>
        static public eTormeraView ToTormeraView(TormeraProductId product)
        {
            // Both enums use the same member names, but each case is listed explicitly, so a
            // product id added to TormeraProductId gives Undefined until a case is added here.
            switch (product)
            {
                case TormeraProductId.TormeraOne:
                    return eTormeraView.TormeraOne;
                case TormeraProductId.Tunebite:
                    return eTormeraView.Tunebite;
                case TormeraProductId.Radiotracker:
                    return eTormeraView.Radiotracker;
                case TormeraProductId.Mediaraptor:
                    return eTormeraView.Mediaraptor;
                case TormeraProductId.Light:
                    return eTormeraView.Light;
                case TormeraProductId.Moviebox:
                    return eTormeraView.Moviebox;
                default:
                    return eTormeraView.Undefined;
            }
        }
    }
}
