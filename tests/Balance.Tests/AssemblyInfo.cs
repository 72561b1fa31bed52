using Xunit;

// The stand-in's pseudo-terminals are opened and closed one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
