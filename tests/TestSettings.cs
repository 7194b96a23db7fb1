using Xunit;

// Several test classes share the one settings store (Config.Instance) and the server stand-in, so they
// run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
