using Xunit;

// The stand-in's pseudo-terminals are opened and closed one test at a time, so that no port's
// reader can meet a handle number that another test has just reused.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
