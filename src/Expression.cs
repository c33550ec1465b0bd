/*
 * Evaluates UPPAAL statements and expressions as a tree: each node's Evaluate returns an int, and
 * nodes that name storage also give Ref, the Variable, BoundedInteger, Array element or Structure
 * behind the name, which Get and Set read and write. Names resolve through static state: first the
 * scopes list of lookups pushed by the running function's bodies, then Lists.declaration, then
 * Lists.globalDeclaration. Function.Call swaps in a fresh scopes list holding its parameters, and
 * Body pushes copies of its locals for each run. A return sets the static returning flag, which
 * makes Body and the loops stop early until Function.Call clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TASysTest
{
    /// <summary>
    /// An expression or statement of the UPPAAL language; evaluates to an int, bools being 0 and 1.
    /// </summary>
    [Serializable]
    public abstract class Expression
    {
        public ExpressionType Type;
        // Names resolve in the declaration last set on a statement, then in the global one
        public Declaration Declaration { get => declaration; set => Lists.declaration = declaration = value; }
        private Declaration declaration;

        // The scopes of the function being run, innermost last
        protected static List<Func<string, object>> scopes = new List<Func<string, object>>();
        // Set by a return statement until its function ends
        protected static bool returning;

        /// <summary>
        /// Conditions count any nonzero result as true, as the loops and IfCondition test it
        /// against 0.
        /// </summary>
        public abstract int Evaluate();

        /// <summary>
        /// The Variable, BoundedInteger, Array (element) or Structure the expression names.
        /// </summary>
        public virtual object Ref() => null;

        public static object Find(string name, Dictionary<string, Variable> variables, IEnumerable<BoundedInteger> boundedInteger, IEnumerable<Array> arrays)
        {
            if (variables.TryGetValue(name, out var v))
                return v;
            // When a name is in more than one collection, a variable wins over a bounded integer,
            // and a bounded integer over an array; null when it is in none.
            return (object)boundedInteger.FirstOrDefault(b => b.name == name) ?? arrays.FirstOrDefault(a => a.name == name);
        }

        /// <summary>
        /// Looks name up in the running function, the template's declaration, then the global one.
        /// </summary>
        protected static object Find(string name)
        {
            // Innermost first, so a nested body's local hides an outer local or parameter of the
            // same name.
            for (var i = scopes.Count - 1; i >= 0; i--)
            {
                var o = scopes[i](name);
                if (o != null) return o;
            }
            // An unknown name throws KeyNotFoundException rather than giving null, so callers such
            // as Assign and Get never receive null from here.
            return Lists.declaration.Find(name) ?? Lists.globalDeclaration.Find(name) ?? throw new KeyNotFoundException("unknown name " + name);
        }

        protected static int Get(object o)
        {
            if (o is Variable v) return v.Value;
            if (o is BoundedInteger b) return b.value ?? 0;
            // Anything that is not a Variable or BoundedInteger is cast to Array, so passing a
            // Structure throws InvalidCastException.
            return ((Array)o).value ?? 0;
        }

        protected static int Set(object o, int value)
        {
            if (o is Variable v) v.Value = value;
            else if (o is BoundedInteger b) b.value = value;
            else ((Array)o).value = value;
            // Returning the value written makes an assignment's result its new value, which the ++
            // and -- cases rely on.
            return value;
        }
    }

    /// <summary>
    /// A constant, or the value of the variable ValInVar.
    /// </summary>
    [Serializable]
    public class Val : Expression
    {
        public int Value;
        public string ValInVar;

        public Val(bool variable, int value = 0, string name = null)
        {
            Value = value;
            ValInVar = name;
        }

        public override object Ref() => Find(ValInVar);

        public override int Evaluate()
        {
            if (ValInVar == null) return Value;
            // a template parameter bound to a value
            if (int.TryParse(ValInVar, out var n)) return n;
            // The name is resolved afresh on every evaluation, so it sees whichever scope is
            // current at that moment.
            return Get(Ref());
        }
    }

    [Serializable]
    public class Assign : Expression
    {
        public string NameOfVar;
        public Expression Expr;

        public Assign(string name, Expression expr)
        {
            NameOfVar = name;
            Expr = expr;
        }

        /// <summary>
        /// The target is looked up before Expr is evaluated, since C# evaluates arguments left to
        /// right; the result is the value assigned.
        /// </summary>
        public override int Evaluate() => Set(Find(NameOfVar), Expr.Evaluate());
    }

    /// <summary>
    /// A binary or unary operator; a unary one has no RightExpr.
    /// </summary>
    [Serializable]
    public abstract class Operation : Expression
    {
        public Expression LeftExpr;
        public Expression RightExpr;
        public string Operator;

        protected Operation(Expression left, Expression right, string op)
        {
            LeftExpr = left;
            RightExpr = right;
            Operator = op;
        }

        public override int Evaluate()
        {
            object v;
            switch (Operator)
            {
                case "++":
                    v = LeftExpr.Ref();
                    // Postfix: Set returns the new value, so subtracting 1 gives the old one; with
                    // x = 5 this stores 6 and yields 5.
                    return Set(v, Get(v) + 1) - 1;
                case "--":
                    v = LeftExpr.Ref();
                    return Set(v, Get(v) - 1) + 1;
                case "pre++":
                    v = LeftExpr.Ref();
                    // Prefix forms yield the new value: with x = 5, pre++ stores and yields 6.
                    return Set(v, Get(v) + 1);
                case "pre--":
                    v = LeftExpr.Ref();
                    return Set(v, Get(v) - 1);
                case "!":
                    return LeftExpr.Evaluate() == 0 ? 1 : 0;
                // && and || skip RightExpr when LeftExpr already decides the result, so side
                // effects on the right may not happen.
                case "&&":
                case "and":
                    return LeftExpr.Evaluate() != 0 && RightExpr.Evaluate() != 0 ? 1 : 0;
                case "||":
                case "or":
                    return LeftExpr.Evaluate() != 0 || RightExpr.Evaluate() != 0 ? 1 : 0;
            }
            // Every other operator evaluates both sides, left first. Division and remainder by 0
            // throw DivideByZeroException, and shift counts use only their low 5 bits, so 1 << 33
            // gives 2.
            int l = LeftExpr.Evaluate(), r = RightExpr.Evaluate();
            return Operator switch
            {
                "+" => l + r,
                "-" => l - r,
                "*" => l * r,
                "/" => l / r,
                "%" => l % r,
                "<<" => l << r,
                ">>" => l >> r,
                "&" => l & r,
                "^" => l ^ r,
                "|" => l | r,
                "<" => l < r ? 1 : 0,
                "<=" => l <= r ? 1 : 0,
                ">" => l > r ? 1 : 0,
                ">=" => l >= r ? 1 : 0,
                "==" => l == r ? 1 : 0,
                "!=" => l != r ? 1 : 0,
                _ => throw new NotSupportedException("operator " + Operator)
            };
        }
    }

    [Serializable]
    public class BoolExpr : Operation
    {
        public BoolExpr(Expression left, Expression right, string op) : base(left, right, op)
        {
        }
    }

    [Serializable]
    public class MathExpr : Operation
    {
        public MathExpr(Expression left, Expression right, string op) : base(left, right, op)
        {
        }
    }

    [Serializable]
    public class ArrayVal : Expression
    {
        public string name;
        public Expression index;

        public ArrayVal(string name, Expression index)
        {
            this.name = name;
            this.index = index;
        }

        /// <summary>
        /// Takes one index only: the element is itself an Array whose value Get reads, and an index
        /// outside the array throws IndexOutOfRangeException. Because the name goes through Find,
        /// an array parameter bound by Function.Call resolves to the caller's array.
        /// </summary>
        public override object Ref() => ((Array)Find(name)).array[index.Evaluate()];

        public override int Evaluate() => Get(Ref());
    }

    [Serializable]
    public class ArrayAssign : ArrayVal
    {
        public Expression Expr;

        public ArrayAssign(string name, Expression index, Expression expr) : base(name, index)
        {
            Expr = expr;
        }

        /// <summary>
        /// The index is evaluated before Expr, because Ref() is the first argument.
        /// </summary>
        public override int Evaluate() => Set(Ref(), Expr.Evaluate());
    }

    [Serializable]
    public class StructVal : Expression
    {
        public string nameOfStruct;
        public string nameOfVar;

        /// <summary>
        /// The field is looked up only among the structure's variables, bounded integers and
        /// arrays.
        /// </summary>
        public override object Ref() => ((Structure)Find(nameOfStruct)).Find(nameOfVar);

        public override int Evaluate() => Get(Ref());
    }

    [Serializable]
    public class StructAssign : StructVal
    {
        public Expression Expr;

        public override int Evaluate() => Set(Ref(), Expr.Evaluate());
    }

    /// <summary>
    /// Assigns to an element of an array field of a structure.
    /// </summary>
    [Serializable]
    public class StructArrayAssign : Expression
    {
        public string nameOfStruct;
        public string nameOfArray;
        public Expression index;
        public Expression Expr;

        public override int Evaluate()
        {
            // Resolves the structure, then its array field, then the element; the index is
            // evaluated before Expr.
            var array = (Array)((Structure)Find(nameOfStruct)).Find(nameOfArray);
            return Set(array.array[index.Evaluate()], Expr.Evaluate());
        }
    }

    /// <summary>
    /// Execute calls the adaptor with the raw text holding the call; any other name runs the declared function.
    /// </summary>
    [Serializable]
    public class FunctionCall : Expression
    {
        public string FunctionName;
        public Expression[] Args;
        public string executeArg;

        public FunctionCall(string name, Expression[] args)
        {
            FunctionName = name;
            Args = args;
        }

        public override int Evaluate()
        {
            if (FunctionName == "Execute")
            {
                // Uses executeArg when it is set, else Lists.currentInvariantInString; the int the
                // runtime returns becomes the call's value.
                return Lists.currentRuntime.Execute(executeArg ?? Lists.currentInvariantInString);
            }
            // Template functions come before global ones, so a template function hides a global
            // one of the same name. Only the name is matched, not the argument count, and a name
            // found in neither list makes First throw InvalidOperationException.
            return Lists.declaration.functions.Concat(Lists.globalDeclaration.functions).First(f => f.Name == FunctionName).Call(Args);
        }
    }

    [Serializable]
    public class Function : Expression
    {
        public string Name;
        public string ReturnType;
        public Dictionary<string, VariableType> Args;
        public Body Body;
        public int[] type; // per parameter: 0 value, 1 reference, 2 array, 3 structure
        public List<string> structArgs = new List<string>();
        /// <summary>
        /// Call takes these names in enumeration order for the entries of type equal to 2.
        /// </summary>
        public Dictionary<string, ArrayDeclaration> arrays;

        public Function(string name, string returnType, Dictionary<string, VariableType> args, Body body)
        {
            Name = name;
            ReturnType = returnType;
            Args = args;
            Body = body;
        }

        /// <summary>
        /// Binds the arguments to the parameters, runs the body and returns the value of its return statement.
        /// </summary>
        public int Call(Expression[] args)
        {
            var frame = new Dictionary<string, object>();
            // i walks type and args together; k walks Args for the parameters that are not arrays,
            // and a walks the array names. With type {0, 2, 1}, i=0 binds Args[0] by value, i=1
            // binds the first array name, and i=2 binds Args[1] by reference. With type null,
            // nothing is bound.
            int k = 0, a = 0;
            for (var i = 0; i < (type?.Length ?? 0); i++)
            {
                if (type[i] == 2)
                {
                    // Array parameters hold the caller's Array object itself, so writes through
                    // them change the caller's data.
                    frame[arrays.Keys.ElementAt(a++)] = args[i].Ref();
                    continue;
                }
                var p = Args.ElementAt(k++);
                // Reference parameters alias the caller's object as array parameters do. A
                // structure is copied by Instantiate under the parameter's name, so the callee's
                // changes stay in the copy. A value parameter gets a new Variable holding the
                // argument's current value.
                if (type[i] == 1)
                    frame[p.Key] = args[i].Ref();
                else if (type[i] == 3)
                    frame[p.Key] = ((Structure)args[i].Ref()).Instantiate(p.Key);
                else
                    frame[p.Key] = new Variable(p.Value) { Value = args[i].Evaluate() };
            }
            // The arguments were evaluated above in the caller's scopes. From here the callee sees
            // only its frame, its own body locals and the template and global declarations, never
            // the caller's locals.
            var callerScopes = scopes;
            scopes = new List<Func<string, object>> { n => frame.TryGetValue(n, out var o) ? o : null };
            var result = Body.Evaluate();
            scopes = callerScopes;
            // Clears the flag the callee's return set, so the body that made the call goes on with
            // its next statement.
            returning = false;
            return result;
        }

        public override int Evaluate() => Call(null);
    }

    [Serializable]
    public class Body : Expression
    {
        public LinkedList<Expression> Expressions = new LinkedList<Expression>();
        public Dictionary<string, Variable> BodyVars = new Dictionary<string, Variable>();
        public LinkedList<BoundedInteger> boundedInteger = new LinkedList<BoundedInteger>();
        public LinkedList<Array> arrays = new LinkedList<Array>();

        /// <summary>
        /// Locals start from InitValue, not from any Value left in BodyVars. The result is the
        /// value of the return that stopped the body, else the last statement's value, or 0 for an
        /// empty body.
        /// </summary>
        public override int Evaluate()
        {
            // each run has its own locals, so a recursive call leaves its caller's alone
            var vars = BodyVars.ToDictionary(v => v.Key, v => new Variable(v.Value.Type) { Value = v.Value.InitValue });
            var bounded = boundedInteger.Select(b => b.Copy()).ToList();
            var copies = arrays.Select(a => a.Copy()).ToList();
            // Pushed on top so these locals hide outer ones, and removed once the statements
            // finish, so nested bodies stack and unstack in order.
            scopes.Add(n => Find(n, vars, bounded, copies));
            var result = 0;
            foreach (var e in Expressions)
            {
                result = e.Evaluate();
                if (returning) break;
            }
            scopes.RemoveAt(scopes.Count - 1);
            return result;
        }
    }

    [Serializable]
    public class ForLoop : Expression
    {
        public Expression Left;
        public Expression Middle;
        public Expression Right;
        public Body Body;

        public override int Evaluate()
        {
            var result = 0;
            // Left runs once in the enclosing scope and Middle is tested before every pass, so a
            // condition false at the start runs no pass and gives 0. Each pass runs Body with
            // fresh locals.
            for (Left.Evaluate(); Middle.Evaluate() != 0; Right.Evaluate())
            {
                result = Body.Evaluate();
                // Leaves returning set, so enclosing bodies stop too until Function.Call clears
                // it.
                if (returning) break;
            }
            return result;
        }
    }

    [Serializable]
    public class WhileLoop : Expression
    {
        public Expression Expr;
        public Body Body;

        public override int Evaluate()
        {
            var result = 0;
            while (Expr.Evaluate() != 0)
            {
                result = Body.Evaluate();
                // As in ForLoop, a return inside the body ends the loop and keeps returning set
                // for the enclosing bodies.
                if (returning) break;
            }
            return result;
        }
    }

    [Serializable]
    public class IfCondition : Expression
    {
        public Expression Condition;
        public Body IfTrueBody;
        public Body ElseBody;

        public override int Evaluate()
        {
            if (Condition.Evaluate() != 0) return IfTrueBody.Evaluate();
            // With no else branch a false condition gives 0.
            return ElseBody?.Evaluate() ?? 0;
        }
    }

    [Serializable]
    public class Ret : Expression
    {
        public Expression Expr;

        public override int Evaluate()
        {
            // A return without a value yields 0.
            var result = Expr?.Evaluate() ?? 0;
            // The flag is set only after Expr is evaluated, because a call inside Expr ends with
            // Function.Call clearing it, which would otherwise cancel this return.
            returning = true;
            return result;
        }
    }

    /// <summary>
    /// print("text", name): writes the text and the value of the variable to the console.
    /// </summary>
    [Serializable]
    public class TestingPrint : Expression
    {
        public string Text;
        public string Name;

        public TestingPrint(string text, string name)
        {
            Text = text;
            Name = name;
        }

        public override int Evaluate()
        {
            // Trim removes every leading and trailing double quote of the literal. The name goes
            // through Find, so a local or parameter is printed ahead of a global of the same name,
            // and an unknown name throws KeyNotFoundException.
            Console.WriteLine(Text.Trim('"') + " " + Get(Find(Name)));
            return 0;
        }
    }
}
