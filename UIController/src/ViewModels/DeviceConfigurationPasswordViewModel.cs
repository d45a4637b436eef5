/*
 * Backs the device configuration password dialog. It shows a CRC32 of the typed old password,
 * seeded with the value given to the constructor. That CRC is computed by reading the password as
 * a 4-byte hex number when it has the form 0x plus eight digits, and from its text bytes
 * otherwise. It keeps the old- and new-password inputs in step with the erase-configuration mode.
 * It also collects distinct SSPIDs for a compact display string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GalaSoft.MvvmLight;
using Localization;
using SafetyManagers;
using Utilities;

namespace UIController.ViewModels
{
    public class DeviceConfigurationPasswordViewModel : ViewModelBase
   {
       
         
                /// <summary>
                /// The seed given to every CRC32Calculator.EvaluateCRC32 call, so the same password
                /// gives different CRCs under different seeds.
                /// </summary>
                private uint _SeedPassword;
       
         
                /// <summary>
                /// The starting values agree with the erase dialog: erase is on, so only the old
                /// password is editable.
                /// </summary>
                private bool _IsOldPasswordEnabled = true;
       
         
                private bool _IsNewPasswordEnabled = false;
       
         
                private bool _IsEraseConfigurationDialog = true;
        
            
                    /// <summary>
                    /// Holds distinct values in the order they were first added; AddSSPID drops
                    /// duplicates.
                    /// </summary>
                    private List<uint> _SSPIDs = new List<uint>();
                
         
                private string _OldPassword = string.Empty;
       
         
                private string _NewPassword = string.Empty;
       
         
                private bool _AllBCM = true;
        
        public DeviceConfigurationPasswordViewModel(uint seedPassword)
        {
            this._SeedPassword = seedPassword;
            this.RaisePropertyChanged("IsCRCViewerEnabled");
        }

        /// <summary>
        /// Read from settings on every get. A null setting gives false, and text that is not a
        /// boolean throws FormatException.
        /// </summary>
        public bool IsCRCViewerEnabled
        {
            get 
            {
                return Convert.ToBoolean(SettingsManager.Current.GetValue("EnablePswWindowCRCViewer"));
            }
        }

        public string OldPassword
        {
            get { return _OldPassword; }
            set 
            { 
                _OldPassword = value;
                // OldPasswordCRC32 is derived from this field, so it is raised too and any bound
                // CRC display recomputes.
                this.RaisePropertyChanged("OldPassword");
                this.RaisePropertyChanged("OldPasswordCRC32");
            }
        }

        public string NewPassword
        {
            get { return _NewPassword; }
            set 
            { 
                _NewPassword = value;
                this.RaisePropertyChanged("NewPassword");
                this.RaisePropertyChanged("NewPasswordCRC32");
            }
        }

        /// <summary>
        /// An empty password gives an empty string; any other input gives "0x" followed by eight
        /// uppercase hex digits.
        /// </summary>
        public string OldPasswordCRC32
        {
            get 
            {
                if (this._OldPassword != String.Empty)
                {
                    // Password as hex 0x00000000
                    if (this._OldPassword.ToLower().StartsWith("0x") && this._OldPassword.Length == 10)
                    {
                        try
                        {
                            // For input 0x1234ABCD this parses "1234ABCD" as 0x1234ABCD. On a
                            // little-endian machine GetBytes gives CD AB 34 12 00 00 00 00, and
                            // the loop below adds bytes[3] down to bytes[0]. The result is 12 34
                            // AB CD, the number's big-endian four bytes.
                            long value = Convert.ToInt64(this._OldPassword.Substring(2), 16);
                            List<byte> data = new List<byte>();
                            byte[] bytes = BitConverter.GetBytes(value);
                            for (int i = 3; i >= 0; i--)
                            {
                                data.Add(bytes[i]);
                            }
                            // A 10-character value such as 0xZZZZZZZZ fails to parse. The empty
                            // catch then sends it to the string CRC below.
                            uint crc = CRC32Calculator.EvaluateCRC32(data.ToArray(), this._SeedPassword);
                            return "0x" + crc.ToString("X8");
                        }
                        catch
                        {
                            // Not hex: taken as a string below, as the device password takes it.
                        }
                    }
                    // Password as string
                    uint stringCrc = CRC32Calculator.EvaluateCRC32(Encoding.Default.GetBytes(this._OldPassword), this._SeedPassword);
                    // The string path uses Encoding.Default, so the bytes, and with them the CRC,
                    // depend on the system's default encoding.
                    return "0x" + stringCrc.ToString("X8");
                }
                return string.Empty;
            }
        }
        public string NewPasswordCRC32
        {
            get
            {
                return string.Empty;
            }
        }

        public bool IsAllBCM
        {
            get { return _AllBCM; }
            set { _AllBCM = value; }
        }

        public bool IsOldPasswordEnabled
        {
            get { return _IsOldPasswordEnabled; }
            set 
            { 
                _IsOldPasswordEnabled = value;
                this.RaisePropertyChanged("IsOldPasswordEnabled");
            }
        }

        public bool IsNewPasswordEnabled
        {
            get { return _IsNewPasswordEnabled; }
            set 
            { 
                _IsNewPasswordEnabled = value;
                this.RaisePropertyChanged("IsNewPasswordEnabled");
            }
        }

        public bool IsEraseConfigurationDialog
        {
            get { return _IsEraseConfigurationDialog; }
            set 
            { 
                _IsEraseConfigurationDialog = value;
                this.RaisePropertyChanged("IsEraseConfigurationDialog");
                // Setting the erase mode also updates IsNewPasswordEnabled to its opposite: erase
                // on disables new-password entry, and erase off enables it.
                this.IsNewPasswordEnabled = !this._IsEraseConfigurationDialog;
            }
        }

        /// <summary>
        /// Adding an SSPID already in the list changes nothing, so the count shown by SSPIDView
        /// counts distinct IDs.
        /// </summary>
        public void AddSSPID(uint sspid)
        {
            if (!this._SSPIDs.Contains(sspid))
            {
                this._SSPIDs.Add(sspid);
            }
        }

        public string SSPIDView
        {
            get
            {
                // For IDs 0x1A, 0x2B and 0x3C this yields "0x0000001A (+2)". Only the first ID is
                // shown in eight hex digits, followed by how many others exist. No IDs gives an
                // empty string.
                if (this._SSPIDs.Count > 0)
                {
                    string sspid = this._SSPIDs[0].ToString("X8");
                    if (this._SSPIDs.Count > 1)
                        sspid += " (+" + (this._SSPIDs.Count - 1).ToString() + ")";
                    return "0x" + sspid;
                }
                return String.Empty;
            }
        }
        

    }
}
