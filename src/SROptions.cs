/*
 * Exposes debug actions and live-tunable values through one shared instance, Current. Its methods
 * skip game time, end the day, force game over, add ticket counts and dump state, while its
 * properties read and write Globals fields directly. The nested attributes, plus Category from
 * System.ComponentModel, attach a display name, sort order, category and numeric range to members
 * as metadata. The getters and setters themselves do not enforce those ranges.
 */
using System;
using System.ComponentModel;
using UnityEngine;

public class SROptions
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class NumberRangeAttribute : Attribute
	{
		public readonly double Min;
		public readonly double Max;

		public NumberRangeAttribute(double min, double max)
		{
			Min = min;
			Max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class IncrementAttribute : Attribute
	{
		public readonly double Increment;

		public IncrementAttribute(double increment)
		{
			Increment = increment;
		}
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	public sealed class SortAttribute : Attribute
	{
		public readonly int SortPriority;

		public SortAttribute(int priority)
		{
			SortPriority = priority;
		}
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	public sealed class DisplayNameAttribute : Attribute
	{
		public readonly string Name;

		public DisplayNameAttribute(string name)
		{
			Name = name;
		}
	}

	bool showColliders;
	bool shadowsDisabled;

	/// <summary>
	/// Times are in the HHMM form passed to MilitaryTimeToSeconds, so an hour is 100 and half an
	/// hour is 30. The sum is capped at 1755: 1200 plus 200 gives 1400, while 1700 plus 100 gives
	/// 1755.
	/// </summary>
	public static void CheckAndAddTime(int time)
	{
		var current = Game.CurrentGameTime();
		current = Mathf.Min((current + time), 1755);
		Debug.Log("[Debug Options] Skipping time to: " + current);
		Game.Instance.SkipToTime(Game.MilitaryTimeToSeconds(current));
	}

	#region TIME CONTROLS
	
	[Sort(1), DisplayName("Skip 30 minutes"), Category("Time Controls")]
	public void SkipHalfHour()
	{
		CheckAndAddTime(30);
	}

	[Sort(2), DisplayName("Skip 1 hour"), Category("Time Controls")]
	public void SkipOneHour()
	{
		CheckAndAddTime(100);
	}

	[Sort(3), DisplayName("Skip 2 hours"), Category("Time Controls")]
	public void SkipTwoHours()
	{
		CheckAndAddTime(200);
	}

	[Sort(4), DisplayName("End day"), Category("Time Controls")]
	public void EndDay()
	{
		// Stores Abort as the end-day reason in Globals rather than calling into the game.
		Globals.EndDay = Game.EndDayReasons.Abort;
	}

	[Sort(5), DisplayName("Game Over"), Category("Time Controls")]
	public void GameOver()
	{
		// The reason is set before the state change, so it is already in Globals when GameOver is
		// entered.
		Globals.GameOverReason = "go_terminated";
		Game.Instance.sceneManager.ChangeState(GameState.GameOver);
	}

	#endregion

	#region TICKETS
	
	[Sort(1), DisplayName("Add parking ticket"), Category("Tickets")]
	public void ValidParkingTicket ()
	{
		// A valid ticket raises three counters: total issued, the per-type count and valid.
		Globals.TicketsIssued++;
		Globals.Tickets["parking"]++;
		Globals.TicketsValid++;

	}
	
	[Sort(2), DisplayName("Add tires ticket"), Category("Tickets")]
	public void ValidTiresTicket ()
	{
		Globals.TicketsIssued++;
		Globals.Tickets["tires"]++;
		Globals.TicketsValid++;

	}
	
	[Sort(3), DisplayName("Add lights ticket"), Category("Tickets")]
	public void ValidlightsTicket ()
	{
		Globals.TicketsIssued++;
		Globals.Tickets["lights"]++;
		Globals.TicketsValid++;

	}
	
	[Sort(4), DisplayName("Add invalid ticket"), Category("Tickets")]
	public void InvalidTicket ()
	{
		// An invalid ticket counts as issued and as a parking ticket but leaves TicketsValid
		// unchanged.
		Globals.TicketsIssued++;
		Globals.Tickets["parking"]++;
	
	}

	#endregion

	#region FACTIONS PROPERTIES
	
	/// <summary>
	/// The range is metadata only; the setter passes any int straight to Globals.Police.
	/// </summary>
	[NumberRange(-100, 100), Category("FACTIONS")]
	public int POLICE {
		get { return Globals.Police; }
		set { Globals.Police = value;  }	
	}
	
	[NumberRange(-100, 100), Category("FACTIONS")]
	public int PEOPLE
	{
		get { return Globals.People; }
		set { Globals.People = value; }
	}
	
	[NumberRange(-100, 100), Category("FACTIONS")]
	public int MAFIA
	{
		get { return Globals.Mafia; }
		set { Globals.Mafia = value; }
	}
	
	[NumberRange(-100, 100), Category("FACTIONS")]
	public int GANG
	{
		get { return Globals.Gang; }
		set {Globals.Gang = value; }
	}
	
	#endregion

	#region PARAMETERS PROPERTIES

	[NumberRange(-10, 10) , Category("PARAMETERS")]
	public int STAMINA
	{
		get { return Globals.Stamina; }
		set { Globals.Stamina = value; }
	}
	
	[Category("PARAMETERS")]
	public int MONEY
	{
		get { return Globals.Money; }
		set { Globals.Money = value; }
	}

	#endregion

	#region DEBUG INFO

	[Sort(1), DisplayName("Log flags"), Category("DebugInfo")]
	public void LogFlags()
	{
		Globals.DumpFlags();
	}

	[Sort(2), DisplayName("Log game variables"), Category("DebugInfo")]
	public void LogGlobals()
	{
		Globals.DumpGameVariables();
	}

	[Sort(3), DisplayName("Log tracking"), Category("DebugInfo")]
	public void LogTracking()
	{
		Debug.LogFormat("[Debug] Tracking L: {0} C: {1} R: {2}", Globals.Left, Globals.Center, Globals.Right);
	}

	[Sort(4), DisplayName("Enable teleportation"), Category("DebugInfo")]
	public bool Teleportation
	{
		get { return Globals.TeleportationEnabled; }
		set {Globals.TeleportationEnabled = value;}
	}

	[Sort(5), DisplayName("Show colliders"), Category("DebugInfo")]
	public bool ShowColliders
	{
		get { return showColliders;}
		// The getter returns the stored flag rather than asking Game, so it shows the last value
		// set here.
		set { showColliders = value; Game.ShowColliders(value); }
	}

	[Sort(6), DisplayName("Disable shadows"), Category("DebugInfo")]
	public bool DisableShadows
	{
		get { return shadowsDisabled; }
		set
		{
			shadowsDisabled = value;
			// Inverted: disabling shadows passes false to EnableShadows.
			Game.Instance.gameCamera.EnableShadows(!value);
		}
	}

	[Sort(7), DisplayName("Show FPS"), Category("DebugInfo")]
	public bool ShowFPSAndMEM
	{
		get { return ShowFPS.Enable; }
		set { ShowFPS.Enable = value; }
	}

	#endregion

	/// <summary>
	/// Created once during type initialization and returned by Current.
	/// </summary>
	static readonly SROptions _current = new SROptions();

	public static SROptions Current
	{
		get { return _current; }
	}

	public event SROptionsPropertyChanged PropertyChanged;

	public void OnPropertyChanged(string propertyName)
	{
		// Raises PropertyChanged with this instance and the name, and does nothing when no handler
		// is subscribed.
		if (PropertyChanged != null)
			PropertyChanged(this, propertyName);
	}
}
