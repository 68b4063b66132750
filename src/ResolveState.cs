/*
 * Pairs a host name with the IPHostEntry resolved for it, which stays null until IPs is set.
 */
using System.Net;

public class ResolveState
{
	private string hostName;
	private IPHostEntry resolvedIPs = null;

	public ResolveState(string host)
	{
		hostName = host;
	}
	
	public IPHostEntry IPs
	{
		get { return resolvedIPs; }
		set { resolvedIPs = value; }
	}
	
	public string host
	{
		get { return hostName; }
		set { hostName = value; }
	}
}
