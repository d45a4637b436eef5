using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using SafetyManagers.DeviceManager;
using SafetyManagers.DeviceManager.Driver;
using SafetySystemModel;

namespace SafetyManagers.CommunicationManager.SafetyDiscovery
{
    /// <summary>
    /// The states of the discovery.
    /// </summary>
    public enum DISCOVERY_STATE
    {
        RUNNING,
        PAUSED,
        STOPPED
    }

    /// <summary>
    /// A change of the discovery's state, or an error (then <see cref="Error"/> is set) while it runs.
    /// </summary>
    public class DiscoveryStateEventArgs : EventArgs
    {
        public DiscoveryStateEventArgs(DISCOVERY_STATE state, Exception error)
        {
            State = state;
            Error = error;
        }

        public DISCOVERY_STATE State { get; private set; }

        public Exception Error { get; private set; }
    }

    /// <summary>
    /// The list of the systems found on the network has changed.
    /// </summary>
    public class DiscoveryListEventArgs : EventArgs
    {
    }

    /// <summary>
    /// <see cref="NetworkExplorer"/> class.
    /// Finds the safety systems on the network: each round broadcasts an empty UDP request on every up,
    /// non-loopback IPv4 interface to <see cref="DISCOVERY_PORT"/>; every network adapter answers with
    /// its discovery record, which a plug-in's driver turns into a safety system. The list holds the
    /// systems that answered the last round.
    /// </summary>
    public class NetworkExplorer
    {
        /// <summary>
        /// The UDP port the network adapters answer discovery on.
        /// </summary>
        public const int DISCOVERY_PORT = 36909;
        private const int ANSWER_TIME = 1000;
        private const int ROUND_PERIOD = 2000;

        private readonly ObservableCollection<SafetySystem> safetySystems;
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly AutoResetEvent request = new AutoResetEvent(false);
        private Dictionary<string, SafetySystem> found = new Dictionary<string, SafetySystem>();
        private DISCOVERY_STATE state = DISCOVERY_STATE.STOPPED;
        private Thread thread;

        public event EventHandler<DiscoveryListEventArgs> DiscoveryListUpdated;
        public event EventHandler<DiscoveryStateEventArgs> DiscoveryStateUpdated;

        /// <summary>
        /// The explorer keeps the found systems in the given list, changed on the thread that made the explorer when that thread has a synchronization context (the dispatcher's).
        /// </summary>
        internal NetworkExplorer(ObservableCollection<SafetySystem> safetySystems)
        {
            this.safetySystems = safetySystems;
        }

        internal void restart()
        {
            lock (this)
            {
                // The list starts again: the next round lists what answers as new, so whoever
                // listens now hears of it.
                found = new Dictionary<string, SafetySystem>();
                post(() => safetySystems.Clear());
                setState(DISCOVERY_STATE.RUNNING, null);
                if (thread == null)
                {
                    thread = new Thread(run) { IsBackground = true, Name = "Discovery" };
                    thread.Start();
                }
            }
            request.Set();
        }

        internal void pause()
        {
            lock (this)
            {
                setState(DISCOVERY_STATE.PAUSED, null);
            }
        }

        /// <summary>
        /// Stops the discovery; false if its thread did not end in time.
        /// </summary>
        internal bool stop()
        {
            Thread running;
            lock (this)
            {
                setState(DISCOVERY_STATE.STOPPED, null);
                running = thread;
            }
            request.Set();
            return running == null || running.Join(ANSWER_TIME * 3);
        }

        /// <summary>
        /// Runs a round now, if the discovery is running.
        /// </summary>
        internal void sendRequest()
        {
            request.Set();
        }

        private void setState(DISCOVERY_STATE newState, Exception error)
        {
            state = newState;
            post(() => { if (DiscoveryStateUpdated != null) DiscoveryStateUpdated(this, new DiscoveryStateEventArgs(newState, error)); });
        }

        private void post(Action action)
        {
            if (context != null)
            {
                context.Post(o => action(), null);
            }
            else
            {
                action();
            }
        }

        private void run()
        {
            while (true)
            {
                lock (this)
                {
                    if (state == DISCOVERY_STATE.STOPPED)
                    {
                        thread = null;
                        return;
                    }
                }
                if (state == DISCOVERY_STATE.RUNNING)
                {
                    try
                    {
                        update(explore());
                    }
                    catch (Exception e)
                    {
                        LogManager.Instance.volatileLog("Discovery: " + e.Message);
                        post(() => { if (DiscoveryStateUpdated != null) DiscoveryStateUpdated(this, new DiscoveryStateEventArgs(state, e)); });
                    }
                }
                request.WaitOne(ROUND_PERIOD);
            }
        }

        /// <summary>
        /// One round: the request on every interface, then the answers that arrive within the answer time, keyed by their bytes.
        /// </summary>
        private Dictionary<string, SafetySystem> explore()
        {
            Dictionary<string, SafetySystem> answers = new Dictionary<string, SafetySystem>();
            List<UdpClient> clients = new List<UdpClient>();
            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        continue;
                    foreach (UnicastIPAddressInformation infoAddress in ni.GetIPProperties().UnicastAddresses)
                    {
                        if (infoAddress.Address.AddressFamily != AddressFamily.InterNetwork)
                            continue;
                        UdpClient client = new UdpClient(new IPEndPoint(infoAddress.Address, 0));
                        clients.Add(client);
                        client.EnableBroadcast = true;
                        client.Send(new byte[0], 0, new IPEndPoint(IPAddress.Broadcast, DISCOVERY_PORT));
                    }
                }
                DateTime end = DateTime.Now.AddMilliseconds(ANSWER_TIME);
                while (clients.Count != 0 && DateTime.Now < end)
                {
                    List<Socket> ready = clients.Select(c => c.Client).ToList();
                    Socket.Select(ready, null, null, 100000);
                    foreach (Socket socket in ready)
                    {
                        byte[] buffer = new byte[socket.Available];
                        int length = socket.Receive(buffer);
                        add(answers, buffer.Take(length).ToArray(), ((IPEndPoint)socket.LocalEndPoint).Address);
                    }
                }
            }
            finally
            {
                clients.ForEach(c => c.Close());
            }
            return answers;
        }

        /// <summary>
        /// Adds the system of a record, read by the first driver that knows it; a system already listed through the same local address is kept as it is.
        /// </summary>
        private void add(Dictionary<string, SafetySystem> answers, byte[] record, IPAddress networkBoard)
        {
            string key = BitConverter.ToString(record);
            if (answers.ContainsKey(key))
                return;
            if (found.ContainsKey(key) && networkBoard.Equals(found[key].NetworkBoard))
            {
                answers[key] = found[key];
                return;
            }
            foreach (ISafetyDriver driver in CSafetyDeviceManager.Instance.getDrivers())
            {
                try
                {
                    SafetySystem system = driver.parseSafetySystem(record);
                    system.NetworkBoard = networkBoard;
                    answers[key] = system;
                    return;
                }
                catch (Exception)
                {
                }
            }
        }

        private void update(Dictionary<string, SafetySystem> answers)
        {
            if (answers.Keys.OrderBy(k => k).SequenceEqual(found.Keys.OrderBy(k => k)))
                return;
            found = answers;
            List<SafetySystem> systems = answers.Values.ToList();
            post(() =>
            {
                foreach (SafetySystem gone in safetySystems.Except(systems).ToList())
                    safetySystems.Remove(gone);
                foreach (SafetySystem system in systems.Except(safetySystems).ToList())
                    safetySystems.Add(system);
                if (DiscoveryListUpdated != null)
                    DiscoveryListUpdated(this, new DiscoveryListEventArgs());
            });
        }
    }
}
