namespace TASysTest
{
  /// <summary>
  /// Types of the Body element.
  /// </summary>
  public enum ObjType { Expression, Body, Function, ForLoop, WhileLoop, IfCondition, Declaration, Return, Assign }

}
