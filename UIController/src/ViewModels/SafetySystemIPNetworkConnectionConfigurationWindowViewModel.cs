using System.Collections.Generic;
using System.Net;
using GalaSoft.MvvmLight;
using SafetySystemModel;

namespace UIController.ViewModels
{
    /// <summary>
    /// The network settings of the connected system as the window edits them: the four bytes of
    /// the address and of the mask (lists, whose typed indexer lets a binding convert the text),
    /// the DHCP switch and the host name.
    /// </summary>
    public class SafetySystemIPNetworkConnectionConfigurationWindowViewModel : ViewModelBase
    {
        public List<byte> IPAddressBytes { get; private set; } = new List<byte>(new byte[4]);

        public List<byte> IPAddressMaskBytes { get; private set; } = new List<byte>(new byte[4]);

        public bool DHCPEnable { get; set; }

        public string Hostname { get; set; }

        /// <summary>
        /// Set with the configuration read from the device; read back as the edited one.
        /// </summary>
        public SafetySystemIPNetworkConnectionConfiguration SafetySystemIPNetworkConnectionConfiguration
        {
            get { return new SafetySystemIPNetworkConnectionConfiguration(new IPAddress(IPAddressBytes.ToArray()), new IPAddress(IPAddressMaskBytes.ToArray()), new Hostname(Hostname), DHCPEnable); }
            set
            {
                IPAddressBytes = new List<byte>(value.IPAddress.GetAddressBytes());
                IPAddressMaskBytes = new List<byte>(value.IPAddressMask.GetAddressBytes());
                DHCPEnable = value.DHCPEnable;
                Hostname = value.Hostname.getHostname();
                RaisePropertyChanged("IPAddressBytes");
                RaisePropertyChanged("IPAddressMaskBytes");
                RaisePropertyChanged("DHCPEnable");
                RaisePropertyChanged("Hostname");
            }
        }
    }
}
