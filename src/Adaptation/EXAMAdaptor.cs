/*
 * Talks to an executor over TCP and opens a fresh connection for each operation.
 * InitializeConnection fills three alias tables (objects, methods, variables) from the server's
 * replies, so it must run before Execute, ReadVariables or WriteVariables, which translate names
 * through those tables. FinalizeConnection sends a stop command and empties the tables. Every
 * request is a Command: its type name in lower case, then a space and a payload when there is one,
 * sent as ASCII. Every reply is parsed by Response into an end marker, an integer value or plain
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace TASysTest.Adaptation
{
  public sealed class EXAMAdaptor : IAdaptor
  {
    private readonly string _hostName;
    private readonly int _port;

    /// <summary>
    /// Filled first by InitializeConnection; Execute throws an ApplicationException for any object
    /// name that has no entry here.
    /// </summary>
    private readonly Dictionary<string, string> _objectAliases = new Dictionary<string, string>();
    /// <summary>
    /// Optional: a method name with no entry is sent unchanged.
    /// </summary>
    private readonly Dictionary<string, string> _methodAliases = new Dictionary<string, string>();
    /// <summary>
    /// Variables with no entry here are skipped by ReadVariables and WriteVariables.
    /// </summary>
    private readonly Dictionary<string, string> _variableAliases = new Dictionary<string, string>();

    public EXAMAdaptor(string hostName, int port)
    {
      _hostName = hostName;
      _port = port;
    }

    public void InitializeConnection()
    {
      // The array order decides which table each block of replies fills: the first block goes to
      // objects, the second to methods, the third to variables.
      var mappings = new[] { _objectAliases, _methodAliases, _variableAliases };
      int index = 0;

      using (var stream = new TcpClient(_hostName, _port).GetStream())
      {
        var cmd = new Command(Command.Type.Load).RawData;
        stream.Write(cmd, 0, cmd.Length);

        // Each "end" reply is acknowledged and moves to the next table, so the loop stops after
        // the third "end".
        while (index < mappings.Length)
        {
          var data = new byte[4096];
          int bytes = stream.Read(data, 0, data.Length);
          var response = new Response(data, bytes);

          if (response.ResponseType == Response.Type.End)
          {
            cmd = new Command(Command.Type.Acknowledge).RawData;
            stream.Write(cmd, 0, cmd.Length);
            ++index;
          }
          else
          {
            // Each other reply must have the form "key;value": for example "Pump;PumpImpl" maps
            // Pump to PumpImpl. A repeated key makes Add throw.
            dynamic alias = response.Payload.Split(';');
            mappings[index].Add(alias[0], alias[1]);

            cmd = new Command(Command.Type.Acknowledge).RawData;
            stream.Write(cmd, 0, cmd.Length);
          }
        }
      }
    }

    /// <summary>
    /// Sends the message as raw ASCII without Command framing, then prints the single reply.
    /// </summary>
    public void SendMessage(string message)
    {
      using (var stream = new TcpClient(_hostName, _port).GetStream())
      {
        var data = Encoding.ASCII.GetBytes(message);
        stream.Write(data, 0, data.Length);

        data = new byte[1024];
        int bytes = stream.Read(data, 0, data.Length);

        // parsing
        var response = new Response(data, bytes);
        Console.WriteLine(string.Format("Received: {0}.", response.Payload));
      }
    }

    /// <summary>
    /// Errors from the stop exchange are only logged, and the tables are cleared anyway, so a new
    /// InitializeConnection is needed before further calls.
    /// </summary>
    public void FinalizeConnection()
    {
      try
      {
        using (var stream = new TcpClient(_hostName, _port).GetStream())
        {
          var cmd = new Command(Command.Type.Stop).RawData;
          stream.Write(cmd, 0, cmd.Length);

          // Receiving data
          var data = new byte[1024];
          int bytes = stream.Read(data, 0, data.Length);

          // parsing
          var response = new Response(data, bytes);
          Console.WriteLine(string.Format("Received: {0}.", response.Payload));
        }
      }
      catch (Exception e)
      {
        Console.Error.WriteLine(e.Message);
      }

      _objectAliases.Clear();
      _methodAliases.Clear();
      _variableAliases.Clear();
    }

    /// <summary>
    /// The input must hold a '.' before the first '('; otherwise indexing the split parts throws.
    /// For "Pump.start(3)" with Pump mapped to PumpImpl and no method alias, it sends "execute
    /// PumpImpl.getInstance().start(3)", because tokens[1] keeps the closing parenthesis.
    /// </summary>
    public int Execute(string method)
    {
      var tokens = method.Split(new[] { '(' }, 2);

      var first = tokens[0].Split(new[] { '.' }, 2);
      string name = first[0].Trim();
      string call = first[1].Trim();

      try
      {
        name = _objectAliases[name];
      }
      catch (KeyNotFoundException ex)
      {
        throw new ApplicationException
        (
          "Unable to call method of unknown interface '" + name + "'!",
          ex
        );
      }

      try
      {
        // With no alias, the method name is kept as written.
        call = _methodAliases[call];
      }
      catch (KeyNotFoundException)
      {
        // nothing
      }

      try
      {
        using (var stream = new TcpClient(_hostName, _port).GetStream())
        {
          var methodCall = new Command
          (
            Command.Type.Execute,
            name + ".getInstance()." + call + "(" + tokens[1]
          ).RawData;
          stream.Write(methodCall, 0, methodCall.Length);

          // The reply is read back into the command buffer, so it is cut to the command's length.
          // The dynamic payload converts to int only when the reply parsed as an integer.
          int bytes = stream.Read(methodCall, 0, methodCall.Length);
          var response = new Response(methodCall, bytes);
          return response.Payload;
        }
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(ex.Message);
        throw;
      }
    }

    /// <summary>
    /// Sends a failure command carrying the message; any network error is only logged, not
    /// rethrown.
    /// </summary>
    public void Failure(string message)
    {
      try
      {
        using (var stream = new TcpClient(_hostName, _port).GetStream())
        {
          var msg = new Command(Command.Type.Failure, message).RawData;
          stream.Write(msg, 0, msg.Length);

          // Receiving data
          var data = new byte[1024];
          int bytes = stream.Read(data, 0, data.Length);

          // parsing
          var response = new Response(data, bytes);
          Console.WriteLine(string.Format("Received: {0}.", response.Payload));
        }
      }
      catch (Exception e)
      {
        Console.Error.WriteLine(e.Message);
      }
    }

    public void ReadVariables(Dictionary<string, Variable> variables)
    {
      // Opens no connection at all when none of the given names has an alias.
      if(!variables.Keys.Any(v => _variableAliases.ContainsKey(v)))
        return;

      using (var stream = new TcpClient(_hostName, _port).GetStream())
      {
        // A single connection serves all reads: each read request waits for its one reply before
        // the next is sent. The stored value is an int when the reply is numeric and a string
        // otherwise.
        foreach (var name in variables.Keys)
        {
          var alias = name;
          try
          {
            alias = _variableAliases[alias];
          }
          catch(KeyNotFoundException) { continue; }

          var cmd = new Command(Command.Type.Read, alias).RawData;

          // Send the message to the exam executor
          stream.Write(cmd, 0, cmd.Length);

          // Receive the response from the exam executor
          var data = new byte[1024];
          int bytes = stream.Read(data, 0, data.Length);
          var response = new Response(data, bytes);
          variables[name].Value = response.Payload;
        }
      }
    }

    /// <summary>
    /// Sends "write &lt;alias&gt; &lt;value&gt;" for each aliased variable on one connection, with
    /// the value formatted by string.Format. Each reply is read into the command buffer and
    /// printed.
    /// </summary>
    public void WriteVariables(Dictionary<string, Variable> variables)
    {
      if(!variables.Keys.Any(v => _variableAliases.ContainsKey(v)))
        return;

      using (var stream = new TcpClient(_hostName, _port).GetStream())
      {
        foreach (var kvp in variables)
        {
          var alias = kvp.Key;
          try
          {
            alias = _variableAliases[alias];
          }
          catch(KeyNotFoundException) { continue; }

          var cmd = new Command(Command.Type.Write, string.Format("{0} {1}", alias, kvp.Value)).RawData;

          // Send the message to the exam executor
          stream.Write(cmd, 0, cmd.Length);

          // Receive the response from the exam executor
          int bytes = stream.Read(cmd, 0, cmd.Length);
          var response = new Response(cmd, bytes);
          Console.WriteLine(string.Format("Received: {0}.", response.Payload));
        }
      }
    }

    private sealed class Command
    {
      public enum Type
      {
        Load,
        Acknowledge,
        Execute,
        Failure,
        Read,
        Write,
        Stop
      }

      public readonly byte[] RawData;

      /// <summary>
      /// Type Read with payload "x" gives "read x". A null or empty payload gives only the type
      /// name, such as "load".
      /// </summary>
      public Command(Type type, string payload = null)
      {
        RawData = Encoding.ASCII.GetBytes
        (
          type.ToString().ToLower() +
          (!string.IsNullOrEmpty(payload) ? " " : string.Empty) +
          payload
        );
      }
    }

    private sealed class Response
    {
      public enum Type
      {
        End,
        Value,
        Text
      }

      public readonly Type ResponseType;
      public readonly dynamic Payload;

      /// <summary>
      /// A byte count of -1 decodes the whole array. "end" in any letter case gives End with a null
      /// payload. "42" gives Value with the int 42, and "ok" gives Text with the string.
      /// </summary>
      public Response(byte[] rawData, int bytes = -1)
      {
        if(bytes == -1)
          bytes = rawData.Length;

        var value = Encoding.ASCII.GetString(rawData, 0, bytes);
        ResponseType = Type.End;
        if (string.Equals(value, Type.End.ToString(), StringComparison.CurrentCultureIgnoreCase))
          return;

        ResponseType = Type.Text;
        int processed;

        if (int.TryParse(value, out processed))
        {
          ResponseType = Type.Value;
          Payload = processed;
        }
        else
          Payload = value;
      }
    }
  }
}
