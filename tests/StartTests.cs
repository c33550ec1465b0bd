/*
 * Loads the sender-receiver example into a runtime and checks the parsed instances, variables,
 * clock type and the first instance's edges.
 */
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TASysTest.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingTheExampleGivesItsInstancesAndVariables()
        {
            var runtime = new TARuntime(Program.Load("SenderReceiver.xml"));

            Assert.Equal(new[] { "P1", "P2" }, runtime.TemplateInstances.Select(t => t.nameOfInstance));
            // Assert.Equal compares sequences element by element, so the variables must come out
            // in exactly this key order.
            Assert.Equal(new[] { "id2received", "go", "x", "c" }, runtime.allVariables.Keys);
            Assert.Equal(VariableType.Clock, runtime.allVariables["c"].Type);
            Assert.Equal(2, runtime.TemplateInstances[0].Edges.Count);
            // Compares the guard as exact text.
            Assert.Equal("c >= 2", runtime.TemplateInstances[0].Edges[0].Guard);
        }
    }
}
