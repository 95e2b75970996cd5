using System;
using System.Net.Sockets;

/// <summary>
/// Network time from an NTP server over UDP. The server is the setting NTP_SERVER, host or
/// host:port (port 123 when none is given). Any failure gives 0, which callers take as no time.
/// </summary>
public static class InternetTime {
	const string defaultServer = "pool.ntp.org";

	/// <summary>The server's transmit time in milliseconds since 1900-01-01.</summary>
	public static double NtpTime() {
		string server = Environment.GetEnvironmentVariable("NTP_SERVER");
		if (string.IsNullOrEmpty(server)) {
			server = defaultServer;
		}

		try {
			int port = 123;
			int colon = server.LastIndexOf(':');
			if (colon > 0) {
				port = int.Parse(server.Substring(colon + 1));
				server = server.Substring(0, colon);
			}

			using (var client = new UdpClient()) {
				client.Client.ReceiveTimeout = 3000;
				client.Connect(server, port);

				// Version 3, client mode; the rest of the 48-byte request stays zero.
				byte[] request = new byte[48];
				request[0] = 0x1B;
				client.Send(request, request.Length);

				System.Net.IPEndPoint from = null;
				byte[] reply = client.Receive(ref from);

				// The transmit timestamp: whole seconds and a 32-bit fraction, big-endian, at byte 40.
				ulong seconds = (ulong)reply[40] << 24 | (ulong)reply[41] << 16 | (ulong)reply[42] << 8 | reply[43];
				ulong fraction = (ulong)reply[44] << 24 | (ulong)reply[45] << 16 | (ulong)reply[46] << 8 | reply[47];
				return seconds * 1000d + fraction * 1000d / 4294967296d;
			}
		} catch (Exception) {
			return 0;
		}
	}
}
