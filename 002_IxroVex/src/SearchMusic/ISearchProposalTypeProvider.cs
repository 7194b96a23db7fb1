namespace SearchMusic
{
    /// <summary>
    /// Tells a proposal box which kinds of proposals to offer.
    /// </summary>
    public interface ISearchProposalTypeProvider
    {
        Proposals getRequiredSearchProposalsTypes();
    }
}
