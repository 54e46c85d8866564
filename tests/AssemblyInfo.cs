using Xunit;

// The engine stand-in keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
