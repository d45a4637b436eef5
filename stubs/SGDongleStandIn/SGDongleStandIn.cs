// Stand-in for the SG dongle and its cascade of SG4-E light curtains: a device, which cannot be
// had here. It runs as a program (or inside the tests) and answers the driver over the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SafetyManagers.CommunicationManager.SafetyDiscovery;
using SafetyProtocol;
using SafetySystemModel;
using SG4E;
using SG4E.SG4ELightCurtainModel;
using SG4E.SG4ESafetyProtocol;
using SG4E.SGDongleModel;

namespace SGDongleStandIn
{
    /// <summary>
    /// Stand-in for the SG dongle and its cascade of SG4-E light curtains, a device that cannot be
    /// had here. It answers discovery (UDP, NetworkExplorer.DISCOVERY_PORT) and listens on 36911
    /// (commands), 36912 (dongle state) and 36910 (curtain states),
    /// answers from what the host wrote, and writes every byte through the project's own frames
    /// and sub-blocks.
    /// Options: --ip A (required), --mask M, --mac 00-11-22-33-44-55, --serial S, --hostname H, --firmware 1.2.3.4,
    /// --curtains MODEL,MODEL (none: a cloner), --lc-serials S,S, --lc-firmware 1.2.3.4,
    /// --interrupted B,B/B (the beams each curtain sees interrupted, the first being 0),
    /// --clone-onto S,S (a cloner clones each confirmed template onto the curtains of these serials).
    /// </summary>
    public class StandIn
    {
        private const uint SEED = 0xFFFFFFFF;
        private const int PUSH_PERIOD_MS = 1000;
        private const int PROGRAMMING_LOG_SIZE = 4;

        /// <summary>
        /// One curtain: the configuration it holds and the one written but not yet confirmed, each as
        /// the six values configuration, its ID, device, GUI information, location, programming ID;
        /// its password's check word; its last programmings, newest first, as pairs of configuration
        /// ID and GUI information.
        /// </summary>
        private class Curtain
        {
            public SG4ELightCurtain Device;
            public object[] Stored;
            public object[] Pending;
            public uint PasswordCRC32;
            public List<object> ProgrammingLog = new List<object>();
            public List<int> Interrupted = new List<int>();
        }

        private static readonly MessageItem ID = C(new SG4EDGLIDMessageSubBlock());
        private static readonly MessageItem LC = C(new SG4ELCIDMessageSubBlock());
        private static readonly MessageItem POS = C(new SG4ECascadePositionMessageSubBlock());
        private static readonly MessageItem ACCEPT = C(new SG4ELCConfigurationAcceptRejectMessageSubBlock());
        private static readonly MessageItem TOTAL = C(new SG4ESystemCascadeTotalNumberMessageSubBlock());
        private static readonly MessageItem OLD = C(new SG4EOldPasswordMessageSubBlock());
        private static readonly MessageItem NEW = C(new SG4ENewPasswordMessageSubBlock());
        private static readonly MessageItem[] CFG9 = { ID, LC, POS, C(new SG4ELCConfigurationMessageSubBlock()), C(new SG4ELCConfigurationIDMessageSubBlock()),
            C(new SG4ELCConfigurationDeviceInformationMessageSubBlock()), C(new SG4ELCConfigurationGUIInformationMessageSubBlock()),
            new MessageItem(new SG4ELocationMessageSubBlock()), C(new SG4ELCSafetySystemProgrammingIDMessageSubBlock()) };
        private static readonly MessageItem[] LC_STATE = { ID, LC, POS, new MessageItem(new SG4ELCStateMessageSubBlock()) };

        private readonly SGDongle dongle;
        private readonly List<Curtain> curtains = new List<Curtain>();
        private readonly List<SerialNumber> cloneOnto;
        private readonly SoftwareVersion lcFirmware;
        private SafetySystemIPNetworkConnectionConfiguration ipConfiguration;
        private uint donglePasswordCRC32;
        private readonly List<SG4EState[]> stateLog = new List<SG4EState[]>();
        private List<object[]> template = new List<object[]>();
        private List<object[]> pendingTemplate = new List<object[]>();
        private readonly List<List<object[]>> archive = new List<List<object[]>>();
        private readonly List<TcpListener> listeners = new List<TcpListener>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private UdpClient discovery;

        public StandIn(string[] args)
        {
            Dictionary<string, string> o = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                o[args[i]] = args[i + 1];
            }
            Func<string, string, string> option = (name, value) => o.ContainsKey(name) ? o[name] : value;
            Func<string, string[]> list = name => option(name, "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            IPAddress ip = IPAddress.Parse(o["--ip"]);
            IPAddress mask = IPAddress.Parse(option("--mask", "255.255.255.0"));
            SGDongleModelID dongleModel = new SGDongleModelID();
            dongle = new SGDongle(new ConfigurationDeviceInformation(), version(option("--firmware", "1.0.0.0")), dongleModel, new SerialNumber(option("--serial", "DGL000001")),
                new MACAddress(option("--mac", "00-11-22-33-44-55").Split('-').Select(b => Convert.ToByte(b, 16)).ToArray()), ip, mask, new SGDongleState(dongleModel)) { Hostname = new Hostname(option("--hostname", "")) };
            ipConfiguration = new SafetySystemIPNetworkConnectionConfiguration(ip, mask, dongle.Hostname, false);
            lcFirmware = version(option("--lc-firmware", "1.0.0.0"));
            cloneOnto = list("--clone-onto").Select(s => new SerialNumber(s)).ToList();

            string[] models = list("--curtains");
            string[] serials = list("--lc-serials");
            string[] interrupted = option("--interrupted", "").Split('/');
            for (int i = 0; i < models.Length; i++)
            {
                SG4EModelID model = SG4EModelID.AvailableModels.First(m => m.Name == models[i]);
                SerialNumber serial = new SerialNumber(i < serials.Length ? serials[i] : "LC000000" + (i + 1));
                Curtain c = new Curtain();
                c.Device = new SG4ELightCurtain(new ConfigurationDeviceInformation(serial, lcFirmware), lcFirmware, model, serial,
                    SG4ESafetySystem.getCascadePositionFromIndex(i), SG4ESafetySystem.getCascadePositionFromIndex(models.Length - 1));
                if (i < interrupted.Length)
                {
                    c.Interrupted = interrupted[i].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                }
                // As it leaves the factory: erased, by nobody, nowhere.
                apply(c, new object[] { new SG4EConfigurationBCM(model), new ConfigurationID(0), c.Device.ConfigurationProgrammingDeviceInformation,
                    new ConfigurationGUIInformation(new User(UserType.MANUFACTURER), new DateTime(), new SoftwareVersion()), new Location(), new SafetySystemProgrammingID() });
                curtains.Add(c);
            }
            record();
        }

        public static void Main(string[] args)
        {
            new StandIn(args).Start();
            Console.WriteLine("SG dongle stand-in running; Ctrl+C ends it.");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            discovery = new UdpClient();
            discovery.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            discovery.Client.Bind(new IPEndPoint(IPAddress.Any, NetworkExplorer.DISCOVERY_PORT));
            new Thread(answerDiscovery) { IsBackground = true }.Start();
            listen(36911, serveCommands);
            listen(36912, stream => push(stream, () => new[] { frame(0xA1, new Timestamp(), new Message(ID, new MessageItem(new SG4EDGLStateMessageSubBlock())), dongle.SerialNumber, dongle.getState()) }));
            listen(36910, stream => push(stream, () => curtains.Select((c, i) => frame(0x22, new Timestamp(), new Message(LC_STATE), head(i).Concat(new object[] { c.Device.getState() }).ToArray())).ToArray()));
        }

        public void Stop()
        {
            lock (this)
            {
                discovery.Close();
                listeners.ForEach(l => l.Stop());
                clients.ForEach(c => c.Close());
            }
        }

        private void listen(int port, Action<NetworkStream> serve)
        {
            TcpListener listener = new TcpListener(dongle.IPAddress, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            listeners.Add(listener);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    lock (this)
                    {
                        clients.Add(client);
                    }
                    new Thread(() =>
                    {
                        try
                        {
                            serve(client.GetStream());
                        }
                        catch (Exception)
                        {
                            // The host went away.
                        }
                        client.Close();
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Answers every discovery request, except its own, with the discovery record, from its own address.
        /// </summary>
        private void answerDiscovery()
        {
            while (true)
            {
                IPEndPoint from = null;
                try
                {
                    discovery.Receive(ref from);
                }
                catch (Exception)
                {
                    return;
                }
                if (from.Address.Equals(dongle.IPAddress))
                    continue;
                byte[] record;
                lock (this)
                {
                    record = discoveryRecord();
                }
                using (UdpClient answer = new UdpClient(new IPEndPoint(dongle.IPAddress, 0)))
                {
                    answer.Send(record, record.Length, from);
                }
            }
        }

        /// <summary>
        /// The system as discovery and connection describe it: connection, dongle identification,
        /// cascade count, then each curtain's identification and location.
        /// </summary>
        private byte[] discoveryRecord()
        {
            List<MessageItem> items = new List<MessageItem> { new MessageItem(new SG4EConnectionMessageSubBlock()), C(new SG4ESystemDGLIdentificationMessageSubBlock()), TOTAL };
            List<object> values = new List<object> { new SG4EConnection(), dongle, new SG4ESystemCascadeTotalNumber((byte)curtains.Count) };
            for (int i = 0; i < curtains.Count; i++)
            {
                items.Add(C(new SG4ESystemLCIdentificationMessageSubBlock(SG4ESafetySystem.getCascadePositionFromIndex(i), SG4ESafetySystem.getCascadePositionFromIndex(curtains.Count - 1))));
                items.Add(new MessageItem(new SG4ELocationMessageSubBlock()));
                values.Add(curtains[i].Device);
                values.Add(curtains[i].Stored[4]);
            }
            return new Message(items.ToArray()).toArray(values.ToArray());
        }

        private void push(NetworkStream stream, Func<byte[][]> frames)
        {
            while (true)
            {
                lock (this)
                {
                    foreach (byte[] f in frames())
                    {
                        stream.Write(f, 0, f.Length);
                    }
                }
                Thread.Sleep(PUSH_PERIOD_MS);
            }
        }

        private void serveCommands(NetworkStream stream)
        {
            Message header = Utils.header();
            while (true)
            {
                object[] h;
                byte[] head = read(stream, header.toArray(new TypeID(), new Length()).Length);
                header.parse(head, out h);
                byte[] request = head.Concat(read(stream, ((Length)h[1]).getLength() - head.Length)).ToArray();
                byte type = ((TypeID)h[0]).getValue();
                Timestamp timestamp;
                byte[] payload, rest;
                Utils.unpackMessage(request, new TypeID(type), out timestamp, 0, out payload, out rest);
                lock (this)
                {
                    foreach (byte[] f in answer(type, timestamp, payload))
                    {
                        stream.Write(f, 0, f.Length);
                    }
                }
            }
        }

        /// <summary>
        /// The answer frames to one request, and what the request changes.
        /// </summary>
        private IEnumerable<byte[]> answer(byte type, Timestamp t, byte[] payload)
        {
            object[] q;
            Curtain c;
            switch (type)
            {
                case 0xB2:
                    return new[] { frame(0xB3, t, new Message(ID).toArray(dongle.SerialNumber).Concat(discoveryRecord()).ToArray()) };

                case 0xB4:
                case 0xFF:
                    return one(type == 0xB4 ? (byte)0xB5 : (byte)0xEE, t, new Message(ID), dongle.SerialNumber);

                case 0x01:
                    c = curtain(payload, out q, ID, LC, POS);
                    return one(0x02, t, new Message(CFG9), q.Concat(c.Stored).ToArray());

                case 0x03:
                    c = curtain(payload, out q, CFG9);
                    // Held, an erase too, until the host accepts or rejects it.
                    c.Pending = q.Skip(3).ToArray();
                    return one(0x04, t, new Message(CFG9), q);

                case 0x05:
                    // The curtain takes the new password once the old one checks.
                    c = curtain(payload, out q, ID, LC, POS, OLD, NEW);
                    bool accepted = ((SG4ELCConfigurationPassword)q[3]).getPasswordCRC32() == c.PasswordCRC32;
                    if (accepted)
                    {
                        c.PasswordCRC32 = ((SG4ELCConfigurationPassword)q[4]).getPasswordCRC32();
                    }
                    return one(0x06, t, new Message(ID, LC, POS, ACCEPT, NEW), q[0], q[1], q[2], new SG4ELCConfigurationAcceptReject(accepted ? AcceptReject.ACCEPT : AcceptReject.REJECT), q[4]);

                case 0x10:
                    c = curtain(payload, out q, ID, LC, POS, ACCEPT);
                    if (c.Pending != null && ((SG4ELCConfigurationAcceptReject)q[3]).getAcceptReject() == AcceptReject.ACCEPT)
                    {
                        apply(c, c.Pending);
                        record();
                    }
                    c.Pending = null;
                    return one(0x11, t, new Message(ID, LC, POS, ACCEPT), q);

                case 0x30:
                    c = curtain(payload, out q, ID, LC, POS);
                    return one(0x31, t, new Message(ID, LC, POS, C(new SG4ELCTeachMessageSubBlock())), q[0], q[1], q[2], teachIn(c));

                case 0x40:
                    c = curtain(payload, out q, ID, LC, POS);
                    MessageItem[] log = Enumerable.Repeat(new[] { new MessageItem(new SG4ELCConfigurationIDMessageSubBlock()), new MessageItem(new SG4EReducedLCConfigurationGUIInformationMessageSubBlock()) }, PROGRAMMING_LOG_SIZE).SelectMany(x => x).ToArray();
                    return one(0x41, t, new Message(new[] { ID, LC, POS }.Concat(log).ToArray()), q.Concat(c.ProgrammingLog).ToArray());

                case 0x90:
                    return one(0x91, t, new Message(ID, C(new SG4EDGLConfigurationMessageSubBlock())), dongle.SerialNumber, ipConfiguration);

                case 0x92:
                    parse(payload, out q, ID, C(new SG4EDGLConfigurationMessageSubBlock()));
                    ipConfiguration = (SafetySystemIPNetworkConnectionConfiguration)q[1];
                    return one(0x93, t, new Message(ID, C(new SG4EDGLConfigurationMessageSubBlock())), q);

                case 0xC0:
                    IEnumerable<byte[]> configurations = curtains.Select((x, i) => frame(0x62, t, new Message(CFG9), head(i).Concat(x.Stored).ToArray()));
                    IEnumerable<byte[]> states = stateLog.SelectMany(entry => entry.Select((s, i) => frame(0x22, t, new Message(LC_STATE), head(i).Concat(new object[] { s }).ToArray())));
                    return with(0xC1, t, new Message(ID, new MessageItem(new SG4ELCLogMessageSubBlock())).toArray(dongle.SerialNumber, new SG4ELCLog((byte)curtains.Count, (byte)stateLog.Count)), configurations.Concat(states));

                case 0xC2:
                    stateLog.Clear();
                    return one(0xC3, t, new Message(ID), dongle.SerialNumber);

                case 0xD0:
                    SG4ELCReports reports = new SG4ELCReports(archive.Select(r => (byte)r.Count).ToArray(), (byte)archive.Count);
                    return with(0xD1, t, new Message(ID, C(new SG4ELCReportsMessageSubBlock())).toArray(dongle.SerialNumber, reports),
                        archive.SelectMany(r => r.Select(x => frame(0x04, t, new Message(CFG9), x))));

                case 0xD2:
                    archive.Clear();
                    return one(0xD3, t, new Message(ID), dongle.SerialNumber);

                case 0xD4:
                    Message packet = new Message(ID, C(new SG4ESystemCascadeCurrentNumberMessageSubBlock()), TOTAL);
                    if (template.Count == 0)
                    {
                        return one(0xD5, t, packet, dongle.SerialNumber, new SG4ESystemCascadeCurrentNumber(0), new SG4ESystemCascadeTotalNumber(0));
                    }
                    return template.Select((x, i) =>
                    {
                        byte[] nested;
                        Utils.packMessage(new Message(CFG9).toArray(x), new TypeID(0x03), t, 0, out nested);
                        return frame(0xD5, t, packet.toArray(dongle.SerialNumber, new SG4ESystemCascadeCurrentNumber((byte)i), new SG4ESystemCascadeTotalNumber((byte)template.Count)).Concat(nested).ToArray());
                    }).ToList();

                case 0xD6:
                    parse(payload, out q, CFG9);
                    if (((SG4ECascadePosition)q[2]).getCascadePosition() == SG4EConfigurationACMCommon.CascadePosition.MASTER)
                    {
                        pendingTemplate = new List<object[]>();
                    }
                    pendingTemplate.Add(q);
                    return one(0xD7, t, new Message(CFG9), q);

                case 0xD8:
                    parse(payload, out q, ID, ACCEPT, TOTAL);
                    if (((SG4ELCConfigurationAcceptReject)q[1]).getAcceptReject() == AcceptReject.ACCEPT && pendingTemplate.Count == ((SG4ESystemCascadeTotalNumber)q[2]).getValue())
                    {
                        template = pendingTemplate;
                        cloneTemplate();
                    }
                    pendingTemplate = new List<object[]>();
                    return one(0xD9, t, new Message(ID, ACCEPT, TOTAL), q);

                case 0xDA:
                    template = new List<object[]>();
                    return one(0xDB, t, new Message(ID), dongle.SerialNumber);

                case 0xDC:
                    parse(payload, out q, ID, OLD, NEW);
                    SG4ELCConfigurationPassword stored = new SG4ELCConfigurationPassword(donglePasswordCRC32);
                    if (((SG4ELCConfigurationPassword)q[1]).getPasswordCRC32() == donglePasswordCRC32)
                    {
                        donglePasswordCRC32 = ((SG4ELCConfigurationPassword)q[2]).getPasswordCRC32();
                    }
                    return one(0xDD, t, new Message(ID, OLD, NEW), q[0], stored, new SG4ELCConfigurationPassword(donglePasswordCRC32));

                default:
                    throw new SafetyProtocolTranslationException();
            }
        }

        /// <summary>
        /// The curtain at the position the request names.
        /// </summary>
        private Curtain curtain(byte[] payload, out object[] values, params MessageItem[] items)
        {
            parse(payload, out values, items);
            return curtains[(int)((SG4ECascadePosition)values[2]).getCascadePosition()];
        }

        private void apply(Curtain c, object[] configuration)
        {
            c.Stored = configuration;
            c.Device.setConfiguration((SG4EConfiguration)configuration[0]);
            ((SG4EStateCommon)c.Device.getState()).setBeams(Enumerable.Range(0, c.Device.getBeamsNumber())
                .Select(b => new SG4EBeam(c.Interrupted.Contains(b) ? Beam.BeamDigitalLevel.BEAM_OFF : Beam.BeamDigitalLevel.BEAM_ON)).ToArray());
            // A new curtain's log is full of its factory programming.
            do
            {
                c.ProgrammingLog.InsertRange(0, new[] { configuration[1], configuration[3] });
            }
            while (c.ProgrammingLog.Count < 2 * PROGRAMMING_LOG_SIZE);
            c.ProgrammingLog.RemoveRange(2 * PROGRAMMING_LOG_SIZE, c.ProgrammingLog.Count - 2 * PROGRAMMING_LOG_SIZE);
        }

        /// <summary>
        /// Records the curtains' states in the log, as the dongle does whenever they change.
        /// </summary>
        private void record()
        {
            stateLog.Add(curtains.Select(c => c.Device.getState()).ToArray());
            if (stateLog.Count > byte.MaxValue)
            {
                stateLog.RemoveAt(0);
            }
        }

        /// <summary>
        /// The zones of interrupted beams. With both end beams blocked the curtain cannot synchronise;
        /// more zones than a configuration holds is an error too.
        /// </summary>
        private TeachInResult teachIn(Curtain c)
        {
            if (c.Interrupted.Contains(0) && c.Interrupted.Contains(c.Device.getBeamsNumber() - 1))
            {
                return new SG4ETeachInErrorNoSync();
            }
            List<SG4ETeachedZone> zones = new List<SG4ETeachedZone>();
            foreach (int beam in c.Interrupted.OrderBy(b => b))
            {
                SG4ETeachedZone last = zones.LastOrDefault();
                if (last != null && last.Position + last.Size == beam)
                {
                    last.Size++;
                }
                else
                {
                    zones.Add(new SG4ETeachedZone() { Position = (ushort)beam, Size = 1 });
                }
            }
            if (zones.Count > SG4EConfigurationACMMuting.MAX_MUTING_ZONE)
            {
                return new SG4ETeachInErrorZonesNumber();
            }
            return new SG4ETeachInResultMutingBlanking(zones);
        }

        /// <summary>
        /// A cloner programs its confirmed template into the cascade it is plugged onto and keeps the
        /// report of it.
        /// </summary>
        private void cloneTemplate()
        {
            if (cloneOnto.Count != template.Count)
            {
                return;
            }
            List<ConfigurationDeviceInformation> devices = cloneOnto.Select(s => new ConfigurationDeviceInformation(s, lcFirmware)).ToList();
            SG4ECascadeReport report = new SG4ECascadeReport(new SG4ESafetySystemConfiguration(template.Select(x => (SG4EConfiguration)x[3]).ToList()),
                devices, (ConfigurationGUIInformation)template[0][6], (Location)template[0][7]);
            archive.Add(template.Select((x, i) => new object[] { dongle.SerialNumber, cloneOnto[i], x[2], x[3], x[4], devices[i], x[6], x[7], report.SafetySystemProgrammingID }).ToList());
            if (archive.Count > byte.MaxValue)
            {
                archive.RemoveAt(0);
            }
        }

        private object[] head(int index)
        {
            return new object[] { dongle.SerialNumber, curtains[index].Device.SerialNumber, new SG4ECascadePosition(SG4ESafetySystem.getCascadePositionFromIndex(index)) };
        }

        private static MessageItem C(MessageSubBlock block)
        {
            return new MessageItemComplemented(block);
        }

        private static SoftwareVersion version(string text)
        {
            byte[] parts = text.Split('.').Select(byte.Parse).ToArray();
            return new SoftwareVersion(parts[0], parts[1], parts[2], parts[3]);
        }

        private static void parse(byte[] payload, out object[] values, params MessageItem[] items)
        {
            new Message(items).parse(payload, out values);
        }

        private static byte[] frame(byte type, Timestamp t, byte[] payload)
        {
            byte[] f;
            Utils.packMessage(payload, new TypeID(type), t, SEED, out f);
            return f;
        }

        private static byte[] frame(byte type, Timestamp t, Message message, params object[] values)
        {
            return frame(type, t, message.toArray(values));
        }

        private static IEnumerable<byte[]> one(byte type, Timestamp t, Message message, params object[] values)
        {
            return new[] { frame(type, t, message, values) };
        }

        private static IEnumerable<byte[]> with(byte type, Timestamp t, byte[] payload, IEnumerable<byte[]> nested)
        {
            return new[] { frame(type, t, payload.Concat(nested.SelectMany(f => f)).ToArray()) };
        }

        private static byte[] read(NetworkStream stream, int count)
        {
            byte[] bytes = new byte[count];
            for (int done = 0; done < count; )
            {
                int n = stream.Read(bytes, done, count - done);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                done += n;
            }
            return bytes;
        }
    }
}
