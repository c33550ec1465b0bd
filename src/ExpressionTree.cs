using System.Collections.Generic;

namespace TASysTest
{
    /// <summary>
    /// A node of the parse tree of one expression, built by the listener.
    /// </summary>
    public class ExpressionTree
    {
        public LinkedList<ExpressionTree> trees = new LinkedList<ExpressionTree>();
        public ExpressionType type;
        public string name;
        public string primitiveElement;
        public VariableType ValType;
        public bool visited;
    }

    /// <summary>
    /// A node of the tree of bodies, loops, conditions and statements, built by the listener.
    /// </summary>
    public class ObjectTree
    {
        public List<ObjectTree> next = new List<ObjectTree>();
        public ObjType type;
        public object obj;
        public bool visited;
    }
}
