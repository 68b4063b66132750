// Stand-in for the internet time sources (an NTP server and an HTTP server's Date header): a local server on 127.0.0.1 giving this machine's clock shifted by an offset.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Point TimeManager.ntpServerHost at "127.0.0.1", ntpServerPort at NtpPort and timeServerUrl at HttpUrl.
/// Both answer with DateTime.UtcNow + Offset.
/// </summary>
public static class TimeServer
{
    static readonly DateTime NtpEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    static UdpClient udp;
    static TcpListener tcp;

    /// <summary>How far the served clock is ahead of this machine's (may be changed while running).</summary>
    public static TimeSpan Offset { get; set; }
    public static int NtpPort { get; private set; }
    public static int HttpPort { get; private set; }
    public static string HttpUrl => "http://127.0.0.1:" + HttpPort + "/";
    public static DateTime Now => DateTime.UtcNow + Offset;

    /// <summary>Starts both servers on free ports of 127.0.0.1 and returns the ports.</summary>
    public static (int ntpPort, int httpPort) Start(TimeSpan offset)
    {
        Stop();
        Offset = offset;
        udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        NtpPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
        tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        HttpPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
        var u = udp;
        var t = tcp;
        new Thread(() => ServeNtp(u)) { IsBackground = true, Name = "TimeServer NTP" }.Start();
        new Thread(() => ServeHttp(t)) { IsBackground = true, Name = "TimeServer HTTP" }.Start();
        return (NtpPort, HttpPort);
    }

    public static void Stop()
    {
        if (udp != null) { udp.Close(); udp = null; }
        if (tcp != null) { tcp.Stop(); tcp = null; }
    }

    static void ServeNtp(UdpClient client)
    {
        try
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] query = client.Receive(ref from);
                if (query.Length < 48) continue;
                byte[] reply = new byte[48];
                reply[0] = 0x1C;   // LI = 0, VN = 3, Mode = 4 (server)
                reply[1] = 1;      // stratum 1
                Array.Copy(query, 40, reply, 24, 8);   // originate = the client's transmit time
                byte[] now = NtpTimestamp(Now);
                Array.Copy(now, 0, reply, 32, 8);      // receive time
                Array.Copy(now, 0, reply, 40, 8);      // transmit time, what the client reads
                client.Send(reply, reply.Length, from);
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
    }

    /// <summary>Seconds since 1900 and a 32-bit fraction, both big-endian.</summary>
    static byte[] NtpTimestamp(DateTime utc)
    {
        double ms = (utc - NtpEpoch).TotalMilliseconds;
        ulong seconds = (ulong)(ms / 1000);
        ulong fraction = (ulong)((ms % 1000) * 0x100000000L / 1000);
        var bytes = new byte[8];
        for (int i = 0; i < 4; i++)
        {
            bytes[3 - i] = (byte)(seconds >> (8 * i));
            bytes[7 - i] = (byte)(fraction >> (8 * i));
        }
        return bytes;
    }

    static void ServeHttp(TcpListener listener)
    {
        try
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        client.ReceiveTimeout = 2000;
                        client.SendTimeout = 2000;
                        NetworkStream stream = client.GetStream();
                        var request = new StringBuilder();
                        var buffer = new byte[1024];
                        while (request.Length < 16384 && !request.ToString().Contains("\r\n\r\n"))
                        {
                            int read = stream.Read(buffer, 0, buffer.Length);
                            if (read <= 0) break;
                            request.Append(Encoding.ASCII.GetString(buffer, 0, read));
                        }
                        string response = "HTTP/1.1 200 OK\r\n"
                            + "Date: " + Now.ToString("ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture) + "\r\n"
                            + "Content-Type: text/plain\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
                        byte[] bytes = Encoding.ASCII.GetBytes(response);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    catch (System.IO.IOException) { }
                }
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        catch (InvalidOperationException) { }
    }
}
