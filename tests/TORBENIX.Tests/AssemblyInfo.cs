using Xunit;

// The WinForms windows and the shared settings of the program are used from one thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
