namespace jData.broadcast.radio
{
    /// <summary>
    /// A social radio entry.
    /// </summary>
    public class SocialRadioListItem : ListItem
    {
        public string socialRadioUID;
    }
}
