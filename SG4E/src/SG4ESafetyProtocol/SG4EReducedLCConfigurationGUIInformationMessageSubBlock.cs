/*
 * Converts GUI configuration information to and from a 9-byte block: 8 bytes of date ticks
 * followed by one user-type byte, with no software version. The ticks pass through invertArray on
 * both paths, so Parse undoes what toArray wrote. User types other than MANUFACTURER, INTEGRATOR
 * and MAINTAINER throw SafetyProtocolTranslationException in either direction.
 */
using System;
using System.IO;
using SafetySystemModel;
using SafetyProtocol;

namespace SG4E.SG4ESafetyProtocol
{
    public class SG4EReducedLCConfigurationGUIInformationMessageSubBlock : SafetyProtocol.MessageSubBlock
    {

        public override byte[] Parse(byte[] sourceArray, out object item)
        {
            Stream stream = beginParse(sourceArray);
            BinaryReader reader = new BinaryReader(stream);

            //volte e' little... sigh!
            DateTime guiDateTime = new DateTime(BitConverter.ToInt64(invertArray(BitConverter.GetBytes(reader.ReadInt64())), 0));
            User programmingUser = null;
            // Read after the 8 tick bytes; this user byte is the last field in the block.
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
                default:
                    {
                        //error
                        throw new SafetyProtocol.SafetyProtocolTranslationException();
                    }
            }
            // Uses the two-argument constructor because this block carries no GUI software
            // version.
            item = new ConfigurationGUIInformation(programmingUser, guiDateTime);
            reader = null;
            return endParse(stream);
        }

        public override byte[] toArray(object item)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // Only Ticks are written, not ToBinary, so the DateTime kind is lost. Parse rebuilds
            // the date with new DateTime(ticks), which gives an Unspecified kind, and a tick value
            // outside the valid range makes that constructor throw.
            binaryWriter.Write(invertArray(BitConverter.GetBytes(((ConfigurationGUIInformation)item).getProgrammingDateTime().Ticks)));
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
            binaryWriter = null;
            memoryStream.Close();
            return memoryStream.ToArray();
        }
    }
}
