/*
 * Walks an ANTLR parse tree of a C-like declaration language and builds a Declaration model from
 * it: global variables, bounded integers, arrays, struct types and instances, and functions with
 * parsed bodies. Expressions are built in two passes: EnterExpression grows an ExpressionTree of
 * placeholder nodes, ExitExpression labels each node from the shape of its parse context, and when
 * the root closes BuildExpressionFromTree turns the whole tree into Expression objects. Statements
 * go into a parallel ObjectTree of bodies, loops, ifs, returns and prints. In both trees the
 * "current" node is found by walking down to the first child not yet marked visited, so every Exit
 * handler must mark its own node visited. Struct initializer lists are gathered into two
 * expression lists and assigned to the struct's fields when each brace list closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

namespace TASysTest
{
    /// <summary>
    /// An instance feeds a single Declaration for its whole lifetime, and the constructor also
    /// publishes that Declaration through Lists.declaration. Scope is decided by state, not by the
    /// parse context: objTree null means global scope, and a non-null currentStructure means
    /// declarations and finished expressions belong to a struct.
    /// </summary>
    class Uppaal_CListener : Iuppaal_CListener
    {
        /// <summary>
        /// Every handler writes its results into this model; expressions also get a reference to
        /// it.
        /// </summary>
        Declaration declaration;

        LinkedList<object> list;

        /// <summary>
        /// Root of the expression being parsed. It is null between top-level expressions:
        /// EnterExpression creates it when null, and ExitExpression builds it and resets it once
        /// the root itself closes.
        /// </summary>
        public ExpressionTree tree = null;

        /// <summary>
        /// Root of the statement tree of the function body being parsed. The first EnterBlock
        /// creates it and the outermost ExitBlock sets it back to null; declarators and field
        /// declarations use null here to mean global scope.
        /// </summary>
        public ObjectTree objTree;

        /// <summary>
        /// Name-to-type map of the most recently parsed parameter list, which
        /// ExitFunctionDefinition attaches to the function.
        /// </summary>
        Dictionary<string, VariableType> functionArgsDeclaration;

        /// <summary>
        /// Recreated by every EnterArguments and never reset to null afterwards, so once any call
        /// with an argument list has been seen, BuildExpressionFromTree builds arguments for later
        /// calls as well.
        /// </summary>
        LinkedList<Expression> functionCallArgs;

        /// <summary>
        /// Non-null only from EnterParameters until the end of ExitParameters, so EnterArrayDecl
        /// records sizes only inside a parameter list.
        /// </summary>
        List<int> arrayDecl;

        /// <summary>
        /// Struct being declared or instantiated. While it is set, plain, bounded and array
        /// declarations become its fields, and closed expressions go into the initializer lists
        /// instead of the statement tree.
        /// </summary>
        private Structure currentStructure;

        /// <summary>
        /// Expressions of the outer brace list of a struct initializer.
        /// </summary>
        private LinkedList<Expression> initializer = null;
        /// <summary>
        /// Expressions of a nested brace list, which fills one array field of the struct.
        /// </summary>
        private LinkedList<Expression> initializer2 = null;

        /// <summary>
        /// Newly entered expression nodes are pushed here, and ReturnRelevantNonVisitedNode pops
        /// one on every call. Enter handlers pop as well as Exit handlers, but when the stack is
        /// empty the walk down from the root reaches the open node instead.
        /// </summary>
        private Stack<ExpressionTree> stack = new Stack<ExpressionTree>();
        private Stack<ObjectTree> oStack = new Stack<ObjectTree>();

        /// <summary>
        /// ExitParameters treats a parameter type outside this list as a struct type name.
        /// </summary>
        private string[] supportedTypes = new string[] { "bool", "chan", "int", "clock" };

        public Uppaal_CListener()
        {
            declaration = new Declaration();
            Lists.declaration = declaration;
            list = new LinkedList<object>();
        }


        /// <summary>
        /// Finds the expression node the current handler works on. A null tree is returned as is. A
        /// pending pushed node is taken first. A visited root yields null. Otherwise the method
        /// recurses into the first unvisited child and returns the first node whose children are
        /// all visited (or which has none). For "a + b" at the root's exit, both operand nodes are
        /// visited and the stack is empty, so the root itself is returned.
        /// </summary>
        public ExpressionTree ReturnRelevantNonVisitedNode(ExpressionTree tree)
        {
            if (tree == null) return tree;
            else if (stack.Count > 0)
            {
                // Expressions close in reverse order of opening, so the most recently pushed node
                // is the innermost one still open.
                return stack.Pop();
            }
            else if (tree.visited) return null;
            else
            {
                foreach (var s in tree.trees)
                {
                    // Earlier siblings are always marked visited before a later sibling opens, so
                    // the first unvisited child lies on the path to the innermost open expression.
                    if (s.visited == false) return ReturnRelevantNonVisitedNode(s);
                }
            }
            return tree;
        }



        /// <summary>
        /// Returns the innermost open statement by following the first unvisited child until there
        /// is none. Expression leaves are created already visited and are skipped. objTree must be
        /// non-null: iterating next on null throws.
        /// </summary>
        public ObjectTree ReturnRelevantNonVisitedObjNode(ObjectTree objTree)
        {
            foreach (var f in objTree.next)
            {
                if (f.visited == false)
                {
                    return ReturnRelevantNonVisitedObjNode(f);
                }
            }
            return objTree;
        }



        /// <summary>
        /// Attaches a finished top-level expression to the innermost open statement, so the
        /// statement kind decides its role: in a body it becomes another statement, and for other
        /// kinds it fills a slot of that statement.
        /// </summary>
        public void AddExpressionToObject(Expression expr)
        {
            expr.Declaration = declaration;
            var relevantObjectTreeNode = ReturnRelevantNonVisitedObjNode(objTree);
            switch (relevantObjectTreeNode.type)
            {
                case ObjType.Body:
                    // Created visited so the object-tree walk never descends into it; ExitBlock
                    // later copies its obj into the body's expression list.
                    var expressionTree = new ObjectTree() { visited = true, type = ObjType.Expression, obj = expr };
                    relevantObjectTreeNode.next.Add(expressionTree);
                    break;
                case ObjType.ForLoop:
                    var forLoop = (ForLoop)relevantObjectTreeNode.obj;
                    // The three clauses of a for header arrive in order. For "for (i = 0; i < 3;
                    // i++)" the assignment fills Left, the comparison Middle and the increment
                    // Right. A further expression before the body block opens would overwrite
                    // Right.
                    if (forLoop.Left == null)
                        forLoop.Left = expr;
                    else if (forLoop.Middle == null)
                        forLoop.Middle = expr;
                    else forLoop.Right = expr;
                    break;
                case ObjType.IfCondition:
                    var ifCondition = (IfCondition)relevantObjectTreeNode.obj;
                    // The condition closes before the if's body block opens, so the IfCondition is
                    // still the innermost node when it arrives; the same holds for while loops,
                    // returns and assignments.
                    ifCondition.Condition = expr;
                    break;
                case ObjType.WhileLoop:
                    var whileLoop = (WhileLoop)relevantObjectTreeNode.obj;
                    whileLoop.Expr = expr;
                    break;
                case ObjType.Return:
                    var returnStatement = (Ret)relevantObjectTreeNode.obj;
                    returnStatement.Expr = expr;
                    break;
                case ObjType.Assign:
                    var assignment = (Assign)relevantObjectTreeNode.obj;
                    assignment.Expr = expr;
                    break;
                case ObjType.Expression:
                    relevantObjectTreeNode.obj = expr;
                    break;
            }
        }



        /// <summary>
        /// Converts an ExpressionTree into Expression objects by recursing on node type. For binary
        /// nodes the children are [left, right, operator], because the operator node is appended by
        /// ExitExpression after both operand subtrees were added during their Enter calls. Unary
        /// nodes have [operand, operator]. For example "a &lt; b" becomes BoolExpr(Name a, Name b,
        /// "&lt;").
        /// </summary>
        public Expression BuildExpressionFromTree(ExpressionTree tree)
        {
            if (tree.type == ExpressionType.Assign)
            {
                // The left side is a struct field such as "s.f": the struct and field names are
                // taken from that node, and the value from the second child.
                if (tree.trees.Count > 0 && tree.trees.ElementAt(0).type == ExpressionType.StructVal)
                {
                    StructAssign structAssign = new StructAssign()
                    {
                        nameOfStruct = tree.trees.ElementAt(0).name,
                        nameOfVar = tree.trees.ElementAt(0).primitiveElement,
                    };
                    structAssign.Type = ExpressionType.StructAssign;
                    structAssign.Expr = BuildExpressionFromTree(tree.trees.ElementAt(1));
                    return structAssign;
                }
                else if (tree.trees.Count > 0 && tree.trees.First().trees.Count > 0 && tree.trees.First().trees.Last().type == ExpressionType.StructArrayVal)
                {
                    var structName = tree.trees.First().trees.Last().name;
                    var varName = tree.trees.First().trees.Last().primitiveElement;
                    return new StructArrayAssign()
                    {
                        nameOfArray = varName,
                        nameOfStruct = structName,
                        index = BuildExpressionFromTree(tree.trees.First().trees.ElementAt(1)),
                        Expr = BuildExpressionFromTree(tree.trees.ElementAt(1)),
                        Type = ExpressionType.StructArrayAssign

                    };
                }
                else if (tree.trees.Count > 0 && tree.trees.First().trees.Count > 0 && tree.trees.First().trees.ElementAt(2).type == ExpressionType.ArrayVal)
                {
                    var varName = tree.trees.First().trees.First().primitiveElement;
                    return new ArrayAssign(varName, BuildExpressionFromTree(tree.trees.First().trees.ElementAt(1)), BuildExpressionFromTree(tree.trees.ElementAt(1)))
                    {
                        Type = ExpressionType.ArrayAssign
                    };
                }
                else if (tree.primitiveElement == null)
                {
                    var varName = tree.trees.First().primitiveElement;
                    return new Assign(varName, BuildExpressionFromTree(tree.trees.ElementAt(1))) { Type = ExpressionType.Assign };
                }
                else
                {
                    var varName = tree.primitiveElement;
                    return new Val(variable: false, name: varName) { Type = ExpressionType.Name, Declaration = declaration };
                }
            }
            else if (tree.type == ExpressionType.ArrayVal)
            {
                var varName = tree.trees.First().primitiveElement;
                return new ArrayVal(varName, BuildExpressionFromTree(tree.trees.ElementAt(1)))
                {
                    Type = ExpressionType.ArrayVal,
                    Declaration = declaration
                };
            }
            else if (tree.type == ExpressionType.BoolVal)
            {
                // bool.Parse then Convert.ToInt32 turns "true" into 1 and "false" into 0, so
                // booleans are stored as integer constants.
                return new Val(variable: true, value: Convert.ToInt32(bool.Parse(tree.primitiveElement))) { Type = ExpressionType.Val, Declaration = declaration };
            }
            else if (tree.type == ExpressionType.BoolExpr)
            {
                // A bool node carrying text is a bare name, a node with two children is a unary
                // operator such as "!", and otherwise it is a binary operator taken from the third
                // child.
                if (tree.primitiveElement != null)
                {
                    return new Val(variable: false, name: tree.primitiveElement) { Type = ExpressionType.Name, Declaration = declaration };
                }
                else if (tree.trees.Count == 2)
                {
                    return new BoolExpr(BuildExpressionFromTree(tree.trees.First()), null, tree.trees.ElementAt(1).primitiveElement) { Type = ExpressionType.BoolExpr };
                }
                else
                {
                    return new BoolExpr(BuildExpressionFromTree(tree.trees.First()), BuildExpressionFromTree(tree.trees.ElementAt(1)), tree.trees.ElementAt(2).primitiveElement) { Type = ExpressionType.BoolExpr };
                }
            }
            else if (tree.type == ExpressionType.Val) //Constant like "5"
            {
                return new Val(variable: true, value: int.Parse(tree.primitiveElement)) { Type = ExpressionType.Val, Declaration = declaration };
            }
            else if (tree.type == ExpressionType.Name)
            {
                return new Val(variable: false, name: tree.primitiveElement) { Type = ExpressionType.Name, Declaration = declaration };
            }
            else if (tree.type == ExpressionType.MathExpr)
            {
                if (tree.primitiveElement != null)
                {
                    return new Val(variable: false, name: tree.primitiveElement) { Type = ExpressionType.Name, Declaration = declaration };
                }
                else if (tree.trees.Count == 2)
                {
                    // Two children means a postfix or prefix step: the operator text is "++",
                    // "pre++", "--" or "pre--", as set by ExitExpression.
                    return new MathExpr(BuildExpressionFromTree(tree.trees.First()), null, tree.trees.ElementAt(1).primitiveElement) { Type = ExpressionType.MathExpr };
                }
                else
                {
                    var x = new MathExpr(BuildExpressionFromTree(tree.trees.First()), BuildExpressionFromTree(tree.trees.ElementAt(1)), tree.trees.ElementAt(2).primitiveElement);
                    x.Type = ExpressionType.MathExpr;
                    return x;
                }
            }
            else if (tree.type == ExpressionType.FunctionCall)
            {
                // The first child is the callee name and every remaining child is an argument
                // subtree. For "f(a, b)" this gives f with two built arguments.
                Expression functionCall;
                if (functionCallArgs != null)
                    functionCall = new FunctionCall(tree.trees.First().primitiveElement, tree.trees.Skip(1).Select(BuildExpressionFromTree).ToArray());
                else functionCall = new FunctionCall(tree.trees.First().primitiveElement, null);
                functionCall.Type = ExpressionType.FunctionCall;
                return functionCall;
            }
            else if (tree.type == ExpressionType.StructVal)
            {
                return new StructVal()
                {
                    nameOfStruct = tree.name,
                    nameOfVar = tree.primitiveElement,
                    Type = ExpressionType.StructVal
                };
            }
            else if (tree.type == ExpressionType.Ternary)
            {
                throw new NotImplementedException("the interpreter doesn'n support ternar operator yet");
            }
            else if (tree.type == ExpressionType.Null)
            {
                // Null marks a node that ExitExpression did not classify. With no text and no
                // children there is nothing to build. With children only, it is a wrapper such as
                // "(a + b)" and unwraps to its first child. With text, it is an identifier such as
                // "x", which is relabelled Assign and rebuilt into a Name value.
                if (tree.primitiveElement == null && tree.trees.Count == 0)
                {
                    return null;
                }
                if (tree.primitiveElement == null)
                {
                    return BuildExpressionFromTree(tree.trees.First());
                }
                else
                {
                    tree.type = ExpressionType.Assign;
                    return BuildExpressionFromTree(tree);
                }
            }
            return null;
        }


        /// <summary>
        /// A fresh list for each call's arguments, so arguments of one call do not carry into
        /// another.
        /// </summary>
        public void EnterArguments([NotNull] uppaal_CParser.ArgumentsContext context)
        {
            functionCallArgs = new LinkedList<Expression>();
        }
        /// <summary>
        /// Outside a parameter list arrayDecl is null and nothing is recorded; inside one, the
        /// second child holds the size text, e.g. 5 for "[5]".
        /// </summary>
        public void EnterArrayDecl([NotNull] uppaal_CParser.ArrayDeclContext context)
        {
            if (arrayDecl == null)
                return;
            arrayDecl.Add(Convert.ToInt32(context.children[1].GetText()));
        }
        /// <summary>
        /// The first block of a function creates the root Body. Each nested block is pushed as a
        /// new Body under the innermost open statement, so a loop's or if's body becomes that
        /// statement's next[0], and an else body becomes next[1].
        /// </summary>
        public void EnterBlock([NotNull] uppaal_CParser.BlockContext context)
        {
            if (objTree == null)
            {
                Body body = new Body() { Declaration = declaration };
                objTree = new ObjectTree() { obj = body, type = ObjType.Body };
            }
            else
            {
                Body body = new Body() { Declaration = declaration };
                var bodyTree = new ObjectTree() { obj = body, type = ObjType.Body };
                oStack.Push(bodyTree);
                ReturnRelevantNonVisitedObjNode(objTree).next.Add(bodyTree);
            }
        }
        public void EnterCompilationUnit([NotNull] uppaal_CParser.CompilationUnitContext context)
        {

        }
        public void EnterDeclarationSpecifier([NotNull] uppaal_CParser.DeclarationSpecifierContext context)
        {

        }
        /// <summary>
        /// Chooses the kind of declaration from the layout of the declarator's children: struct
        /// definition, typedef, typedef instance with or without a brace initializer, bounded
        /// integer, or plain typed variable. Struct fields also record a kind code in
        /// currentStructure.types (0 plain, 1 bounded, 2 array), which ExitInitializer uses to
        /// match initializer values to fields in declaration order.
        /// </summary>
        public void EnterDeclarator([NotNull] uppaal_CParser.DeclaratorContext context)
        {
            if (context.children.Count < 2)
                return;
            if (context.children[0].GetText().Equals("struct"))
            {
                currentStructure = new Structure();
                currentStructure.name = context.children[4].GetText();
            }
            else if (context.children[0].GetText().Equals("typedef"))
            {
                currentStructure = new Structure();
                currentStructure.typeName = context.children[5].GetText();
            }
            else
            {
                // "T s = { ... }" with a known typedef name: the instance becomes currentStructure
                // so the brace list's expressions are collected for it, and ExitDeclarator adds it
                // to declaration.structures.
                if (context.children.Count == 5 && context.children[3].ChildCount != 0 && context.children[3].GetChild(0).GetText().Equals("{"))
                {
                    var typeName = context.children[0].GetText();
                    foreach (TypeDef typeDef in declaration.types)
                    {
                        if (typeDef.name.Equals(typeName))
                        {
                            currentStructure = typeDef.Instantiate(context.children[1].GetText());
                            return;
                        }
                    }
                }
                var type = context.Start.Text;
                var name = context.children[1].GetText();
                var initValue = 0;

                VariableType? vType = null;
                switch (type)
                {
                    case "int":
                        vType = VariableType.Integer;
                        break;
                    case "bool":
                        vType = VariableType.Boolean;
                        break;
                    case "chan":
                        vType = VariableType.Channel;
                        break;
                    case "clock":
                        vType = VariableType.Clock;
                        break;
                }
                // "T s;" with an unrecognised type has exactly three children; it must name a
                // declared typedef, and the instance is stored at once because there is no
                // initializer to wait for.
                if (context.children.Count == 3 && !vType.HasValue)
                {
                    var typeName = context.children[0].GetText();
                    foreach (TypeDef typeDef in declaration.types)
                    {
                        if (typeDef.name.Equals(typeName))
                        {
                            currentStructure = typeDef.Instantiate(context.children[1].GetText());
                            declaration.structures.AddLast(currentStructure);
                            currentStructure = null;
                            return;
                        }
                    }
                    throw new Exception("invalid declarator");
                }
                // For any unrecognised type not caught by the three-child case, vType has no value
                // and reading Value throws InvalidOperationException.
                var newVar = new Variable(vType.Value);
                // Eight children is an uninitialised bounded integer: lower bound at index 2,
                // upper at 4, name at 6. For "int[0,10] x;" this gives bounds 0 and 10 and a null
                // value.
                if (context.children.Count == 8 && objTree == null && !context.children[0].GetText().Equals("struct"))
                {
                    BoundedInteger b = new BoundedInteger();
                    b.lowerBound = Convert.ToInt32(context.children[2].GetText());
                    b.upperBound = Convert.ToInt32(context.children[4].GetText());
                    b.value = null;
                    b.name = context.children[6].GetText();
                    if (currentStructure == null)
                        declaration.boundedInteger.AddLast(b);
                    else
                    {
                        currentStructure.boundedInteger.AddLast(b);
                        currentStructure.types.Add(1);
                    }

                }
                else if (context.children.Count == 8 && objTree != null && !context.children[0].GetText().Equals("struct"))
                {
                    BoundedInteger b = new BoundedInteger();
                    b.lowerBound = Convert.ToInt32(context.children[2].GetText());
                    b.upperBound = Convert.ToInt32(context.children[4].GetText());
                    b.value = null;
                    b.name = context.children[6].GetText();
                    Body bd = (Body)ReturnRelevantNonVisitedObjNode(objTree).obj;
                    bd.boundedInteger.AddLast(b);
                }
                else if (context.children.Count > 8 && objTree == null && !context.children[0].GetText().Equals("struct"))
                {
                    BoundedInteger b = new BoundedInteger();
                    b.lowerBound = Convert.ToInt32(context.children[2].GetText());
                    b.upperBound = Convert.ToInt32(context.children[4].GetText());
                    b.value = Convert.ToInt32(context.children[8].GetText());
                    b.name = context.children[6].GetText();
                    declaration.boundedInteger.AddLast(b);
                }
                else if (context.children.Count > 8 && objTree != null && !context.children[0].GetText().Equals("struct"))
                {
                    BoundedInteger b = new BoundedInteger();
                    b.lowerBound = Convert.ToInt32(context.children[2].GetText());
                    b.upperBound = Convert.ToInt32(context.children[4].GetText());
                    b.value = Convert.ToInt32(context.children[8].GetText());
                    b.name = context.children[6].GetText();
                    Body bd = (Body)ReturnRelevantNonVisitedObjNode(objTree).obj;
                    bd.boundedInteger.AddLast(b);
                }
                else
                {
                    // Only literal initializers are accepted. A bool takes either a number or
                    // true/false ("bool b = true" gives 1); anything else fails to parse and is
                    // rethrown as NotSupportedException naming the variable.
                    if (context.children[2].GetText().Equals("="))
                    {
                        try
                        {
                            if (!type.Equals("bool"))
                                initValue = int.Parse(context.children[3].GetText());
                            else
                            {
                                if (Int32.TryParse(context.children[3].GetText(), out int _)) initValue = int.Parse(context.children[3].GetText());
                                else initValue = Convert.ToInt32(bool.Parse(context.children[3].GetText()));
                            }

                            newVar.Value = initValue;
                            newVar.InitValue = initValue;
                        }
                        catch (Exception e)
                        {
                            throw new NotSupportedException("the initializer of " + name + " is not supported; only literals are", e);
                        }
                    }
                    if (objTree == null)
                    {
                        // Redeclaring a global replaces the variable, but initialValues keeps the
                        // entry from the first declaration, since it is only added on the first
                        // one.
                        if (declaration.variables.ContainsKey(name) && currentStructure == null)
                        {
                            declaration.variables[name] = newVar;
                        }
                        else
                        {
                            if (currentStructure == null)
                            {
                                declaration.variables.Add(name, newVar);
                                declaration.initialValues.Add(name, initValue);
                            }
                            else
                            {
                                currentStructure.variables.Add(name, newVar);
                                currentStructure.types.Add(0);
                            }
                        }
                    }
                    else
                    {
                        // Inside a function body the variable goes to the innermost open Body, and
                        // a second declaration of the same name in that body throws.
                        Body bd = (Body)ReturnRelevantNonVisitedObjNode(objTree).obj;
                        if (bd.BodyVars.ContainsKey(name))
                            throw new Exception("multiple declaration of the same variable");
                        bd.BodyVars.Add(name, newVar);
                    }
                }
            }
        }
        public void EnterEveryRule(ParserRuleContext ctx)
        {
        }
        /// <summary>
        /// The root starts as an unclassified "exp1" node. Each nested expression is appended under
        /// the current node and pushed, and named by its position; a third child is named "exp3".
        /// Expressions whose first child contains "print" are skipped here and in ExitExpression,
        /// so they neither push nor pop.
        /// </summary>
        public void EnterExpression([NotNull] uppaal_CParser.ExpressionContext context)
        {
            if (tree == null)
            {
                tree = new ExpressionTree() { type = ExpressionType.Null, name = "exp1" };
            }
            else
            {
                if (context.children.Count > 0 && context.children[0].GetText().Contains("print"))
                {
                    return;
                }
                var topNode = ReturnRelevantNonVisitedNode(tree);
                var expNode = new ExpressionTree() { type = ExpressionType.Null, name = "exp" + (topNode.trees.Count + 1) };
                topNode.trees.AddLast(expNode);
                stack.Push(expNode);
            }
        }
        /// <summary>
        /// Each statement node is added unvisited under the innermost open node, so it is the
        /// innermost node until its Exit handler marks it visited.
        /// </summary>
        public void EnterForLoop([NotNull] uppaal_CParser.ForLoopContext context)
        {
            ObjectTree forLoopTree = new ObjectTree() { obj = new ForLoop() { Declaration = declaration }, type = ObjType.ForLoop };
            oStack.Push(forLoopTree);
            ReturnRelevantNonVisitedObjNode(objTree).next.Add(forLoopTree);
        }
        /// <summary>
        /// Only the return type (the first token) and the name are known here. ExitBlock later
        /// gives the body to the first function without one, and ExitParameters writes the
        /// signature onto the last function in the list.
        /// </summary>
        public void EnterFunctionDefinition([NotNull] uppaal_CParser.FunctionDefinitionContext context)
        {
            var type = context.Start.Text;
            var name = context.children[1].GetText();
            Function function = new Function(name, type, null, null) { Declaration = declaration };
            declaration.functions.AddLast(function);
        }
        public void EnterIfStatement([NotNull] uppaal_CParser.IfStatementContext context)
        {
            ObjectTree ifTree = new ObjectTree() { obj = new IfCondition() { Declaration = declaration }, type = ObjType.IfCondition };
            oStack.Push(ifTree);
            ReturnRelevantNonVisitedObjNode(objTree).next.Add(ifTree);
        }
        public void EnterInitTypeSpecifier([NotNull] uppaal_CParser.InitTypeSpecifierContext context)
        {

        }
        public void EnterIteration([NotNull] uppaal_CParser.IterationContext context)
        {

        }
        public void EnterParameter([NotNull] uppaal_CParser.ParameterContext context)
        {
        }
        /// <summary>
        /// Opens the window in which EnterArrayDecl records array sizes.
        /// </summary>
        public void EnterParameters([NotNull] uppaal_CParser.ParametersContext context)
        {
            arrayDecl = new List<int>();
        }
        public void EnterReturnStatement([NotNull] uppaal_CParser.ReturnStatementContext context)
        {
            ObjectTree returnTree = new ObjectTree() { obj = new Ret() { Declaration = declaration }, type = ObjType.Return };
            oStack.Push(returnTree);
            ReturnRelevantNonVisitedObjNode(objTree).next.Add(returnTree);
        }
        public void EnterRoot([NotNull] uppaal_CParser.RootContext context)
        {

        }
        public void EnterStatement([NotNull] uppaal_CParser.StatementContext context)
        {

        }
        public void EnterTranslationUnit([NotNull] uppaal_CParser.TranslationUnitContext context)
        {

        }
        public void EnterTypeSpecifier([NotNull] uppaal_CParser.TypeSpecifierContext context)
        {

        }
        public void EnterTypeSpecifierF([NotNull] uppaal_CParser.TypeSpecifierFContext context)
        {

        }
        public void EnterWhileLoop([NotNull] uppaal_CParser.WhileLoopContext context)
        {
            ObjectTree whileTree = new ObjectTree() { obj = new WhileLoop() { Declaration = declaration }, type = ObjType.WhileLoop };
            ReturnRelevantNonVisitedObjNode(objTree).next.Add(whileTree);
            oStack.Push(whileTree);
        }
        /// <summary>
        /// The call node's first child is the callee name, so it is skipped and each remaining
        /// child is built as an argument. When none was collected the node is marked visited here.
        /// </summary>
        public void ExitArguments([NotNull] uppaal_CParser.ArgumentsContext context)
        {
            var node = ReturnRelevantNonVisitedNode(tree);
            int i = 0;
            foreach (var subtree in node.trees)
            {
                if (i == 0)
                    i++;
                else functionCallArgs.AddLast(BuildExpressionFromTree(subtree));
            }
            if (functionCallArgs.Count == 0) node.visited = true;
        }
        public void ExitArrayDecl([NotNull] uppaal_CParser.ArrayDeclContext context)
        {

        }
        /// <summary>
        /// Closes the innermost open node, which by now is this block because all its children are
        /// visited. Each child's object is appended to the Body's expression list in source order.
        /// When the closed block is the function's outermost one, its Body goes to the first
        /// function still lacking a body, and objTree is cleared so later declarations are treated
        /// as global.
        /// </summary>
        public void ExitBlock([NotNull] uppaal_CParser.BlockContext context)
        {
            ObjectTree blockTree = ReturnRelevantNonVisitedObjNode(objTree);
            blockTree.visited = true;
            foreach (ObjectTree node in blockTree.next)
            {
                ((Body)blockTree.obj).Expressions.AddLast((Expression)node.obj);
            }
            if (blockTree == objTree || (blockTree.next.Count == 1 && blockTree.next[0] == objTree))
            {
                foreach (var fn in declaration.functions)
                {
                    if (fn.Body == null)
                    {
                        fn.Body = (Body)blockTree.obj;
                        break;
                    }
                }
                objTree = null;
            }
        }
        public void ExitCompilationUnit([NotNull] uppaal_CParser.CompilationUnitContext context)
        {

        }
        public void ExitDeclarationSpecifier([NotNull] uppaal_CParser.DeclarationSpecifierContext context)
        {

        }
        /// <summary>
        /// A finished typedef becomes a TypeDef sharing the collected field lists; declaring the
        /// same type name twice throws. A named struct instance is added to declaration.structures
        /// once its declarator closes, and the Contains check keeps it from being added twice.
        /// </summary>
        public void ExitDeclarator([NotNull] uppaal_CParser.DeclaratorContext context)
        {
            if (currentStructure != null && context.children[0].GetText().Equals("typedef")) //create a new type
            {
                TypeDef typeDef = new TypeDef()
                {
                    name = currentStructure.typeName,
                    types = currentStructure.types,
                    variables = currentStructure.variables,
                    boundedInteger = currentStructure.boundedInteger,
                    arrays = currentStructure.arrays

                };
                foreach (var tDef in declaration.types)
                {
                    if (tDef.name.Equals(typeDef.name))
                        throw new Exception("this type: " + typeDef.name + " was already declared");
                }
                declaration.types.Add(typeDef);
                currentStructure = null;
            }

            if (currentStructure != null && !declaration.structures.Contains(currentStructure) && currentStructure.name != null)
            {
                if (context.children.Count == 5 || context.children.Count == 6 || context.children.Count == 8)
                {
                    declaration.structures.AddLast(currentStructure);
                    currentStructure = null;
                }
            }
        }
        public void ExitEveryRule(ParserRuleContext ctx)
        {
        }
        /// <summary>
        /// Classifies the closing expression node by how many children its parse context has, and
        /// appends an operator or marker child where BuildExpressionFromTree expects one. When the
        /// root closes, the whole tree is built and routed either to the statement tree or to a
        /// struct initializer list.
        /// </summary>
        public void ExitExpression([NotNull] uppaal_CParser.ExpressionContext context)
        {
            if (context.children.Count > 0 && context.children[0].GetText().Contains("print"))
            {
                return;
            }
            if (context.children == null) return;
            var node = ReturnRelevantNonVisitedNode(tree);
            node.visited = true;
            // One child is a literal or identifier. true and false become BoolVal, integers become
            // Val, and any other text stays an unclassified node carrying the identifier, which
            // later builds to a Name. "deadlock" is rejected.
            if (context.children.Count == 1)
            {
                node.primitiveElement = context.children[0].GetText();
                if (node.primitiveElement.Equals("true"))
                {
                    node.type = ExpressionType.BoolVal;
                    node.name = "true";
                }
                else if (node.primitiveElement.Equals("false"))
                {
                    node.type = ExpressionType.BoolVal;
                    node.name = "false";
                }
                else
                {
                    if (node.primitiveElement.Equals("deadlock"))
                    {
                        throw new NotSupportedException("deadlocks are not supportes in Taster yet.");
                    }
                    if (Int32.TryParse(node.primitiveElement, out int _))
                    {
                        node.type = ExpressionType.Val;
                    }
                    else
                    {
                        var x = ReturnRelevantNonVisitedObjNode(objTree).obj;
                    }
                }
            }
            else if (context.children.Count == 2)
            {
                // Prefix and postfix forms are told apart by the position of the operator: "++i"
                // gets "pre++" and "i--" gets "--". For "++i", children[1] is the operand, so the
                // else-if chain below adds nothing more.
                if (context.children[0].GetText().Equals("++"))
                {
                    node.trees.AddLast(new ExpressionTree() { type = ExpressionType.MathExpr, primitiveElement = "pre++", name = "++", visited = true });
                    node.type = ExpressionType.MathExpr;
                }
                if (context.children[1].GetText().Equals("++"))
                {
                    node.trees.AddLast(new ExpressionTree() { type = ExpressionType.MathExpr, primitiveElement = "++", name = "++", visited = true });
                    node.type = ExpressionType.MathExpr;
                }
                else if (context.children[1].GetText().Equals("--") || context.children[0].GetText().Equals("--"))
                {
                    node.trees.AddLast(new ExpressionTree() { type = ExpressionType.MathExpr, primitiveElement = context.children[0].GetText().Equals("--") ? "pre--" : "--", name = "--", visited = true });
                    node.type = ExpressionType.MathExpr;
                }
                else if (context.children[0].GetText().Equals("!"))
                {
                    node.trees.AddLast(new ExpressionTree() { type = ExpressionType.BoolExpr, primitiveElement = "!", name = "!", visited = true });
                    node.type = ExpressionType.BoolExpr;
                }
            }
            else if (context.children.Count == 3)
            {
                // Operator symbols are checked before "=", so a symbol in either Lists table wins.
                // For "a < b" the node becomes a BoolExpr with children [a, b, "<"].
                if (Lists.IsInBoolSymbols(context.children[1].GetText()) || Lists.IsInMathSymbols(context.children[1].GetText()))
                {
                    node.trees.AddLast(new ExpressionTree() { primitiveElement = context.children[1].GetText(), name = context.children[1].GetText(), visited = true });
                    if (Lists.IsInBoolSymbols(context.children[1].GetText()))
                        node.type = ExpressionType.BoolExpr;
                    else node.type = ExpressionType.MathExpr;
                }
                else if (context.children[1].GetText().Equals("="))
                {
                    node.trees.AddLast(new ExpressionTree() { type = ExpressionType.Assign, primitiveElement = context.children[1].GetText(), name = context.children[1].GetText(), visited = true });
                    node.type = ExpressionType.Assign;
                }
                else if (context.children[1].GetText().Equals("."))
                {
                    node.type = ExpressionType.StructVal;
                    node.name = context.children[0].GetText();
                    node.primitiveElement = context.children[2].GetText();
                }
                else if (!context.children[0].GetText().Equals("("))
                {
                    if (context.children[1].GetText().Equals("("))
                    {
                        node.type = ExpressionType.FunctionCall;
                    }
                }
            }
            else if (context.children.Count == 4)
            {
                // "a[i]" gets an ArrayVal marker as third child after the name and index subtrees;
                // "f(x)" becomes a call.
                if (context.children[1].GetText().Equals("["))
                {
                    node.trees.AddLast(new ExpressionTree() { type = ExpressionType.ArrayVal, primitiveElement = context.children[1].GetText(), visited = true });
                    node.type = ExpressionType.ArrayVal;
                }
                else if (context.children[1].GetText().Equals("("))
                {
                    node.type = ExpressionType.FunctionCall;
                }
            }
            else if (context.children.Count == 5)
            {
                node.type = ExpressionType.Ternary;
            }
            else if (context.children.Count == 6)
            {
                // Six children is a struct's array element: the marker keeps the struct name from
                // child 0 and the array name from child 2.
                node.trees.AddLast(new ExpressionTree() { type = ExpressionType.StructArrayVal, primitiveElement = context.children[2].GetText(), name = context.children[0].GetText() });
            }
            else
            {
                throw new NotSupportedException("forall, exists and sum expressions are not supported");
            }
            // Only the root's exit builds anything. Inside a struct, values go to the nested list
            // while an inner brace list is open, otherwise to the outer one. Resetting tree makes
            // the next EnterExpression start a new root.
            if (node == tree)
            {
                if (currentStructure == null)
                    AddExpressionToObject(BuildExpressionFromTree(tree));
                else
                {
                    if(initializer2 == null)
                        initializer.AddLast(BuildExpressionFromTree(tree));
                    else
                        initializer2.AddLast(BuildExpressionFromTree(tree));

                }
                tree = null;
            }
        }
        /// <summary>
        /// The for header's three expressions were already stored by AddExpressionToObject; the
        /// body block closed before this, so it is the node's first child.
        /// </summary>
        public void ExitForLoop([NotNull] uppaal_CParser.ForLoopContext context)
        {
            var node = ReturnRelevantNonVisitedObjNode(objTree);
            ForLoop forLoop = (ForLoop)node.obj;
            forLoop.Body = (Body)node.next[0].obj;
            forLoop.Type = ExpressionType.For;
            node.visited = true;
        }
        /// <summary>
        /// Matches the first function with this name and gives it the map from the most recent
        /// ExitParameters.
        /// </summary>
        public void ExitFunctionDefinition([NotNull] uppaal_CParser.FunctionDefinitionContext context)
        {

            var name = context.children[1].GetText();
            foreach (Function f in declaration.functions)
            {
                if (f.Name.Equals(name))
                {
                    f.Args = functionArgsDeclaration;
                    break;
                }

            }
        }
        /// <summary>
        /// The condition is stored on the IfCondition itself, so next holds only bodies: next[0] is
        /// the true branch and an optional next[1] the else branch.
        /// </summary>
        public void ExitIfStatement([NotNull] uppaal_CParser.IfStatementContext context)
        {
            var node = ReturnRelevantNonVisitedObjNode(objTree);
            var ifTree = (IfCondition)node.obj;
            ifTree.IfTrueBody = (Body)node.next[0].obj;
            if (node.next.Count == 2)
                ifTree.ElseBody = (Body)node.next[1].obj;
            node.visited = true;
            ifTree.Type = ExpressionType.If;
        }
        public void ExitInitTypeSpecifier([NotNull] uppaal_CParser.InitTypeSpecifierContext context)
        {
        }
        public void ExitIteration([NotNull] uppaal_CParser.IterationContext context)
        {
        }
        public void ExitParameter([NotNull] uppaal_CParser.ParameterContext context)
        {

        }

        /// <summary>
        /// Parameters and commas alternate, so parameters sit at even indices and the slot count is
        /// (n + 1) / 2; "int a, int b" has three children and two slots. Each slot's code reflects
        /// the parameter's child count: 0 for a two-part parameter (3 when its type is not a
        /// built-in, with the type name kept in structArgs), 1 for three parts, and 2 for longer
        /// ones, which are array parameters. Function.Args is replaced by a fresh copy after every
        /// parameter. A repeated parameter name makes Dictionary.Add throw.
        /// </summary>
        public void ExitParameters([NotNull] uppaal_CParser.ParametersContext context)
        {
            if (context.children == null)
                return;
            functionArgsDeclaration = new Dictionary<string, VariableType>();
            var function = declaration.functions.Last();
            function.type = new int[(context.children.Count + 1) / 2];
            if (context.children == null)
                return;
            for (int i = 0; i < context.children.Count; i += 2)
            {
                if (i >= context.children.Count)
                    return;
                string value, type;
                switch (context.children[i].ChildCount)
                {
                    case 2:
                        type = context.children[i].GetChild(0).GetText();
                        value = context.children[i].GetChild(1).GetText();
                        functionArgsDeclaration.Add(value, ReturnType(type));
                        function.type[i / 2] = 0;
                        if (!this.supportedTypes.Contains(type))
                        {
                            function.type[i / 2] = 3;
                            function.structArgs.Add(type);
                        }
                        break;
                    case 3:
                        type = context.children[i].GetChild(0).GetText();
                        value = context.children[i].GetChild(2).GetText();
                        functionArgsDeclaration.Add(value, ReturnType(type));
                        function.type[i / 2] = 1;
                        break;
                    default:
                        type = context.children[i].GetChild(0).GetText();
                        value = context.children[i].GetChild(2).GetText();
                        if (function.arrays == null)
                            function.arrays = new Dictionary<string, ArrayDeclaration>();
                        function.arrays.Add(value, new ArrayDeclaration() { name = value, lengths = new int[context.children[i].ChildCount - 3] });
                        function.type[i / 2] = 2;
                        // Each array size is read from the second child of each child from index 3
                        // onwards; a parameter with five children gets two dimensions, read from
                        // children 3 and 4.
                        for (int j = 3; j < context.children[i].ChildCount; j++)
                        {
                            function.arrays[value].lengths[j - 3] = Convert.ToInt32(context.children[i].GetChild(j).GetChild(1).GetText());
                        }
                        break;
                }
                function.Args = new Dictionary<string, VariableType>(functionArgsDeclaration);
            }
            arrayDecl = null;
        }

        /// <summary>
        /// Maps a built-in type name to its VariableType; any other name, such as a struct type,
        /// maps to Integer.
        /// </summary>
        private VariableType ReturnType(string type)
        {
            switch (type)
            {
                case "bool":
                    return VariableType.Boolean;
                case "int":
                    return VariableType.Integer;
                case "chan":
                    return VariableType.Channel;
                case "clock":
                    return VariableType.Clock;
            }
            return VariableType.Integer;
        }

        /// <summary>
        /// The returned expression was already attached by AddExpressionToObject; closing only
        /// marks the node visited so later statements go to the enclosing body.
        /// </summary>
        public void ExitReturnStatement([NotNull] uppaal_CParser.ReturnStatementContext context)
        {
            var node = ReturnRelevantNonVisitedObjNode(objTree);
            node.visited = true;
            ((Ret)node.obj).Type = ExpressionType.Ret;
        }
        public void ExitRoot([NotNull] uppaal_CParser.RootContext context)
        {

        }
        public void ExitStatement([NotNull] uppaal_CParser.StatementContext context)
        {
        }
        public void ExitTranslationUnit([NotNull] uppaal_CParser.TranslationUnitContext context)
        {
        }
        public void ExitTypeSpecifier([NotNull] uppaal_CParser.TypeSpecifierContext context)
        {
        }
        public void ExitTypeSpecifierF([NotNull] uppaal_CParser.TypeSpecifierFContext context)
        {
        }
        /// <summary>
        /// A while loop without a child block keeps its Body unset rather than throwing.
        /// </summary>
        public void ExitWhileLoop([NotNull] uppaal_CParser.WhileLoopContext context)
        {
            var node = ReturnRelevantNonVisitedObjNode(objTree);
            WhileLoop whileLoopTree = (WhileLoop)node.obj;
            if (node.next.Count != 0)
                whileLoopTree.Body = (Body)node.next[0].obj;
            node.visited = true;
            whileLoopTree.Type = ExpressionType.While;
        }

        public void VisitErrorNode(IErrorNode node)
        {
        }

        public void VisitTerminal(ITerminalNode node)
        {
        }

        /// <summary>
        /// Compares only the exact text of the context's direct children, so a match nested deeper
        /// inside a child expression is not found.
        /// </summary>
        public bool IsStringInExpr([NotNull] uppaal_CParser.ExpressionContext context, string str)
        {
            if (context.children == null)
                return false;
            for (int i = 0; i < context.children.Count; i++)
            {
                if (str.Equals(context.children[i].GetText()))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Array declarations have the type, the name, one size child per dimension and one
        /// trailing child, so the dimension count is the child count minus three; "int a[5];" has
        /// four children and one dimension of size 5. Types other than int and bool are stored as
        /// Int. The array goes to the global lists, to the struct (kind code 2), or to the
        /// innermost open Body.
        /// </summary>
        public void EnterFieldDecl([NotNull] uppaal_CParser.FieldDeclContext context)
        {
            var type = context.children[0].GetText();
            var name = context.children[1].GetText();
            var dimensions = context.children.Count - 3;
            if (dimensions > 1)
                throw new NotImplementedException("just 1 dimension arrays are supported");
            var array = new Array();
            switch (type)
            {
                case "int":
                    array.type = UppaalTypes.Int;
                    break;
                case "bool":
                    array.type = UppaalTypes.Bool;
                    break;
                default:
                    array.type = UppaalTypes.Int;
                    break;
            }
            array.array = new Array[Convert.ToInt32(context.children[2].GetChild(1).GetText())];
            array.name = name;
            BuildArray(array, dimensions, 0, context);
            if (objTree == null)
            {
                if (currentStructure == null)
                    declaration.arrays.AddLast(array);
                else
                {
                    currentStructure.arrays.AddLast(array);
                    currentStructure.types.Add(2);
                }
            }
            else
            {
                Body bd = (Body)ReturnRelevantNonVisitedObjNode(objTree).obj;
                bd.arrays.AddLast(array);
            }
        }

        /// <summary>
        /// For the single supported dimension, currentDimension equals dimension - 1 on the first
        /// call, so each element gets its own Array whose inner array has the size read from
        /// children[2]; for a[5] that is five elements, each holding an empty five-slot array. The
        /// recursive call then does nothing.
        /// </summary>
        public void BuildArray(Array array, int dimension, int currentDimension, [NotNull] uppaal_CParser.FieldDeclContext context)
        {
            if (currentDimension == dimension - 1)
            {
                for (int i = 0; i < array.array.Length; i++)
                {
                    array.array[i] = new Array();
                    array.array[i].array = new Array[Convert.ToInt32(context.children[currentDimension + 2].GetChild(1).GetText())];
                    BuildArray(array.array[i], dimension, currentDimension + 1, context);
                }
            }
        }
        public void ExitFieldDecl([NotNull] uppaal_CParser.FieldDeclContext context)
        {
        }
        /// <summary>
        /// The first brace opens the outer list; a brace opened while the outer list is still in
        /// use opens the inner list for an array field.
        /// </summary>
        public void EnterInitializer([NotNull] uppaal_CParser.InitializerContext context)
        {
            if (initializer == null)
                initializer = new LinkedList<Expression>();
            else initializer2 = new LinkedList<Expression>();
        }
        /// <summary>
        /// Values are evaluated when their list closes, using the field kind codes in declaration
        /// order. j walks the kind codes and k the plain variables; kind 2 entries are skipped
        /// because arrays get their values from their own inner lists. For "{1, 2, {3, 4}}" with
        /// fields int a, int[0,5] b, int c[2], the outer list holds 1 and 2: a gets 1 and b gets 2,
        /// while 3 and 4 go to c.
        /// </summary>
        public void ExitInitializer([NotNull] uppaal_CParser.InitializerContext context)
        {
            if (initializer2 == null)
            {
                int j = 0, k = 0;
                for (int i = 0; i < initializer.Count; i++)
                {
                    // Array fields are skipped first, so a value never lands on an array slot in
                    // the kind list.
                    if (currentStructure.types.ElementAt(j) == 2)
                    {
                        while (currentStructure.types.ElementAt(j) == 2)
                            j++;
                    }
                    if (currentStructure.types.ElementAt(j) == 0 && currentStructure.variables.ContainsKey(currentStructure.variables.ElementAt(k).Key))
                    {
                        var key = currentStructure.variables.ElementAt(k++).Key;
                        var v = new Variable(VariableType.Integer);
                        v.Value = initializer.ElementAt(i).Evaluate();
                        currentStructure.variables[key] = v;
                    }
                    else
                    {
                        // A kind other than 0 fills the first bounded integer that has no value
                        // yet, so bounded fields are filled in declaration order.
                        foreach (BoundedInteger b in currentStructure.boundedInteger)
                        {
                            if (!b.value.HasValue)
                            {
                                b.value = initializer.ElementAt(i).Evaluate();
                                break;
                            }
                        }
                    }
                    j++;
                }
                initializer = null;
            }
            else
            {
                Array array = null;
                foreach (Array a in currentStructure.arrays)
                {
                    if (!a.value.HasValue)
                    {
                        array = a;
                        array.value = 0; // marks the array as initialized, so the next list goes to the next array
                        break;
                    }
                }
                // Elements are filled by position; an element slot that was never created is
                // created here before it takes its value.
                for(int i =0;i<initializer2.Count;i++)
                {
                    if (array != null)
                    {
                        var v = new Variable(VariableType.Integer);
                        v.Value = initializer2.ElementAt(i).Evaluate();
                        if (array.array[i] == null)
                            array.array[i] = new Array();
                        array.array[i].value = v.Value;
                    }
                }
            }
            // Clearing the inner list lets the next nested brace list start a new one for the
            // following array field.
            initializer2 = null;
        }
        public void EnterStructDeclarator([NotNull] uppaal_CParser.StructDeclaratorContext context) { }
        public void ExitStructDeclarator([NotNull] uppaal_CParser.StructDeclaratorContext context) { }

        /// <summary>
        /// The printed text is child 0 and the identifier child 2. The print node is added
        /// unvisited under the innermost open statement, so it stays innermost until ExitPrintArg
        /// marks it visited.
        /// </summary>
        public void EnterPrintArg([NotNull] uppaal_CParser.PrintArgContext context)
        {
            var str = context.children[0].GetText();
            var ident = context.children[2].GetText();
            TestingPrint printCommand = new TestingPrint(str, ident);
            ObjectTree testingPrint = new ObjectTree() { obj = printCommand };
            ReturnRelevantNonVisitedObjNode(objTree).next.Add(testingPrint);
            oStack.Push(testingPrint);
        }
        /// <summary>
        /// Marking the node visited hands the innermost-statement role back to the enclosing body.
        /// </summary>
        public void ExitPrintArg([NotNull] uppaal_CParser.PrintArgContext context)
        {
            var node = ReturnRelevantNonVisitedObjNode(objTree);
            TestingPrint testingPrint = (TestingPrint)node.obj;
            node.visited = true;
            testingPrint.Type = ExpressionType.TestPrint;
        }
    }
}
