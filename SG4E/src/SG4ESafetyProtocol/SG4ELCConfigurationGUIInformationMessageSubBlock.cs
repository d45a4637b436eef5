/*
 * Converts GUI configuration information to and from a block of 13 bytes. The first 8 bytes are
 * the programming date as DateTime.ToBinary output. Next comes one byte for the programming user
 * type, then four software version bytes. Parse and toArray keep the same field order. Both accept
 * only the MANUFACTURER, INTEGRATOR and MAINTAINER user types and throw
 * SafetyProtocolTranslationException for any other value. The reduced variant in this namespace
 * drops the version bytes and encodes the date differently.
 */
using SafetySystemModel;
using System;
using System.IO;
namespace SG4E.SG4ESafetyProtocol
{
    public class SG4ELCConfigurationGUIInformationMessageSubBlock : SafetyProtocol.MessageSubBlock
    {

        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            // FromBinary reverses ToBinary, so the DateTime kind written by toArray is restored
            // along with the ticks.
            DateTime guiDateTime = DateTime.FromBinary(reader.ReadInt64());
            User programmingUser = null;
            // The user byte is compared against the UserType values cast to byte, so the wire
            // codes follow the enum's numeric values.
            byte user = reader.ReadByte();
            switch (user)
            {
                case (byte)UserType.MANUFACTURER:
                    {
                        programmingUser = new User(UserType.MANUFACTURER);
                        break;
                    }
                case (byte)UserType.INTEGRATOR:
                    {
                        programmingUser = new User(UserType.INTEGRATOR);
                        break;
                    }
                case (byte)UserType.MAINTAINER:
                    {
                        programmingUser = new User(UserType.MAINTAINER);
                        break;
                    }
                // Any byte that does not match one of the three user types aborts the parse, and
                // no item is produced.
                default:
                    {
                        //error
                        throw new SafetyProtocol.SafetyProtocolTranslationException();
                    }
            }
            // Read only after the user byte, matching the write order in toArray.
            SoftwareVersion version = new SoftwareVersion(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
            item = new ConfigurationGUIInformation(programmingUser, guiDateTime, version);
            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // ToBinary packs both ticks and kind into one Int64, and BinaryWriter writes it as 8
            // bytes.
            binaryWriter.Write(((ConfigurationGUIInformation)item).getProgrammingDateTime().ToBinary());
            switch (((ConfigurationGUIInformation)item).getProgrammingUser().getUserType())
            {
                case UserType.MANUFACTURER:
                    {
                        binaryWriter.Write((byte)UserType.MANUFACTURER);
                        break;
                    }

                case UserType.INTEGRATOR:
                    {
                        binaryWriter.Write((byte)UserType.INTEGRATOR);
                        break;
                    }

                case UserType.MAINTAINER:
                    {
                        binaryWriter.Write((byte)UserType.MAINTAINER);
                        break;
                    }

                default:
                    {
                        //error
                        throw new SafetyProtocol.SafetyProtocolTranslationException();
                    }
            }
            // The four version parts are written in order first to fourth, one byte each,
            // mirroring the four ReadByte calls in Parse.
            binaryWriter.Write(((ConfigurationGUIInformation)item).getGUISoftwareVersion().getFirst());
            binaryWriter.Write(((ConfigurationGUIInformation)item).getGUISoftwareVersion().getSecond());
            binaryWriter.Write(((ConfigurationGUIInformation)item).getGUISoftwareVersion().getThird());
            binaryWriter.Write(((ConfigurationGUIInformation)item).getGUISoftwareVersion().getFourth());
            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
