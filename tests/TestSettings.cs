// The parts keep process-wide state (the session, the configuration that AppConfig.Change swaps,
// <MachineName>.config in the working folder), so test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
