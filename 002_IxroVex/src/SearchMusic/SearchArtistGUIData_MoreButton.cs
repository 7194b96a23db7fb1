/*
 * A "more" button in an artist list that carries its label and tab type. When clicked, it passes
 * itself to the callback given at construction, and does nothing if that callback is null.
 */
using System;

namespace SearchMusic
{
    public class SearchArtistGUIData_MoreButton : SearchArtistGUIData
    {
        public SearchArtistGUIData_MoreButton(string txt, SearchTabType typ, Action<SearchArtistGUIData_MoreButton> clickOnMore)
            : base()
        {
            Text_More = txt;
            TabType = typ;
            actionClickOnMore = clickOnMore;
        }

        private Action<SearchArtistGUIData_MoreButton> actionClickOnMore = null;

        public string Text_More { get; set; }
        public SearchTabType TabType { get; set; }

        public void OnClick()
        {
            if (this.actionClickOnMore != null)
            {
                actionClickOnMore(this);
            }
        }
    }
}
