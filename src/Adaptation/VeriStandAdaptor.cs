/*
 * Links the test runtime to a VeriStand gateway behind IAdaptor, matching model variables to
 * channels of the same name. InitializeConnection has to come first, because every other call
 * apart from Execute and Failure goes through the workspace it sets. ReadVariables fetches only
 * the names given to the constructor, whereas WriteVariables sends every entry of the dictionary
 * it receives.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.VeriStand.ClientAPI;

namespace TASysTest.Adaptation
{
    public sealed class VeriStandAdaptor : IAdaptor
    {
        private readonly string _host;
        private readonly string[] _varNames;
        private IWorkspace2 _workspace;

        public VeriStandAdaptor(string host, string[] varNames)
        {
            _host = host;
            _varNames = varNames;
        }

        public void InitializeConnection()
        {
            _workspace = new Factory().GetIWorkspace2(_host);
        }

        public void FinalizeConnection()
        {
            _workspace.DisconnectFromSystem("", false);
        }

        public int Execute(string method)
        {
            throw new NotSupportedException("VeriStand has no methods to call: " + method);
        }

        public void Failure(string message)
        {
            Console.WriteLine(message);
        }

        public void ReadVariables(Dictionary<string, Variable> variables)
        {
            foreach (var name in _varNames)
            {
                double value;
                _workspace.GetSingleChannelValue(name, out value);
                // The channel's double is truncated toward zero, so 2.9 becomes 2, and a name
                // absent from the dictionary throws KeyNotFoundException.
                variables[name].Value = (int)value;
            }
        }

        public void WriteVariables(Dictionary<string, Variable> variables)
        {
            foreach (var kvp in variables)
                _workspace.SetSingleChannelValue(kvp.Key, kvp.Value.Value);
        }
    }
}
