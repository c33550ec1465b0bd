using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace TASysTest.Tests
{
    public class LanguageTests
    {
        private const string Model = @"<nta><declaration>const int N = 3;
chan go;
clock c;
int x = 2;
int y = 7;
bool b = true;
int[0,10] lim = 4;
int[0,5] free;
int a[3];
struct { int f; int g; } s;
typedef struct { int v; int w; } Pair;
typedef struct { int[0,5] lo; int hi; } Mixed;
Mixed q = { 1, 2 };
typedef struct { int d[2]; int e[2]; } Rows;
Rows r = { { 1, 2 }, { 3, 4 } };
Pair p = { 5, 6 };
int sum(int n) {
    int i;
    int t = 0;
    for (i = 0; i &lt; n; i++) { t = t + a[i]; }
    while (t &gt;= 5) { t = t - 5; }
    if (t == 4) { return 40; } else { return t; }
}
void add(int &amp;r, int v) { r = r + v; v = 0; }
int cubes(int n) {
    int k;
    int[0,9] m;
    int c[1];
    k = n; m = n; c[0] = n;
    if (n &gt; 0) { k = cubes(n - 1) + k * m * c[0]; }
    return k;
}</declaration>
<template><name>T</name><parameter>int &amp;n, int k</parameter><declaration>int loc = 1;</declaration>
<location id=""id0"" x=""0"" y=""0""/><location id=""id1"" x=""9"" y=""0""/><init ref=""id0""/>
<transition><source ref=""id0""/><target ref=""id1""/>
<label kind=""guard"">sum(N) == 40 &amp;&amp; n &gt; k &amp;&amp; b</label>
<label kind=""assignment"">a[0] = p.v + 9, s.f = a[0] * 2 + lim, n = n + k + free, add(y, sum(1))</label></transition>
<transition><source ref=""id1""/><target ref=""id0""/>
<label kind=""assignment"">Execute(/* Obj.m(1, interpret(x + loc)) */)</label></transition>
</template>
<system>P1 = T(x, 3);
system P1;</system></nta>";

        private static TARuntime Load(string model = Model)
        {
            var path = Path.Combine(Path.GetTempPath(), "LanguageTests.xml");
            File.WriteAllText(path, model);
            return new TARuntime(Program.Load(path));
        }

        private static int Eval(string text, Template template)
        {
            TASystem.CheckSyntax(text);
            Lists.declaration = template.declaration;
            return Lists.edgeOrNodeExpression.Evaluate();
        }

        private static int Global(string name) => Lists.globalDeclaration.variables[name].Value;

        [Fact]
        public void ALoadedModelsDeclarationsGuardsAndAssignmentsEvaluateAsUppaal()
        {
            var t = Load().TemplateInstances.Single();
            var g = Lists.globalDeclaration;
            Assert.Equal(new[] { 3, 2, 7, 1 }, new[] { "N", "x", "y", "b" }.Select(Global));
            Assert.Equal(VariableType.Channel, g.variables["go"].Type);
            Assert.Equal(VariableType.Clock, g.variables["c"].Type);
            Assert.Equal(new int?[] { 4, null }, g.boundedInteger.Select(i => i.value));
            Assert.Equal(10, g.boundedInteger.First().upperBound);
            Assert.Equal(3, ((Array)g.Find("a")).array.Length);
            Assert.Equal(new[] { "Pair", "Mixed", "Rows" }, g.types.Select(d => d.name));
            Assert.Equal(new[] { "s", "q", "r", "p" }, g.structures.Select(s => s.name));
            Assert.Equal(6, g.structures.Last().variables["w"].Value);
            Assert.Equal(new int?[] { 1 }, ((Structure)g.Find("q")).boundedInteger.Select(i => i.value));
            Assert.Equal(2, ((Structure)g.Find("q")).variables["hi"].Value); // a bounded field before a plain one
            Assert.Equal(new int?[] { 1, 2, 3, 4 }, ((Structure)g.Find("r")).arrays.SelectMany(a => a.array.Select(e => e.value)));
            Assert.Equal(new[] { 1 }, t.declaration.variables.Values.Select(v => v.Value));

            var edge = t.Edges[0];
            Lists.declaration = t.declaration;
            Assert.Equal(0, edge.guard.Evaluate()); // sum(N) is 0
            foreach (var assign in edge.assign)
                assign.Evaluate();
            Assert.Equal(14, ((Array)g.Find("a")).array[0].value);
            Assert.Equal(32, g.structures.First().variables["f"].Value);
            Assert.Equal(5, Global("x")); // n is x by reference, k is 3
            Assert.Equal(47, Global("y")); // add(y, sum(1)) stays one assignment: 7 + 40
            Assert.Equal(1, edge.guard.Evaluate()); // 14 loops down to 4, so 40

            // an initializer the interpreter cannot read stops the load instead of giving 0
            Assert.Throws<NotSupportedException>(() => Load(Model.Replace("int y = 7;", "int y = N + 1;")));
        }

        [Fact]
        public void OperatorsPrecedenceAndArgumentsFollowUppaal()
        {
            var t = Load().TemplateInstances.Single();
            int Ev(string text) => Eval(text, t);

            Assert.Equal(new[] { 14, 20, 3, 4, 1, 1, 1, 3 },
                new[] { "2 + 3 * 4", "(2 + 3) * 4", "10 - 4 - 3", "17 % 5 * 2", "0 && 1 || 1", "1 or 0 and 0", "1 + 1 == 2", "loc + x" }.Select(Ev));
            Assert.Equal(new[] { 1, 0, 1, 0, 0, 1, 0, 1 },
                new[] { "x <= 2", "x >= 3", "x == 2", "x != 2", "x < 2", "x > 1", "!b", "!(x > 5)" }.Select(Ev));
            Assert.Equal(new[] { 2, 3, 3, 2, 4 }, new[] { "x++", "x--", "++x", "--x", "y = x * 2" }.Select(Ev));
            Assert.All(new[] { "x++", "x--", "++x", "--x" }, e => { TASystem.CheckSyntax(e); Assert.IsType<MathExpr>(Lists.edgeOrNodeExpression); });
            Assert.Equal(new[] { 2, 4 }, new[] { "x", "y" }.Select(Global));

            Ev("a[1] = 3");
            Assert.Equal(3, Ev("sum(1) + sum(N)")); // two calls in one expression
            Ev("add(x, y)"); // r by reference, v by value
            Ev("add(x, sum(N))"); // a call as an argument
            Assert.Equal(36, Ev("cubes(3)")); // each call keeps its own locals: 1 + 8 + 27
            Assert.Equal(new[] { 9, 4 }, new[] { "x", "y" }.Select(Global));

            Assert.Throws<KeyNotFoundException>(() => Ev("nobody + 1"));
            Assert.Throws<NotImplementedException>(() => Ev("x > 1 ? 1 : 2"));
        }

        [Fact]
        public async Task ExecuteCallsTheAdaptorWithTheInterpretedArguments()
        {
            var runtime = Load();
            Assert.True(await runtime.StartAdaptor("localhost", false));
            var t = runtime.TemplateInstances.Single();
            Lists.currentRuntime = runtime;
            Lists.declaration = t.declaration;

            t.Edges[1].assign.Single().Evaluate();

            Assert.Contains("Call to adaptor: Obj.m(1,3)" + Environment.NewLine, runtime.Log);
            Assert.Same(t.declaration, Lists.declaration);
        }
    }
}
