/*
 * Holds the data for a file-deletion confirmation dialog: a mode fixed at construction, text
 * properties, and observable lists of files with duplicates and of playlists. HasDuplicates is
 * computed from the mode and HasPlaylists from the playlist count.
 */
using System.Collections.ObjectModel;
using ManagedInterfaces;

namespace MOP
{
    public class MoAskDeleteFilesDialogViewModel : BindableObject
    {
        public enum EDialogMode { NoDialog, Delete, DeleteAlsoHiddenDuplicates, DeleteOnlyHiddenDuplicates };

        /// <summary>
        /// Readonly; the constructor's argument always replaces this default.
        /// </summary>
        public readonly EDialogMode dialogMode = EDialogMode.Delete;

        public MoAskDeleteFilesDialogViewModel(EDialogMode dialogMode)
        {
            this.dialogMode = dialogMode;
        }

        protected readonly ObservableCollection<string> filesWithDuplicates = new ObservableCollection<string>();

        public ObservableCollection<string> FilesWithDuplicates
        {
            get
            {
                return this.filesWithDuplicates;
            }
        }

        public bool HasDuplicates
        {
            get
            {
                // Only the two hidden-duplicate modes return true; NoDialog and Delete fall
                // through to false.
                switch ( dialogMode )
                {
                    case EDialogMode.DeleteAlsoHiddenDuplicates:
                    case EDialogMode.DeleteOnlyHiddenDuplicates:
                        return true;
                }

                return false;
            }
        }

        protected readonly ObservableCollection<string> playlists = new ObservableCollection<string>();

        public ObservableCollection<string> Playlists
        {
            get
            {
                return this.playlists;
            }
        }
        
        public bool HasPlaylists
        {
            get 
            { 
                return this.Playlists.Count > 0;
            }
        }

        /// <summary>
        /// HasPlaylists has no backing field, so it is re-notified after every property change that
        /// BindableObject reports, whatever the property name.
        /// </summary>
        protected override void AfterPropertyChanged( string propertyName )
        {
            this.Notify( "HasPlaylists" );
        }

        public string Title { get; set; }
        public string MainInstruction { get; set; }
        public string DeletedFilesInstruction { get; set; }
        public string BtnDeleteText { get; set; }

        public int filesCount = 0;
    }
}
