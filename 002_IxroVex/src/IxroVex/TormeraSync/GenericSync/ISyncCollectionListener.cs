/*
 * Callback that receives the sync collection whose item list was modified.
 */
namespace IxroVex.TormeraSync.GenericSync
{
    public interface ISyncCollectionListener
    {
        void ItemListModified(ISyncCollection modifiedSyncCollection);
    }
}
