/*
 * Lists twenty-three expression kinds, from assignments and loops to struct access and test
 * printing.
 */
namespace TASysTest
{
  public enum ExpressionType { Assign, MathExpr, BoolExpr, If, While, For, Ret, Cont, Break, Ternary, FunctionCall, Val, Argument, BoolVal, Name, ArrayAssign, ArrayVal, Null, StructVal, StructAssign, StructArrayVal, StructArrayAssign, TestPrint }

}
