using Xunit;

// The screens under test are Windows Forms on one display and share the programs' statics and
// settings files beside the runner: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
