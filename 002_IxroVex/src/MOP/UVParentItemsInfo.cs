/*
 * Bundles pairs of "all" and "selected" item-list view models for the parent levels of a
 * hierarchy: genres, artists and albums; categories; or root and sub directories. Each static
 * factory fills one family and leaves every other field null. The shorter genre and directory
 * factories delegate to the longer ones, passing null for the deeper levels.
 */
namespace MOP
{
    public class UVParentItemsInfo
    {
        /// <summary>
        /// Public fields, not properties: the factories set them through object initializers, and
        /// any caller can overwrite them.
        /// </summary>
        public UVItemListViewModel allGenresVM;
        public UVItemListViewModel selGenresVM;
        public UVItemListViewModel allArtistsVM;
        public UVItemListViewModel selArtistsVM;

        public UVItemListViewModel allAlbumsVM;
        public UVItemListViewModel selAlbumsVM;

        public UVItemListViewModel allMaeCategoriesVM;
        public UVItemListViewModel selMaeCategoriesVM;

        public UVItemListViewModel allRootDirsVM;
        public UVItemListViewModel selRootDirsVM;

        public UVItemListViewModel allSubDirsVM;
        public UVItemListViewModel selSubDirsVM;

        /// <summary>
        /// Chains through createWithGenresArtists to createWithGenresArtistsAlbums, so the artist
        /// and album fields come out null.
        /// </summary>
        public static UVParentItemsInfo createWithGenres(UVItemListViewModel allGenresVM, UVItemListViewModel selGenresVM)
        {
            return createWithGenresArtists(allGenresVM, selGenresVM, null, null);
        }

        public static UVParentItemsInfo createWithGenresArtists(UVItemListViewModel allGenresVM, UVItemListViewModel selGenresVM, UVItemListViewModel allArtistsVM, UVItemListViewModel selArtistsVM)
        {
            return createWithGenresArtistsAlbums(allGenresVM, selGenresVM, allArtistsVM, selArtistsVM, null, null);
        }

        /// <summary>
        /// Both shorter genre factories end here, so this is the only place the genre family is
        /// built.
        /// </summary>
        public static UVParentItemsInfo createWithGenresArtistsAlbums(UVItemListViewModel allGenresVM, UVItemListViewModel selGenresVM, UVItemListViewModel allArtistsVM, UVItemListViewModel selArtistsVM, UVItemListViewModel allAlbumsVM, UVItemListViewModel selAlbumsVM)
        {
            return new UVParentItemsInfo
            {
                allGenresVM = allGenresVM,
                selGenresVM = selGenresVM,

                allArtistsVM = allArtistsVM,
                selArtistsVM = selArtistsVM,

                allAlbumsVM = allAlbumsVM,
                selAlbumsVM = selAlbumsVM
            };
        }

        /// <summary>
        /// Sets only the category pair; the genre, artist, album and directory fields all stay
        /// null.
        /// </summary>
        public static UVParentItemsInfo createWithMaeCategories(UVItemListViewModel allMaeCategoriesVM, UVItemListViewModel selMaeCategoriesVM)
        {
            return new UVParentItemsInfo
            {
                allMaeCategoriesVM = allMaeCategoriesVM,
                selMaeCategoriesVM = selMaeCategoriesVM
            };
        }

        /// <summary>
        /// Delegates to createWithSubDirs with null sub-directory lists, so only the root pair is
        /// set.
        /// </summary>
        public static UVParentItemsInfo createWithRootDirs(UVItemListViewModel allRootDirsVM, UVItemListViewModel selRootDirsVM)
        {
            return createWithSubDirs(allRootDirsVM, selRootDirsVM, null, null);
        }

        public static UVParentItemsInfo createWithSubDirs(UVItemListViewModel allRootDirsVM, UVItemListViewModel selRootDirsVM, UVItemListViewModel allSubDirsVM, UVItemListViewModel selSubDirsVM)
        {
            return new UVParentItemsInfo
            {
                allRootDirsVM = allRootDirsVM, 
                selRootDirsVM = selRootDirsVM, 

                allSubDirsVM = allSubDirsVM,
                selSubDirsVM = selSubDirsVM
            };
        }
    }
}
