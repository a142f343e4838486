// The game keeps its state in static classes, as the engine's scripts do: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
