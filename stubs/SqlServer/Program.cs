// Stand-in for SQL Server, which can't run on these machines. It speaks the part of TDS that
// System.Data.SqlClient uses under Mono (no TLS, no authentication) and hands the work on to
// PostgreSQL through Npgsql: a SQL batch runs as it is; an RPC of procedure P with @a, @b runs as
// SELECT * FROM P("a" => .., "b" => ..). A function returning refcursor gives a result set for each
// cursor, an integer result becomes the procedure's return status, a void one gives nothing, any
// other result is a result set. A PostgreSQL error comes back as an ERROR token.
// Settings: SqlServer [port, default 14330] [PostgreSQL connection string].
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
string pg = args.Length > 1 ? args[1] : "Host=127.0.0.1;Username=callscript;Password=callscript;Database=callscript";
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1,{port}");
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new Session(client, pg).Run()) { IsBackground = true }.Start();
}

class Session
{
    private readonly TcpClient _client;
    private readonly NetworkStream _net;
    private readonly NpgsqlConnection _db;
    private readonly MemoryStream _out = new MemoryStream();
    private readonly BinaryWriter _w;

    public Session(TcpClient client, string pg)
    {
        _client = client;
        _net = client.GetStream();
        _db = new NpgsqlConnection(pg);
        _w = new BinaryWriter(_out);
    }

    public void Run()
    {
        try
        {
            using (_client)
            using (_db)
            {
                while (Read(out byte type) is byte[] msg)
                {
                    try
                    {
                        // Only these four packet types get tokens. Any other, such as an attention
                        // (cancel) packet, gets an empty reply packet, whereas SQL Server answers
                        // an attention with a DONE carrying the attention flag.
                        switch (type)
                        {
                            case 0x12: PreLogin(); break;
                            // The login packet is not read: any user, password and database are
                            // accepted, and the session works on the database of the PostgreSQL
                            // connection string. SQL Server would check the login and switch to
                            // the database it names.
                            case 0x10: _db.Open(); Login(); break;
                            case 0x01: Batch(msg); break;
                            case 0x03: Rpc(msg); break;
                        }
                    }
                    catch (Exception e)
                    {
                        _out.SetLength(0);
                        Error(e);
                        Done(type == 0x03 ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
                    }
                    Send();
                }
            }
        }
        catch (IOException) { }
    }

    #region packets
    private byte[] Read(out byte type)
    {
        var body = new MemoryStream();
        type = 0;
        while (ReadExact(8) is byte[] head)
        {
            type = head[0];
            var part = ReadExact((head[2] << 8 | head[3]) - 8);
            if (part == null) break;
            body.Write(part);
            if ((head[1] & 0x01) != 0) return body.ToArray();
        }
        return null;
    }

    private byte[] ReadExact(int count)
    {
        var buf = new byte[count];
        for (int done = 0, n; done < count; done += n)
        {
            if ((n = _net.Read(buf, done, count - done)) == 0) return null;
        }
        return buf;
    }

    private void Send()
    {
        var data = _out.ToArray();
        _out.SetLength(0);
        const int size = 4088;
        byte id = 1;
        for (int pos = 0; pos < data.Length || pos == 0; pos += size)
        {
            int len = Math.Min(size, data.Length - pos);
            bool last = pos + len >= data.Length;
            _net.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0, id++, 0 });
            _net.Write(data, pos, len);
            if (last) break;
        }
    }
    #endregion packets

    #region requests
    private void PreLogin()
    {
        // VERSION, ENCRYPTION = 2 (not supported), INSTOPT, MARS, terminator
        byte[] opts = { 0, 1, 2, 4 };
        byte[][] vals = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
        int offset = opts.Length * 5 + 1;
        for (int i = 0; i < opts.Length; offset += vals[i++].Length)
        {
            _w.Write(opts[i]);
            _w.Write(new[] { (byte)(offset >> 8), (byte)offset, (byte)0, (byte)vals[i].Length });
        }
        _w.Write((byte)0xFF);
        foreach (var v in vals) _w.Write(v);
    }

    private void Login()
    {
        // ENVCHANGE of the collation, LOGINACK (TDS 7.4), DONE
        _w.Write((byte)0xE3); _w.Write((ushort)8); _w.Write((byte)7);
        _w.Write((byte)5); _w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); _w.Write((byte)0);
        const string name = "SqlServer stand-in";
        _w.Write((byte)0xAD); _w.Write((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
        _w.Write((byte)1); _w.Write(new byte[] { 0x74, 0, 0, 0x04 });
        BVarchar(name); _w.Write(new byte[] { 15, 0, 0, 0 });
        Done(0xFD, 0, 0, 0);
    }

    private void Batch(byte[] msg)
    {
        int start = BitConverter.ToInt32(msg, 0);
        using var cmd = new NpgsqlCommand(Encoding.Unicode.GetString(msg, start, msg.Length - start), _db);
        using (var reader = cmd.ExecuteReader())
        {
            Results(reader, 0xFD);
        }
        Done(0xFD, 0, 0, 0);
    }

    private void Rpc(byte[] msg)
    {
        int p = BitConverter.ToInt32(msg, 0);
        // The procedure is always read by name. SQL Server also accepts a length of 0xFFFF
        // followed by a procedure id, which here would be taken as a name length.
        int nameLen = BitConverter.ToUInt16(msg, p);
        string proc = Encoding.Unicode.GetString(msg, p + 2, nameLen * 2);
        p += 2 + nameLen * 2 + 2;
        using var cmd = new NpgsqlCommand { Connection = _db };
        var names = new List<string>();
        while (p < msg.Length)
        {
            string name = Encoding.Unicode.GetString(msg, p + 1, msg[p] * 2).TrimStart('@');
            p += 1 + msg[p] * 2;
            byte flags = msg[p++];
            object value = Value(msg, ref p);
            // A .NET null comes flagged "use the default": the function's DEFAULT then applies.
            if (value == null && (flags & 0x02) != 0) continue;
            names.Add($"\"{name}\" => ${names.Count + 1}");
            // Untyped, so that PostgreSQL matches the text to the function's declared argument types.
            cmd.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Unknown, Value = Text(value) });
        }
        string kind;
        using (var look = new NpgsqlCommand("select t.typname || case when p.proretset then '[]' else '' end from pg_proc p join pg_type t on t.oid = p.prorettype where p.proname = lower($1) limit 1", _db))
        {
            look.Parameters.AddWithValue(proc);
            kind = look.ExecuteScalar() as string;
        }
        cmd.CommandText = $"select * from {proc}({string.Join(", ", names)})";
        int status = 0;
        using (var tx = _db.BeginTransaction())
        {
            cmd.Transaction = tx;
            if (kind == "int4" || kind == "int8")
            {
                status = Convert.ToInt32(cmd.ExecuteScalar() is object v && v != DBNull.Value ? v : 0);
            }
            else if (kind == "refcursor" || kind == "refcursor[]")
            {
                var cursors = new List<string>();
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read()) cursors.Add(reader.GetString(0));
                }
                foreach (var cursor in cursors)
                {
                    using var fetch = new NpgsqlCommand($"fetch all from \"{cursor}\"", _db, tx);
                    using var reader = fetch.ExecuteReader();
                    Results(reader, 0xFF);
                }
            }
            else
            {
                using var reader = cmd.ExecuteReader();
                if (kind != "void") Results(reader, 0xFF);
            }
            tx.Commit();
        }
        // Only the return status is sent back. Output parameters get no RETURNVALUE tokens as they
        // would from SQL Server, and functions not returning an integer always report status 0.
        _w.Write((byte)0x79); _w.Write(status);
        Done(0xFE, 0, 0, 0);
    }

    private static object Value(byte[] msg, ref int p)
    {
        byte type = msg[p++];
        switch (type)
        {
            case 0x26: // INTN
            case 0x68: // BITN
                int len = msg[p + 1];
                p += 2 + len;
                if (len == 0) return null;
                if (type == 0x68) return msg[p - 1] != 0;
                return len == 8 ? BitConverter.ToInt64(msg, p - 8) : len == 4 ? BitConverter.ToInt32(msg, p - 4) : len == 2 ? BitConverter.ToInt16(msg, p - 2) : msg[p - 1];
            case 0xE7: // NVARCHAR with its collation
                bool plp = BitConverter.ToUInt16(msg, p) == 0xFFFF;
                p += 7;
                if (!plp)
                {
                    int size = BitConverter.ToUInt16(msg, p);
                    p += 2;
                    if (size == 0xFFFF) return null;
                    p += size;
                    return Encoding.Unicode.GetString(msg, p - size, size);
                }
                bool isNull = BitConverter.ToUInt64(msg, p) == ulong.MaxValue;
                p += 8;
                if (isNull) return null;
                var text = new StringBuilder();
                for (int chunk; (chunk = BitConverter.ToInt32(msg, p)) > 0; p += chunk)
                {
                    p += 4;
                    text.Append(Encoding.Unicode.GetString(msg, p, chunk));
                }
                p += 4;
                return text.ToString();
            default:
                throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported by the stand-in.");
        }
    }

    private static object Text(object value) => value switch
    {
        null => DBNull.Value,
        bool b => b ? "true" : "false",
        _ => Convert.ToString(value, CultureInfo.InvariantCulture)
    };
    #endregion requests

    #region tokens
    private void Results(NpgsqlDataReader reader, byte doneToken)
    {
        do
        {
            int count = reader.FieldCount;
            if (count == 0)
            {
                Done(doneToken, 0x11, 0xC5, reader.RecordsAffected);
                continue;
            }
            var types = new char[count];
            _w.Write((byte)0x81); _w.Write((ushort)count);
            for (int i = 0; i < count; i++)
            {
                var t = reader.GetFieldType(i);
                string pgType = reader.GetDataTypeName(i);
                types[i] = t == typeof(int) || t == typeof(short) ? 'i' : t == typeof(long) ? 'l' : t == typeof(bool) ? 'b'
                    : pgType == "timestamp with time zone" ? 'o' : t == typeof(DateTime) ? 'd' : 's';
                _w.Write(0); _w.Write((ushort)0x0001);
                switch (types[i])
                {
                    case 'i': _w.Write((byte)0x26); _w.Write((byte)4); break;
                    case 'l': _w.Write((byte)0x26); _w.Write((byte)8); break;
                    case 'b': _w.Write((byte)0x68); _w.Write((byte)1); break;
                    case 'd': _w.Write((byte)0x2A); _w.Write((byte)7); break;
                    case 'o': _w.Write((byte)0x2B); _w.Write((byte)7); break;
                    default: _w.Write((byte)0xE7); _w.Write((ushort)0xFFFF); _w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
                }
                BVarchar(reader.GetName(i));
            }
            long rows = 0;
            for (; reader.Read(); rows++)
            {
                _w.Write((byte)0xD1);
                for (int i = 0; i < count; i++) Cell(reader, i, types[i]);
            }
            Done(doneToken, 0x11, 0xC1, rows);
        } while (reader.NextResult());
    }

    private void Cell(NpgsqlDataReader reader, int i, char type)
    {
        bool isNull = reader.IsDBNull(i);
        switch (type)
        {
            case 'i': _w.Write((byte)(isNull ? 0 : 4)); if (!isNull) _w.Write(Convert.ToInt32(reader.GetValue(i))); break;
            case 'l': _w.Write((byte)(isNull ? 0 : 8)); if (!isNull) _w.Write(reader.GetInt64(i)); break;
            case 'b': _w.Write((byte)(isNull ? 0 : 1)); if (!isNull) _w.Write(reader.GetBoolean(i)); break;
            case 'd':
                _w.Write((byte)(isNull ? 0 : 8));
                if (!isNull) DateTime2(reader.GetDateTime(i));
                break;
            case 'o':
                _w.Write((byte)(isNull ? 0 : 10));
                if (!isNull) { DateTime2(reader.GetFieldValue<DateTimeOffset>(i).UtcDateTime); _w.Write((short)0); }
                break;
            default:
                if (isNull) { _w.Write(ulong.MaxValue); break; }
                var bytes = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                _w.Write((ulong)bytes.Length);
                if (bytes.Length > 0) { _w.Write(bytes.Length); _w.Write(bytes); }
                _w.Write(0);
                break;
        }
    }

    // time as 100 ns units since midnight (5 bytes), then days since 0001-01-01 (3 bytes)
    private void DateTime2(DateTime value)
    {
        long time = value.TimeOfDay.Ticks;
        int days = (int)(value.Date.Ticks / TimeSpan.TicksPerDay);
        for (int b = 0; b < 5; b++) _w.Write((byte)(time >> (8 * b)));
        for (int b = 0; b < 3; b++) _w.Write((byte)(days >> (8 * b)));
    }

    private void Done(byte token, ushort status, ushort command, long rows)
    {
        _w.Write(token); _w.Write(status); _w.Write(command); _w.Write(rows);
    }

    private void Error(Exception e)
    {
        var pgError = e as PostgresException;
        string text = pgError?.MessageText ?? e.Message;
        // The error number is the SQLSTATE when it parses as an int, otherwise 50000, with state 1
        // and class 16 fixed, so the numbers do not match SQL Server's own error numbers.
        int number = pgError != null && int.TryParse(pgError.SqlState, out int n) ? n : 50000;
        const string server = "SqlServer stand-in";
        _w.Write((byte)0xAA);
        _w.Write((ushort)(4 + 1 + 1 + 2 + text.Length * 2 + 1 + server.Length * 2 + 1 + 4));
        _w.Write(number); _w.Write((byte)1); _w.Write((byte)16);
        _w.Write((ushort)text.Length); _w.Write(Encoding.Unicode.GetBytes(text));
        BVarchar(server); _w.Write((byte)0); _w.Write(0);
    }

    private void BVarchar(string value)
    {
        _w.Write((byte)value.Length);
        _w.Write(Encoding.Unicode.GetBytes(value));
    }
    #endregion tokens
}
