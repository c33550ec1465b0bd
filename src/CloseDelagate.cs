/*
 * Declares CloseDelagate, a parameterless delegate returning void.
 */
namespace TASysTest
{
  public delegate void CloseDelagate();
}
