/*
 * Turns one server list entry (a channel, date or genre) into a row of the left filter list:
 * display text with an optional count, an optional logo with its size, and the entry's id as the
 * value sent back to the server. The type checks decide which fields are filled.
 */
using IxroVex.Utils;
using ManagedInterfaces;
using System;

using ListItem = jData.ListItem;

namespace TVPrograms
{
    //-----------------------------------------------------------------------------------------------
    public class TVProgramsLeftViewItem : BindableObject
    {
        //-----------------------------------------------------------------------------------------------
        public TVProgramsLeftViewItem(ListItem item, bool isSelected)
        {
            // These defaults remain for list entries of other types, which keep empty text and no
            // logo.
            Logo = null;
            LogoHeight = 0;
            LogoWidth = 0;
            DisplayText = string.Empty;

            // item must be non-null; the string form of its itemID identifies the entry.
            ValueForServer = item.itemID.ToString();
            IsSelected = isSelected;

            if (item is jData.broadcast.tv.Channel)
            {
                jData.broadcast.tv.Channel itm = item as jData.broadcast.tv.Channel;
                DisplayText = formatTextWithCount(itm.text, itm.count);
                Logo = new CachedServerImage(itm.logo);
                // Negative sizes from the server are clamped to 0, e.g. h = -1 gives LogoHeight 0.
                LogoHeight = (itm.h >= 0 ? itm.h : 0);
                LogoWidth = (itm.w >= 0 ? itm.w : 0);
            }
            else if (item is jData.broadcast.tv.Date)
            {
                // Dates get text only; Logo stays null and both sizes stay 0.
                DisplayText = formatTextWithCount((item as jData.broadcast.tv.Date).text,
                                                 (item as jData.broadcast.tv.Date).count);
            }
            else if (item is jData.broadcast.tv.Genre)
            {
                jData.broadcast.tv.Genre itm = item as jData.broadcast.tv.Genre;
                DisplayText = formatTextWithCount(itm.text, itm.count);
                Logo = new CachedServerImage(itm.logo);
                LogoHeight = (itm.h >= 0 ? itm.h : 0);
                LogoWidth = (itm.w >= 0 ? itm.w : 0);
            }
        }

        //-----------------------------------------------------------------------------------------------
        public String DisplayText
        {
            get;
            private set;
        }

        //-----------------------------------------------------------------------------------------------
        public SolneTor.CachedImageBase Logo
        {
            get;
            private set;
        }

        //-----------------------------------------------------------------------------------------------
        public double LogoHeight
        {
            get;
            private set;
        }

        //-----------------------------------------------------------------------------------------------
        public double LogoWidth
        {
            get;
            private set;
        }

        //-----------------------------------------------------------------------------------------------
        public string ValueForServer
        {
            get;
            private set;
        }

        //-----------------------------------------------------------------------------------------------
        public bool IsSelected
        {
            get; set;
        }

        //-----------------------------------------------------------------------------------------------
        private String formatTextWithCount(String text, int count)
        {
            // A count of 0 or below shows the bare text; otherwise the count is appended, e.g.
            // "News" with 12 gives "News (12)".
            if (count <= 0)
            {
                return text;
            }
            return String.Format("{0} ({1})", text, count);
        }
    }
}
