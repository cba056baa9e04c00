using Xunit;

// The program keeps its language, time zone, bus and database in static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
