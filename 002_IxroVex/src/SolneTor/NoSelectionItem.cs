namespace SolneTor
{
    // Display Data Item that is used in the display data model if there is no selected item to be displayed at the moment. 
    // This prevents NULL pointer exceptions when accessing the item.
    class NoSelectionItem : ItemDisplayData
    {
        public NoSelectionItem()
        {
            // Stands in for "no selection", so callers can use the current item without a null
            // check. isValidSelection is false, so consumers can still tell it apart.
            id4Logging = "NO SELECTION ITEM";
            isValidSelection = false;
            IsPlayable = false;
        }
    }
}
