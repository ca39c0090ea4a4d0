using Xunit;

// The handlers' web requests run on Mono's thread pool, which grows slowly; tests that run side by
// side starve each other's requests into time-outs, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
