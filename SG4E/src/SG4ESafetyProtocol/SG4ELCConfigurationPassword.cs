using Utilities;
using System;
using System.Text;

namespace SG4E.SG4ESafetyProtocol
{
    /// <summary>
    /// <see cref="SG4ELCConfigurationPassword"/> class.
    /// This class represents the structural element of the configuration password
    /// </summary>
    public class SG4ELCConfigurationPassword
    {
        public const UInt32 SEED_PASSWORD = 0xFFFFFFFF;
        private string _Password;
        private UInt32 _PasswordCRC32;

        // Used mainly by DB to read the blank password from DB which is encoded differently 
        public SG4ELCConfigurationPassword(string password)
        {
            //try to decode
            if (password != null && password.ToLower().StartsWith("0x") && password.Length == 10)
            {
                try
                {
                    _PasswordCRC32 = Convert.ToUInt32(password.Substring(2), 16);
                }
                catch
                {
                    _Password = password;
                }
            }
            else
            {
                _Password = password;
            }
        }

        public SG4ELCConfigurationPassword(UInt32 passwordCRC32)
        {
            _PasswordCRC32 = passwordCRC32;
        }

        public UInt32 getPasswordCRC32()
        {
            if (_Password != null && _Password != String.Empty)
            {
                return CRC32Calculator.EvaluateCRC32(Encoding.Default.GetBytes(_Password), SEED_PASSWORD);
            }
            return _PasswordCRC32;
        }
    }
}
