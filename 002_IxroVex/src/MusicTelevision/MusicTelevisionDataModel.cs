/*
 * Holds the channel lists that views bind to. It has three ObservableCollections (all, favorite
 * and server channels), created in the constructor and exposed through getter-only properties, so
 * the instances never change and only their contents do. The favorites list holds
 * TelevisionGenericItem so that it can mix a header with channels. A static genre dictionary is
 * shared by all instances.
 */
namespace MusicTelevision
{
    using ManagedInterfaces;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Data Model
    /// </summary>
    public class MusicTelevisionDataModel : BindableObject
    {
        #region Fields

        #region Protected Fields
        protected ObservableCollection<TelevisionChannel> allChannels;

        /// <summary>
        /// Typed as TelevisionGenericItem rather than TelevisionChannel so it can hold both
        /// TelevisionHeader and TelevisionChannel entries.
        /// </summary>
        protected ObservableCollection<TelevisionGenericItem> favoriteChannels;

        protected ObservableCollection<TelevisionChannel> serverChannels;
        #endregion

        #endregion

        #region constructor
        public MusicTelevisionDataModel()
        {
            allChannels = new ObservableCollection<TelevisionChannel>();
            favoriteChannels = new ObservableCollection<TelevisionGenericItem>();
            // A new model's favorites list starts with a TelevisionHeader placeholder, so before
            // anything else is added its first item is the header and its count is 1.
            favoriteChannels.Add(new TelevisionHeader());
            serverChannels = new ObservableCollection<TelevisionChannel>();

        }
        #endregion

        #region properties

        public ObservableCollection<TelevisionChannel> AllChannels
        {
            get
            {
                return allChannels;
            }
        }

        public ObservableCollection<TelevisionGenericItem> FavoriteChannels
        {
            get
            {
                return favoriteChannels;
            }

        }

        public ObservableCollection<TelevisionChannel> ServerChannels
        {
            get
            {
                return serverChannels;
            }
        }

        #region Genres Dictionary
        /// <summary>
        /// Static and shared by every instance; it is null until some code assigns it.
        /// </summary>
        public static Dictionary<string, string> Genres_Dictionary { get; set; }
        #endregion
        #endregion


    }
}
