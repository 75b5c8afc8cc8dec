using System;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// The screens under test are Windows Forms on one display and share the programs' statics and
// settings files beside the runner: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestFramework("OrderCenter.Tests.TestRun", "OrderCenter.Tests")]

namespace OrderCenter.Tests
{
    /// <summary>
    /// The test run as the portal runs after its login (Program.Main): an exception in a screen's
    /// callback on the UI thread is reported, not handled by Mono's default, which without a
    /// ThreadException handler ends the application and so closes the forms of whichever test runs.
    /// </summary>
    public class TestRun : XunitTestFramework
    {
        public TestRun(IMessageSink sink) : base(sink)
        {
            Application.ThreadException += (s, e) => Console.WriteLine(e.Exception);
        }
    }
}
