// The engine stand-in, the controllers and the adapters are process-wide singletons: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
