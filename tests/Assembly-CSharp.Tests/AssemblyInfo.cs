// The tests share one global scene, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
