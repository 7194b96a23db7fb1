using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Network.Dns
{
    /// <summary>
    /// A DNS message: the header, the questions and the resource records of the answer,
    /// authority and additional sections. GetBytes writes a query (header and questions);
    /// FromBytes reads any message, following compressed names.
    /// </summary>
    public class Message : IClientRequest
    {
        public Message()
        {
            Questions = new List<Question>();
            Answers = new List<ResourceRecord>();
            Authorities = new List<ResourceRecord>();
            Additionals = new List<ResourceRecord>();
        }

        public ushort Id { get; set; }

        public Qr QR { get; set; }

        public OpCode OpCode { get; set; }

        public ResponseCode ResponseCode { get; set; }

        public IList<Question> Questions { get; private set; }

        public IList<ResourceRecord> Answers { get; private set; }

        public IList<ResourceRecord> Authorities { get; private set; }

        public IList<ResourceRecord> Additionals { get; private set; }

        public void WriteTo(Stream stream)
        {
            var bytes = GetBytes();
            stream.Write(bytes, 0, bytes.Length);
        }

        public byte[] GetBytes()
        {
            var stream = new MemoryStream();
            WriteUShort(stream, Id);
            WriteUShort(stream, (int)QR << 15 | (int)OpCode << 11 | (int)ResponseCode);
            WriteUShort(stream, Questions.Count);
            WriteUShort(stream, 0);
            WriteUShort(stream, 0);
            WriteUShort(stream, 0);
            foreach (var question in Questions)
            {
                foreach (var label in question.Name)
                {
                    var bytes = Encoding.UTF8.GetBytes(label);
                    stream.WriteByte((byte)bytes.Length);
                    stream.Write(bytes, 0, bytes.Length);
                }
                stream.WriteByte(0);
                WriteUShort(stream, (int)question.Type);
                WriteUShort(stream, (int)question.Class);
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Reads a message; a truncated or malformed one throws.
        /// </summary>
        public static Message FromBytes(byte[] data)
        {
            var message = new Message();
            int offset = 0;
            message.Id = ReadUShort(data, ref offset);
            int flags = ReadUShort(data, ref offset);
            message.QR = (Qr)(flags >> 15);
            message.OpCode = (OpCode)(flags >> 11 & 0x0F);
            message.ResponseCode = (ResponseCode)(flags & 0x0F);
            int questions = ReadUShort(data, ref offset);
            int answers = ReadUShort(data, ref offset);
            int authorities = ReadUShort(data, ref offset);
            int additionals = ReadUShort(data, ref offset);
            for (int i = 0; i < questions; i++)
            {
                var name = ReadName(data, ref offset);
                var type = (Type)ReadUShort(data, ref offset);
                var question = new Question(name, type);
                // The top bit of the class asks for a unicast reply in multicast DNS.
                question.Class = (QClass)(ReadUShort(data, ref offset) & 0x7FFF);
                message.Questions.Add(question);
            }
            ReadRecords(data, ref offset, answers, message.Answers);
            ReadRecords(data, ref offset, authorities, message.Authorities);
            ReadRecords(data, ref offset, additionals, message.Additionals);
            return message;
        }

        private static void ReadRecords(byte[] data, ref int offset, int count, IList<ResourceRecord> records)
        {
            for (int i = 0; i < count; i++)
            {
                var record = new ResourceRecord();
                record.Name = ReadName(data, ref offset);
                record.Type = (Type)ReadUShort(data, ref offset);
                // The top bit of the class is the multicast DNS cache-flush bit.
                record.Class = (Class)(ReadUShort(data, ref offset) & 0x7FFF);
                record.Ttl = (uint)ReadUShort(data, ref offset) << 16 | ReadUShort(data, ref offset);
                int length = ReadUShort(data, ref offset);
                int end = offset + length;
                if (end > data.Length)
                {
                    throw new InvalidDataException("Record data runs past the message end");
                }
                switch (record.Type)
                {
                    case Type.PTR:
                    case Type.CNAME:
                        record.Target = ReadName(data, ref offset);
                        break;
                    case Type.SRV:
                        offset += 4; // priority and weight
                        record.Port = ReadUShort(data, ref offset);
                        record.Target = ReadName(data, ref offset);
                        break;
                    case Type.A:
                    case Type.AAAA:
                        var address = new byte[length];
                        System.Array.Copy(data, offset, address, 0, length);
                        record.Address = new IPAddress(address);
                        break;
                    case Type.TXT:
                        record.Texts = new List<string>();
                        while (offset < end)
                        {
                            int textLength = data[offset++];
                            record.Texts.Add(Encoding.UTF8.GetString(data, offset, textLength));
                            offset += textLength;
                        }
                        break;
                }
                offset = end;
                records.Add(record);
            }
        }

        /// <summary>
        /// Reads a name at offset and moves offset past it. A label length with the two top bits
        /// set is a pointer to the rest of the name elsewhere in the message.
        /// </summary>
        private static DomainName ReadName(byte[] data, ref int offset)
        {
            var name = new DomainName();
            int position = offset;
            int jumps = 0;
            while (data[position] != 0)
            {
                int length = data[position];
                if ((length & 0xC0) == 0xC0)
                {
                    if (jumps++ == 0)
                    {
                        offset = position + 2;
                    }
                    else if (jumps > 64)
                    {
                        throw new InvalidDataException("Compressed name loops");
                    }
                    position = (length & 0x3F) << 8 | data[position + 1];
                    continue;
                }
                name.Add(Encoding.UTF8.GetString(data, position + 1, length));
                position += length + 1;
            }
            if (jumps == 0)
            {
                offset = position + 1;
            }
            return name;
        }

        private static ushort ReadUShort(byte[] data, ref int offset)
        {
            if (offset + 2 > data.Length)
            {
                throw new InvalidDataException("Message is truncated");
            }
            offset += 2;
            return (ushort)(data[offset - 2] << 8 | data[offset - 1]);
        }

        private static void WriteUShort(Stream stream, int value)
        {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }
}
