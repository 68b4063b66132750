using UnityEngine;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.Events;
using System.Globalization;

/// <summary>
/// Manager of time
/// </summary>
public class TimeManager : MonoBehaviour
{
	// -----------------------
	// Public Variables
	// -----------------------

	public ServerTimeStatus serverStatus;
	/// <summary>
	/// Advanced one second per tick by TickTime, not re-read from the clock, so it can drift from
	/// wall time until the app is reactivated or a network fetch overwrites it.
	/// </summary>
	public DateTime serverTime;
	public UnityAction OnDayChanged;
	/// <summary>
	/// Where the server time is fetched: the NTP host and port, and the HTTP fallback whose Date header is read.
	/// </summary>
	public static string ntpServerHost = "pool.ntp.org";
	public static int ntpServerPort = 123;
	public static string timeServerUrl = "http://www.google.com";

	// -----------------------
	// Private vetiables
	// -----------------------

	bool working;
	bool connectFailed;

	// -----------------------
	// Methods
	// -----------------------

	void Awake()
	{
		serverTime = DateTime.UtcNow;
		UpdateTime ();
	}

	/// <summary>
	/// Only resume (pauseStatus false) is handled; going to background does nothing here.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			ApplicationActivated ();
		}
	}

	public void ApplicationActivated()
	{
		//change day if passed today
		bool changeDay = false;
		// Compared before serverTime is overwritten below, so a date change that happened while
		// paused still triggers NextDay.
		if (DateTime.UtcNow.Date > serverTime.Date)
		{
			changeDay = true;
		}

		serverTime = DateTime.UtcNow;

		if (changeDay)
		{
			NextDay ();
		}

		//try get server time
		bool checkForServerTime = false;
		// Always false, so every activation goes through TryGetServerTime.
		if (checkForServerTime)
		{
			serverStatus = ServerTimeStatus.Available;
		}
		else
		{
			TryGetServerTime ();
		}

		//fill accumulated energy/tickets/social energy
		SetAccumulatedWhileOffline ();
	}

	void UpdateTime()
	{
		InvokeRepeating ("TickTime", 0, 1);
	}

	void TickTime()
	{
		if (Core.reInitializing)
			return;

		// Day rollover is detected from the ticked clock, so NextDay fires when the day of
		// serverTime changes, whether or not that clock came from the network.
		DateTime tempNow = serverTime.AddSeconds(1f);

		bool changeDay = false;
		if (tempNow.Day != serverTime.Day)
		{
			changeDay = true;
		}

		serverTime = tempNow;

		if (changeDay)
		{
			NextDay ();
		}

		//add energy to energy manager every X seconds
		if (!Singleton<Core>.Instance.energyManager.isFull && !Singleton<Core>.Instance.cooldownManager.IsOnCooldown(CooldownID.Energy, true))
		{
			// The cooldown is restarted before the add, so exactly one refill is granted per
			// cooldown period and none while it runs.
			Singleton<Core>.Instance.cooldownManager.StartCooldown (CooldownID.Energy, Singleton<Core>.Instance.energyManager.GetRefillCooldown());
			Singleton<Core>.Instance.energyManager.Add (SaveManager.playerData.energyRestoreValue);
		}

		//add 1 ticket to ticket manager every 3 mins
		if (!Singleton<Core>.Instance.ticketManager.isFull && !Singleton<Core>.Instance.cooldownManager.IsOnCooldown(CooldownID.Ticket, true))
		{
			Singleton<Core>.Instance.cooldownManager.StartCooldown (CooldownID.Ticket, 180f);
			Singleton<Core>.Instance.ticketManager.Add (1);
		}

		//add 1 social energy to social energy manager every 5 seconds
		if (!Singleton<Core>.Instance.socialEnergyManager.isFull && !Singleton<Core>.Instance.cooldownManager.IsOnCooldown(CooldownID.SocialEnergy, true))
		{
			Singleton<Core>.Instance.cooldownManager.StartCooldown (CooldownID.SocialEnergy, 5f);
			Singleton<Core>.Instance.socialEnergyManager.Add (1);
		}

		//energy booster
		if (!Singleton<Core>.Instance.cooldownManager.GetStartTime(CooldownID.TortoiseToken).Equals(DateTime.MinValue) &&
			!Singleton<Core>.Instance.cooldownManager.IsOnCooldown(CooldownID.TortoiseTokenRefill, true))
		{
			if (Singleton<Core>.Instance.cooldownManager.IsOnCooldown(CooldownID.TortoiseToken, true))
			{
				// While the booster runs, the refill start is pushed forward by one full refill
				// period, which keeps the next grant one period later instead of firing every
				// tick.
				Singleton<Core>.Instance.cooldownManager.SetCooldownStartTime(CooldownID.TortoiseTokenRefill, Singleton<Core>.Instance.cooldownManager.GetStartTime(CooldownID.TortoiseTokenRefill).AddSeconds(Singleton<Core>.Instance.cooldownManager.GetTotalCooldown(CooldownID.TortoiseTokenRefill)));
			}
			else
			{
				// Booster expired: both cooldowns end, so the start-time check above fails on
				// later ticks and this block stops. One last grant still happens below on this
				// tick.
				Singleton<Core>.Instance.cooldownManager.EndCooldown(CooldownID.TortoiseToken);
				Singleton<Core>.Instance.cooldownManager.EndCooldown(CooldownID.TortoiseTokenRefill);
			}

			bool amuletDisplayAvailable = false;
			Vector2 amuletDisplayPosition = Vector2.zero;
			// The panel is looked up by name every grant; when it is absent the energy is added
			// without the fly-to-amulet position.
			GameObject amuletDisplayPanel = GameObject.Find("Amulets Display Panel");
			if (amuletDisplayPanel != null)
			{
				AmuletsDisplayManager amuletsDisplayManager = amuletDisplayPanel.GetComponent<AmuletsDisplayManager> ();
				amuletDisplayAvailable = true;
				amuletDisplayPosition = amuletsDisplayManager.GetAmuletDisplayPosition (AmuletID.TortoiseToken);
			}
			if (amuletDisplayAvailable)
				Singleton<Core>.Instance.energyManager.Add (1, amuletDisplayAvailable, amuletDisplayPosition);
			else
				Singleton<Core>.Instance.energyManager.Add (1);
		}

		if (!Singleton<Core>.Instance.cooldownManager.GetStartTime(CooldownID.PhoenixToken).Equals(DateTime.MinValue) &&
			!Singleton<Core>.Instance.cooldownManager.IsOnCooldown(CooldownID.PhoenixTokenRefill, true))
		{
			if (Singleton<Core>.Instance.cooldownManager.IsOnCooldown(CooldownID.PhoenixToken, true))
			{
				Singleton<Core>.Instance.cooldownManager.SetCooldownStartTime(CooldownID.PhoenixTokenRefill, Singleton<Core>.Instance.cooldownManager.GetStartTime(CooldownID.PhoenixTokenRefill).AddSeconds(Singleton<Core>.Instance.cooldownManager.GetTotalCooldown(CooldownID.PhoenixTokenRefill)));
			}
			else
			{
				Singleton<Core>.Instance.cooldownManager.EndCooldown(CooldownID.PhoenixToken);
				Singleton<Core>.Instance.cooldownManager.EndCooldown(CooldownID.PhoenixTokenRefill);
			}

			bool amuletDisplayAvailable = false;
			Vector2 amuletDisplayPosition = Vector2.zero;
			GameObject amuletDisplayPanel = GameObject.Find("Amulets Display Panel");
			if (amuletDisplayPanel != null)
			{
				AmuletsDisplayManager amuletsDisplayManager = amuletDisplayPanel.GetComponent<AmuletsDisplayManager> ();
				amuletDisplayAvailable = true;
				amuletDisplayPosition = amuletsDisplayManager.GetAmuletDisplayPosition (AmuletID.PhoenixToken);
			}
			// Phoenix grants 10 energy per refill, Tortoise grants 1; the offline path uses the
			// same ratio.
			if (amuletDisplayAvailable)
				Singleton<Core>.Instance.energyManager.Add (10, amuletDisplayAvailable, amuletDisplayPosition);
			else
				Singleton<Core>.Instance.energyManager.Add (10);
		}
	}

	/// <summary>
	/// add accumulated energy/tickets/social energy while player offline
	/// </summary>
	public void SetAccumulatedWhileOffline()
	{
		// Needs the managers on Core, so it bails out if Core has not finished initialising.
		if (!Core.alreadyInit)
		{
			Debug.LogError("Core not already init! this shouldn't be happening!");
			return;
		}

		if (Debug.isDebugBuild)
			Debug.Log("<color=green>Set Accumulated while offline!</color>");
		
		GlobalPanelBase[] panels = new GlobalPanelBase[3] { Singleton<Core>.Instance.energyManager, Singleton<Core>.Instance.ticketManager, Singleton<Core>.Instance.socialEnergyManager };
		CooldownID[] cooldownIds = new CooldownID[3] { CooldownID.Energy, CooldownID.Ticket, CooldownID.SocialEnergy };
        // Parallel to panels and cooldownIds; index i must match across all three arrays.
        int[] amounts = new int[3] { SaveManager.playerData.energyRestoreValue, 1, 1 };

		for (int i = 0; i < panels.Length; i++)
		{
			// DateTime.MinValue means no cooldown was ever recorded; that case fills the stat to
			// max instead.
			DateTime lastRefillTime = Singleton<Core>.Instance.cooldownManager.GetStartTime (cooldownIds [i]);

			if (!lastRefillTime.Equals (DateTime.MinValue))
			{
				if (Debug.isDebugBuild)
					Debug.Log ("NOW, LAST REFILL: " + DateTime.UtcNow.ToString () + "     +      " + lastRefillTime.ToString ());

				//convert time difference to seconds
				int secondsDifference = (int)DateTime.UtcNow.Subtract (lastRefillTime).TotalSeconds;

                //find total cooldown for cooldown type
                int totalCooldown = (int)Singleton<Core>.Instance.cooldownManager.GetTotalCooldown(cooldownIds[i]);

				//find how many refill iteration based on time difference
				int iteration = secondsDifference / totalCooldown;

                //find how many value of stat to add based on iteration and the amount added from one iteration
                iteration *= amounts[i];
                
                //do add stat only if value to add is above 0
                if (iteration > 0)
				{
                    //update cooldown starting date to adjust missing time difference
                    secondsDifference %= totalCooldown; 
                    // The start is moved back by the leftover seconds so partial progress is kept.
                    // Example: 400 s offline with a 180 s cooldown gives 2 refills, and the start
                    // is set 40 s before now.
                    Singleton<Core>.Instance.cooldownManager.SetCooldownStartTime (cooldownIds [i], DateTime.UtcNow.AddSeconds(-secondsDifference));

					//max add amount allowed based on its max value
					iteration = Math.Min (iteration, Math.Max (0, panels [i].GetMaxValue () - panels [i].GetValue ()));

					//add the amount
                    panels [i].Add (iteration);
				}

				if (Debug.isDebugBuild)
					Debug.Log ("ADD ACCUMULATED " + cooldownIds [i].ToString () + " WHILE OFFLINE: " + iteration);
			}
			else
			{
				if (Debug.isDebugBuild)
					Debug.Log ("ADD DEFAULT " + cooldownIds [i].ToString () + " AMOUNT TO FULL");

				//add full amount if no data
				panels [i].Add (Math.Min (panels [i].GetMaxValue (), Math.Max (0, panels [i].GetMaxValue () - panels [i].GetValue ())));
			}
		}

		//========================================================
		//For Accumulated energy from booster (Tortoise/Phoenix)
		//========================================================

		cooldownIds = new CooldownID[2] { CooldownID.TortoiseToken, CooldownID.PhoenixToken };
		// Parallel to cooldownIds: each booster has its own refill cooldown at the same index.
		CooldownID[] refillIDs = new CooldownID[2] { CooldownID.TortoiseTokenRefill, CooldownID.PhoenixTokenRefill};
		for (int i = 0; i < cooldownIds.Length; i++)
		{
			DateTime bossterCooldownStart = Singleton<Core>.Instance.cooldownManager.GetStartTime (cooldownIds [i]);
			if (!bossterCooldownStart.Equals (DateTime.MinValue))
			{
				DateTime refillCooldownStart = Singleton<Core>.Instance.cooldownManager.GetStartTime (refillIDs [i]);

				bool boosterEnded = false;
				// Booster energy is only counted up to its end, or up to now if it is still
				// running.
				DateTime boosterEndTime = bossterCooldownStart.AddSeconds (Singleton<Core>.Instance.cooldownManager.GetTotalCooldown (cooldownIds [i]));
				DateTime boosterActiveEnd;
				if (boosterEndTime < DateTime.UtcNow)
				{
					boosterActiveEnd = boosterEndTime;
					boosterEnded = true;
				}
				else
				{
					boosterActiveEnd = DateTime.UtcNow;
				}

				//convert refill starting time and booster ending time difference to seconds
				int secondsDifference = (int)boosterActiveEnd.Subtract (refillCooldownStart).TotalSeconds;

				//find total cooldown for refill refill type
				int totalCooldown = Mathf.RoundToInt(Singleton<Core>.Instance.cooldownManager.GetTotalCooldown (refillIDs[i]));

				//find how many refill iteration based on time difference
				int iteration = secondsDifference / totalCooldown;

				if (iteration > 0)
				{
                    //we want to get remaining time that's not completed in one iteration
                    //we will subtract it from now to get the max refill time
					secondsDifference %= totalCooldown; 


					//0 1 2 3 4 5 6 7 8 9 | length is 10
					//difference length is 6
					//so getting latest time 
					int iterationLength = Mathf.RoundToInt(Singleton<Core>.Instance.cooldownManager.GetTotalCooldown (cooldownIds[i]) / totalCooldown);

					//we want to set refill start into closest normal refill cooldown into now
					//so that it can refill as per normal
					//so we need to find out lowest difference between max refill time and normal refill cooldown
					int diffNum = int.MaxValue;
					// Picks the refill slot k, counted from the booster start in whole refill
					// periods, that lies closest to now minus the leftover seconds, so the next
					// live refill lines up with the booster's own schedule.
					int closestRefillIndex = 0;

					//===========================
					//DateTime solution
					//===========================

					DateTime maxRefillTime = DateTime.UtcNow.AddSeconds(-secondsDifference);
					// iterationLength is the number of refill periods in the whole booster, e.g. a
					// 600 s booster with a 60 s refill gives 10 candidates.
					for (int k = 0; k < iterationLength; k++)
					{
						int timeToAdd = (totalCooldown * k);
						DateTime tempStart = bossterCooldownStart.AddSeconds (timeToAdd);

						int timeDiff = (int)Math.Abs (maxRefillTime.Subtract (tempStart).TotalSeconds);

						if (timeDiff < diffNum)
						{
							diffNum = timeDiff;
							closestRefillIndex = k;
						}
					}

					Singleton<Core>.Instance.cooldownManager.SetCooldownStartTime (refillIDs[i], bossterCooldownStart.AddSeconds (totalCooldown * closestRefillIndex));

					if (cooldownIds[i]== CooldownID.PhoenixToken)
					{
						//phoenix regen 10 energy
						iteration *= 10;
					}
			
					//max add amount allowed based on its max value
					iteration = Math.Min (iteration, Singleton<Core>.Instance.energyManager.GetMaxValue() - Singleton<Core>.Instance.energyManager.GetValue());

					Singleton<Core>.Instance.energyManager.Add (iteration);
				}

				// Ending both cooldowns only after granting makes a finished booster pay out once
				// and then stop.
				if (boosterEnded)
				{
					Singleton<Core>.Instance.cooldownManager.EndCooldown (cooldownIds[i]);
					Singleton<Core>.Instance.cooldownManager.EndCooldown (refillIDs[i]);
				}

				if (Debug.isDebugBuild)
					Debug.Log ("ADD ACCUMULATED Energy from booster " + cooldownIds [i].ToString () + " WHILE OFFLINE: " + iteration);
			}
		}
	}
		
	/// <summary>
	/// Set login info such as login streak and daily bonus calendar
	/// </summary>
	public void SetLoginInfo()
	{
		//cheeky way to see if it is first time to play the game
		bool firstPlay = false;

		// Falls back to device UTC when no network time has been fetched yet, so login info can be
		// recomputed later when the fetch succeeds.
		DateTime serverTimeForLoginSetup = isServerTimeAvailable ? serverTime : DateTime.UtcNow;
		DateTime today = serverTimeForLoginSetup.Date;
		DateTime lastPlayed = SaveManager.playerData.lastTimePlayed;

		int daysBetween;
		if (lastPlayed == DateTime.MinValue)
		{
			firstPlay = true;
			// A first play counts as one day since last played, so the streak starts at 1.
			daysBetween = 1;
			SaveManager.playerData.firstDayPlayed = today;
		}
		else
		{
			// Calendar-day gap; 0 means same day, so neither the streak nor the bonus day changes.
			daysBetween = today.Subtract (lastPlayed.Date).Days;
		}
		lastPlayed = serverTimeForLoginSetup;
		SaveManager.playerData.lastTimePlayed = lastPlayed;

		//consecutive login streak
		if (daysBetween == 1)
		{
            SaveManager.playerData.consecutiveDailyLogin++;
		}
		else if (daysBetween > 1)
		{
            SaveManager.playerData.consecutiveDailyLogin = 1;
		}

		// The calendar only advances once a DailyBonus cooldown entry exists; the entry is created
		// further down in the same block when the checkpoint is missing.
		if (SaveManager.playerData.cooldowns.Any(data => data.id == CooldownID.DailyBonus))
		{
            SaveManager.playerData.dailyBonusCurrentDay += daysBetween;

			//daily bonus
			//just in case to prevent lower than 0 or first day player skip dailybonus without latest check point
			if (SaveManager.playerData.dailyBonusCurrentDay < 1 || firstPlay)
			{
                SaveManager.playerData.dailyBonusCurrentDay = 1;
			}

            int tempDay = SaveManager.playerData.dailyBonusCurrentDay;
			// The checkpoint is the start date of the DailyBonus cooldown entry, or MinValue if
			// there is none.
			DateTime lastCheckPoint = SaveManager.playerData.cooldowns.FirstOrDefault(data=>data.id== CooldownID.DailyBonus)?.startDate ?? DateTime.MinValue;

			//reached month day
			if (tempDay >= 31)
			{
				tempDay = 1;
                SaveManager.playerData.dailyBonusCurrentDay = tempDay; 
                SaveManager.playerData.skippedDailyBonusDays.Clear();
				// The skipped-day range is computed from this value below, so resetting it makes
				// the new month begin at day 1 with no skipped days.
				lastCheckPoint = DateTime.MinValue;//set to minvalue so dailybonus skipped days start from day 2

				Singleton<Core>.Instance.cooldownManager.EndCooldown (CooldownID.DailyBonus);
			}

			int checkPointDayDifference;
            if (lastCheckPoint == DateTime.MinValue)//first time play dailybonus
			{
				checkPointDayDifference = 1;

				//create fake cooldown to set checkpoint
				SaveManager.playerData.cooldowns.Add (new CooldownData () {
					id = CooldownID.DailyBonus,
					startDate = today.Date.AddDays (-1),
					duration = -1
				});
			}
			else
			{
				// Whole days since the last checkpoint; together with tempDay it gives the
				// calendar days passed without a claim.
				checkPointDayDifference = today.Subtract (lastCheckPoint).Days;
			}

			// Marks days from tempDay - difference + 1 up to tempDay - 1 as skipped. Example:
			// tempDay 5 and a 3 day gap adds days 3 and 4. Duplicates are not re-added.
			for (int j = tempDay - checkPointDayDifference; j < tempDay - 1; j++)
			{
				if (!SaveManager.playerData.skippedDailyBonusDays.Contains (j + 1))
                    SaveManager.playerData.skippedDailyBonusDays.Add (j + 1);
			}

			//update notification
			Singleton<Core>.Instance.notificationsManager.UpdateNotification (NotificationsID.DailyBonus);
		}

		// Saved immediately so the updated streak and calendar persist even if the session ends.
		SaveManager.SaveGame (true, false, false);

		if (Debug.isDebugBuild)
			Debug.Log ("Total Days Played: " + GetTotalDaysPlayed ());
	}

	/// <summary>
	/// Raises the day changed event
	/// </summary>
	public void NextDay()
	{
		SetLoginInfo ();

		if (OnDayChanged != null)
		{
			OnDayChanged.Invoke ();
		}
	}

	/// <summary>
	/// Gets the total days played by player
	/// </summary>
	/// <returns>The total days played.</returns>
	public int GetTotalDaysPlayed()
	{
		DateTime today = isServerTimeAvailable ? serverTime : DateTime.UtcNow;
		today = today.Date;
		// The time of day is dropped first, so the result counts whole calendar days since the
		// first day.
		return (int)today.Subtract (SaveManager.playerData.firstDayPlayed).TotalDays;
	}

	/// <summary>
	/// Gets a value indicating whether this instance is server time available
	/// </summary>
	/// <value><c>true</c> if this instance is server time available; otherwise, <c>false</c>.</value>
	public bool isServerTimeAvailable
	{
		get { return serverStatus.Equals(ServerTimeStatus.Available); }
	}

	/// <summary>
	/// Start getting server time from NTP server
	/// </summary>
	/// <param name="forceStatus">clear last query and force a new query if true.</param>
	public bool TryGetServerTime(bool forceStatus = false)
	{
		// A successful fetch is kept; later calls never query again while the status stays
		// Available.
		if (serverStatus == ServerTimeStatus.Available)
		{
			return true;
		}
		else if (serverStatus == ServerTimeStatus.Fetching && !forceStatus)
		{
			return false;
		}

		connectFailed = false;
		serverStatus = ServerTimeStatus.Fetching;
		// Stopped by name first so a forced retry never runs two fetch coroutines at once.
		StopCoroutine ("GetServerTimeCor");
		StartCoroutine ("GetServerTimeCor");

		return false;
	}

	/// <summary>
	/// Gets the server time cor.
	/// </summary>
	/// <returns>The server time cor.</returns>
	public IEnumerator GetServerTimeCor()
	{
		// Applies only to the final receive wait; the DNS, connect and send waits have no timeout.
		float timeout = 10f;
		float startTime = Time.time;

		if (Debug.isDebugBuild)
			Debug.Log ("Fetch server time");

		// NTP message size - 16 bytes of the digest (RFC 2030)
		Byte[] ntpData = new Byte[48];

		//For more information see [RFC2030]
		ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)


		ResolveState ioContext = new ResolveState (ntpServerHost);
		working = true;
		Dns.BeginGetHostEntry (ioContext.host, new AsyncCallback (GetHostEntryCallback), ioContext); 

		// The async callbacks run off the main thread and clear working; the coroutine polls it
		// once per frame.
		while (working)
		{
			yield return null;
		}

		// After a failure the callback has already queued the HTTP fallback, so this coroutine
		// just exits.
		if (connectFailed)
		{
			connectFailed = false;
			yield break;
		}

		IPEndPoint ipEndPoint;
		Socket socket;
		try
		{
			IPAddress[] addresses = ioContext.IPs.AddressList;
			ipEndPoint = new IPEndPoint(addresses[0], ntpServerPort);
			socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
		}
		catch (Exception e)
		{
			Debug.Log (e);
			serverStatus = ServerTimeStatus.NotAvailable;
			yield break;
		}

		working = true;
		socket.BeginConnect(ipEndPoint, new AsyncCallback (ConnectCallback), socket);
		while (working)
		{
			yield return null;
		}

		if (connectFailed)
		{
			connectFailed = false;
			yield break;
		}

		working = true;
		socket.BeginSend(ntpData, 0, ntpData.Length, 0, new AsyncCallback(SendCallback), socket);
		while (working)
		{
			yield return null;
		}

		if (connectFailed)
		{
			connectFailed = false;
			yield break;
		}

		working = true;
		StateObject state = new StateObject();
		state.workSocket = socket;
		Debug.Log ("Begin Receive");
		socket.BeginReceive(state.buffer, 0, 48, 0, new AsyncCallback(ReceiveCallback), state);

		while (working && Time.time - startTime < timeout)
		{
			yield return null;
		}

		// Closed after a reply or after the timeout; the receive callback can still fire on the
		// closed socket and is guarded by isServerTimeAvailable.
		socket.Close();
	}
		
	/// <summary>
	/// Converts the 32-bit big-endian fields of an NTP packet into host order.
	/// </summary>
	private static uint SwapEndianness(ulong x)
	{
		return (uint)(((x & 0x000000ff) << 24) +
			((x & 0x0000ff00) <<  8) +
			((x & 0x00ff0000) >>  8) +
			((x & 0xff000000) >> 24));
	}

	//===========================================================
	//
	//Async Callback
	// 
	//===========================================================

	void GetHostEntryCallback(IAsyncResult ar)
	{
		try
		{
			ResolveState rs = (ResolveState)ar.AsyncState;
			rs.IPs = Dns.EndGetHostEntry(ar);
		}
		catch (Exception e)
		{
			ConnectNTPFailed ();
			serverStatus = ServerTimeStatus.NotAvailable;
			Debug.Log (e);
		}

		working = false;
	}

	void ConnectCallback(IAsyncResult ar)
	{
		try
		{
			// Retrieve the socket from the state object.
			Socket socket = (Socket)ar.AsyncState;

			// Complete the connection.
			socket.EndConnect(ar);

			Debug.Log("Socket connected to " + socket.RemoteEndPoint.ToString());
		}
		catch (Exception e)
		{
			ConnectNTPFailed ();
			serverStatus = ServerTimeStatus.NotAvailable;
			Debug.Log (e);
		}

		working = false;
	}

	void SendCallback(IAsyncResult ar)
	{
		try
		{
			// Retrieve the socket from the state object.
			Socket socket = (Socket)ar.AsyncState;

			// Complete sending the data to the remote device.
			int bytesSent = socket.EndSend(ar);
			Debug.Log("Sent " + bytesSent + " bytes to server.");

		}
		catch (Exception e)
		{
			ConnectNTPFailed ();
			serverStatus = ServerTimeStatus.NotAvailable;
			Debug.Log (e);
		}

		working = false;
	}

	void ReceiveCallback(IAsyncResult ar)
	{
		Debug.Log ("Receive Callback Called");

		// Another path may already have set the time; this one is discarded then.
		if (isServerTimeAvailable)
		{
			Debug.Log ("Already Connected, Cancel Operation");
			return;
		}

		try
		{
			// Retrieve the state object and the client socket from the asynchronous state object.
			StateObject state = (StateObject)ar.AsyncState;
			Socket client = state.workSocket;

			// Read data from the remote device.
			int bytesRead = client.EndReceive(ar);

			if (bytesRead > 0)
			{
				// Bytes 40 to 47 hold the transmit timestamp: seconds and a 32-bit fraction since
				// 1900-01-01 UTC.
				ulong intPart = BitConverter.ToUInt32(state.buffer, 40);
				ulong fractPart = BitConverter.ToUInt32(state.buffer, 44);

				intPart = SwapEndianness(intPart);
				fractPart = SwapEndianness(fractPart);

				// The fraction is scaled by 2^32 to milliseconds, e.g. 0x80000000 gives 500 ms.
				var milliseconds = (intPart * 1000ul) + ((fractPart * 1000ul) / 0x100000000L);

				//**UTC** time
				DateTime networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);

				//already connected other than here, cancel
				if (isServerTimeAvailable)
				{
					return;
				}

				serverTime = networkDateTime;
				serverStatus = ServerTimeStatus.Available;

				// SetLoginInfo touches game state and saves, so it is queued onto the Unity main
				// thread instead of running in this socket callback.
				UnityMainThreadDispatcher.Instance().Enqueue(SetLoginInfo);

				//debug
				Debug.Log("Fetch succeed, server time: " + serverTime);
			}
			else
			{
				ConnectNTPFailed ();
				serverStatus = ServerTimeStatus.NotAvailable;
				Debug.Log("Fetch no data");
			}
		}
		catch (Exception e)
		{
			serverStatus = ServerTimeStatus.NotAvailable;
			ConnectNTPFailed ();
			Debug.Log (e);
		}

		working = false;
	}

	//NTP connect failed, try from internet
	void ConnectNTPFailed()
	{
		connectFailed = true;

		// Queued onto the main thread because coroutines cannot be started from the socket
		// callback threads.
		UnityMainThreadDispatcher.Instance().Enqueue(TryGetServerTimeV2);
	}

	//===========================================================
	//
	//Server Time V2 using unity web request
	// 
	//===========================================================

	public void TryGetServerTimeV2()
	{
		serverStatus = ServerTimeStatus.Fetching;
		StopCoroutine ("GetServerTimeCorV2");
		StartCoroutine ("GetServerTimeCorV2");
	}

	IEnumerator GetServerTimeCorV2()
	{
		// Only the HTTP Date response header is used; the body is ignored.
		UnityWebRequest www = UnityWebRequest.Get(timeServerUrl);
		yield return www.Send();

		if(www.isError) {
			Debug.Log(www.error);
			serverStatus = ServerTimeStatus.NotAvailable;
		}
		else {
			string dateString = www.GetResponseHeader ("date");
			if (dateString != null)
			{
				// Expects the RFC 1123 form, e.g. "Tue, 05 Mar 2024 10:00:00 GMT"; any other form
				// makes ParseExact throw.
				DateTime serverDate = DateTime.ParseExact (dateString, "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

				//already connected other than here, cancel
				if (isServerTimeAvailable)
				{
					yield break;
				}

				serverTime = serverDate;
				serverStatus = ServerTimeStatus.Available;
				SetLoginInfo();

				if (Debug.isDebugBuild)
					Debug.Log("Get Server Time V2 Succeed, Server Time: " + serverTime);
			}
			else
			{
				if (Debug.isDebugBuild)
					Debug.Log("Get Server Time V2 response time null!");
			}
		}
	}
}
