using System;

namespace SafetySystemModel
{
    /// <summary>
    /// A device serial number. The default one stands for "no device" and still has the 9
    /// characters that the protocol writes.
    /// </summary>
    public class SerialNumber
    {
        private string serialNumber;

        public SerialNumber() : this("000000000") { }

        public SerialNumber(string serialNumber)
        {
            this.serialNumber = serialNumber;
        }

        public string getSerialNumber()
        {
            return serialNumber;
        }

        public override bool Equals(object obj)
        {
            SerialNumber s = obj as SerialNumber;
            return s != null && serialNumber == s.serialNumber;
        }

        public override int GetHashCode()
        {
            return serialNumber == null ? 0 : serialNumber.GetHashCode();
        }
    }

    /// <summary>
    /// A four-part version number, compared part by part from the first.
    /// </summary>
    public class SoftwareVersion
    {
        private byte first, second, third, fourth;

        public SoftwareVersion() { }

        public SoftwareVersion(byte first, byte second, byte third, byte fourth)
        {
            this.first = first;
            this.second = second;
            this.third = third;
            this.fourth = fourth;
        }

        public byte getFirst()
        {
            return first;
        }

        public byte getSecond()
        {
            return second;
        }

        public byte getThird()
        {
            return third;
        }

        public byte getFourth()
        {
            return fourth;
        }

        private uint toNumber()
        {
            return (uint)(first << 24 | second << 16 | third << 8 | fourth);
        }

        /// <summary>
        /// True when this version comes before <paramref name="other"/>; nothing is older than a
        /// missing version.
        /// </summary>
        public bool OlderThan(SoftwareVersion other)
        {
            return other != null && toNumber() < other.toNumber();
        }

        public override bool Equals(object obj)
        {
            SoftwareVersion v = obj as SoftwareVersion;
            return v != null && toNumber() == v.toNumber();
        }

        public override int GetHashCode()
        {
            return (int)toNumber();
        }

        public override string ToString()
        {
            return first + "." + second + "." + third + "." + fourth;
        }
    }

    /// <summary>
    /// The place a safety system is installed at; the default is empty.
    /// </summary>
    public class Location
    {
        private string location;

        public Location() : this(string.Empty) { }

        public Location(string location)
        {
            this.location = location;
        }

        public string getLocation()
        {
            return location;
        }

        public override bool Equals(object obj)
        {
            Location l = obj as Location;
            return l != null && location == l.location;
        }

        public override int GetHashCode()
        {
            return location == null ? 0 : location.GetHashCode();
        }
    }

    /// <summary>
    /// The network name of a device; the default is empty.
    /// </summary>
    public class Hostname
    {
        private string hostname;

        public Hostname() : this(string.Empty) { }

        public Hostname(string hostname)
        {
            this.hostname = hostname;
        }

        public string getHostname()
        {
            return hostname;
        }

        public override bool Equals(object obj)
        {
            Hostname h = obj as Hostname;
            return h != null && hostname == h.hostname;
        }

        public override int GetHashCode()
        {
            return hostname == null ? 0 : hostname.GetHashCode();
        }
    }

    /// <summary>
    /// A six-byte hardware address, written as hex pairs joined by '-'.
    /// </summary>
    public class MACAddress
    {
        private byte[] address;

        public MACAddress(byte[] address)
        {
            this.address = address;
        }

        public byte[] getBytes()
        {
            return address;
        }

        public override string ToString()
        {
            return BitConverter.ToString(address);
        }
    }

    /// <summary>
    /// Identifies the content of one device configuration.
    /// </summary>
    public class ConfigurationID
    {
        private uint id;

        public ConfigurationID(uint id)
        {
            this.id = id;
        }

        public uint getID()
        {
            return id;
        }

        public override bool Equals(object obj)
        {
            ConfigurationID c = obj as ConfigurationID;
            return c != null && id == c.id;
        }

        public override int GetHashCode()
        {
            return (int)id;
        }
    }

    /// <summary>
    /// Identifies what was programmed into a whole safety system; the default is 0.
    /// </summary>
    public class SafetySystemProgrammingID
    {
        private uint id;

        public SafetySystemProgrammingID() { }

        public SafetySystemProgrammingID(uint id)
        {
            this.id = id;
        }

        public uint getID()
        {
            return id;
        }

        public override bool Equals(object obj)
        {
            SafetySystemProgrammingID p = obj as SafetySystemProgrammingID;
            return p != null && id == p.id;
        }

        public override int GetHashCode()
        {
            return (int)id;
        }
    }
}
