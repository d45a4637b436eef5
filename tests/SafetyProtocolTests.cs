/*
 * Checks the frame layer in Utils and the Message item layout: a packed frame unpacks to its
 * timestamp and payload and returns trailing bytes, a wrong type, a flipped bit or the other seed
 * is refused, and mixed plain and complemented items parse back to their values.
 */
using System;
using System.Linq;
using SafetyProtocol;
using Xunit;

namespace NorvaNo.Tests
{
    public class SafetyProtocolTests
    {
        private static readonly byte[] Payload = { 1, 2, 3, 250 };
        private static readonly Timestamp Sent = new Timestamp(new DateTime(2026, 12, 13, 10, 20, 30));

        private static byte[] pack(byte type, uint seed)
        {
            byte[] frame;
            // The frame comes back through the out parameter, and the seed enters its check, so
            // unpacking needs the same seed.
            Utils.packMessage(Payload, new TypeID(type), Sent, seed, out frame);
            return frame;
        }

        [Fact]
        public void PackedFrameUnpacksToItsContentAndReturnsTheFollowingBytes()
        {
            // Two extra bytes follow the frame so the test can see unpackMessage return them as
            // rest.
            byte[] stream = pack(0xB2, 0xFFFFFFFF).Concat(new byte[] { 9, 8 }).ToArray();

            Timestamp timestamp;
            byte[] payload, rest;
            Utils.unpackMessage(stream, new TypeID(0xB2), out timestamp, 0xFFFFFFFF, out payload, out rest);

            Assert.Equal(Sent, timestamp);
            Assert.Equal(Payload, payload);
            Assert.Equal(new byte[] { 9, 8 }, rest);
        }

        [Fact]
        public void WrongTypeFlippedComplementAndWrongCheckWordAreRefused()
        {
            Timestamp timestamp;
            byte[] payload, rest;
            // A type mismatch throws SafetyProtocolTranslationException, unlike the consistency
            // failures below.
            Assert.Throws<SafetyProtocolTranslationException>(() =>
                Utils.unpackMessage(pack(0xB2, 0), new TypeID(0xB3), out timestamp, 0, out payload, out rest));

            byte[] flipped = pack(0xB2, 0);
            // Flipping the lowest bit of byte 1 breaks the frame's consistency check.
            flipped[1] ^= 0x01;
            Assert.Throws<SafetyProtocolNoConsistencyException>(() =>
                Utils.unpackMessage(flipped, new TypeID(0xB2), out timestamp, 0, out payload, out rest));

            // A frame packed from seed 0 does not check against the other direction's seed.
            Assert.Throws<SafetyProtocolNoConsistencyException>(() =>
                Utils.unpackMessage(pack(0xB2, 0), new TypeID(0xB2), out timestamp, 0xFFFFFFFF, out payload, out rest));
        }

        [Fact]
        public void MessageOfPlainAndComplementedItemsParsesBackToItsValues()
        {
            Message message = new Message(new MessageItem(new TypeIDMessageSubBlock()), new MessageItemComplemented(new LengthMessageSubBlock()));
            // 70000 is above 65535, so the length does not fit in 16 bits, and the trailing 7 must
            // come back as rest.
            byte[] bytes = message.toArray(new TypeID(0x62), new Length(70000)).Concat(new byte[] { 7 }).ToArray();

            object[] values;
            // A separately built Message parses the bytes, so parsing depends only on the item
            // layout, not on the instance that wrote them.
            byte[] rest = new Message(new MessageItem(new TypeIDMessageSubBlock()), new MessageItemComplemented(new LengthMessageSubBlock())).parse(bytes, out values);

            Assert.Equal(new TypeID(0x62), values[0]);
            Assert.Equal(70000, ((Length)values[1]).getLength());
            Assert.Equal(new byte[] { 7 }, rest);
        }
    }
}
