/*
 * Declares two type enums; UppaalTypes adds BoundedInt to VariableType's four kinds.
 */
namespace TASysTest
{
  public enum VariableType { Integer, Boolean, Channel, Clock }

  public enum UppaalTypes { Int, Bool, Chan, Clock, BoundedInt }
}
