/*
 * Asks an NTP server over UDP for its transmit time and returns it in milliseconds since 1900, or
 * 0 after logging any failure. LocalTime reads the device's UTC clock in seconds since the same
 * 1900 epoch.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class InternetTime : MonoBehaviour
{
	/// <summary>The time server asked by NtpTime.</summary>
	public static string ntpServer = "pool.ntp.org";

	public static double NtpTime()
	{
		try
		{
			byte[] ntpData = new byte[48];
			ntpData[0] = 0x1B;
			// Only the first resolved address is used; an empty address list throws, which leads
			// to the zero return.
			IPAddress[] addresses = Dns.GetHostEntry(ntpServer).AddressList;
			using Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			socket.Connect(new IPEndPoint(addresses[0], 123));
			// Receive waits at most one second; a timeout throws and also leads to the zero
			// return.
			socket.ReceiveTimeout = 1000;
			socket.Send(ntpData);
			socket.Receive(ntpData);
			socket.Close();
			// Bytes 40 to 47 of the reply are its transmit timestamp: 32 big-endian bits of whole
			// seconds, then 32 bits of fraction.
			ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
			ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];
			// The fraction is scaled from 2^32 to milliseconds, so a fractPart of 0x80000000 adds
			// 500.
			var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
			return milliseconds;
		}
		catch(System.Exception e)
		{
			Debug.Log("Could not get NTP time");
			Debug.Log(e);
			return 0d;
		}
	}

	public static double LocalTime()
	{
		return (System.DateTime.UtcNow - new System.DateTime(1900, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
	}
}
