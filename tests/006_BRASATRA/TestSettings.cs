// WinForms under Mono deadlocks now and then when several test classes make forms on their own
// threads at once, so the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
