// Stands in for NI VeriStand's .NET client API (NationalInstruments.VeriStand.ClientAPI): channel values are kept in memory.
using System.Collections.Generic;

namespace NationalInstruments.VeriStand.ClientAPI
{
    public class Factory
    {
        public IWorkspace2 GetIWorkspace2(string gatewayIP)
        {
            return new Workspace();
        }
    }

    public interface IWorkspace2
    {
        void GetSingleChannelValue(string channel, out double value);
        void SetSingleChannelValue(string channel, double value);
        void DisconnectFromSystem(string password, bool undeploySystemDefinition);
    }

    internal class Workspace : IWorkspace2
    {
        private static readonly Dictionary<string, double> Channels = new Dictionary<string, double>();

        public void GetSingleChannelValue(string channel, out double value)
        {
            Channels.TryGetValue(channel, out value);
        }

        public void SetSingleChannelValue(string channel, double value)
        {
            Channels[channel] = value;
        }

        /// <summary>
        /// Does nothing in this stub; the real client disconnects from the gateway and can undeploy
        /// the system definition.
        /// </summary>
        public void DisconnectFromSystem(string password, bool undeploySystemDefinition)
        {
        }
    }
}
