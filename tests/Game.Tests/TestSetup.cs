using Xunit;

// The engine stand-in is one process-wide world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
