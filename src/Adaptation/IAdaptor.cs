/*
 * Contract for an adaptor: opening and closing a connection, running a named method, reporting
 * failures, and reading or writing name-keyed variables.
 */
using System.Collections.Generic;

namespace TASysTest.Adaptation
{
  public interface IAdaptor
  {
    void InitializeConnection();
    void FinalizeConnection();
    int Execute(string method);
    void Failure(string message);
    void ReadVariables(Dictionary<string, Variable> variables);
    void WriteVariables(Dictionary<string, Variable> variables);
  }
}
