/*
 * Static fields keep their values for the whole process, so anything one run sets stays visible to
 * the next until overwritten; the two helpers classify an operator token by a whole,
 * case-sensitive match.
 */
using System.Linq;

namespace TASysTest
{
    /// <summary>
    /// State shared by the parser, the interpreter and the runtime.
    /// </summary>
    public static class Lists
    {
        public static Declaration globalDeclaration = new Declaration();
        public static Declaration declaration;
        public static TARuntime currentRuntime;
        public static string currentInvariantInString = "";
        public static Expression edgeOrNodeExpression;
        public static bool deadlock;

        private static readonly string[] boolSymbols = { "<", "<=", ">", ">=", "==", "!=", "&&", "||", "and", "or", "!" };
        private static readonly string[] mathSymbols = { "+", "-", "*", "/", "%", "<<", ">>", "&", "^", "|", "++", "--" };

        /// <summary>
        /// So "and" counts as boolean, "AND" matches nothing, and "=" is in neither list.
        /// </summary>
        public static bool IsInBoolSymbols(string symbol) => boolSymbols.Contains(symbol);

        public static bool IsInMathSymbols(string symbol) => mathSymbols.Contains(symbol);
    }
}
