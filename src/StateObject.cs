/*
 * Bundles a socket, a fixed 48-byte buffer and a StringBuilder for one connection.
 */
using System.Text;
using System.Net.Sockets;

public class StateObject
{
	public Socket workSocket = null;

	public const int BufferSize = 48;

	public byte[] buffer = new byte[BufferSize];

	public StringBuilder sb = new StringBuilder();
}
