/*
 * Static state shared across the game: faction and parameter totals, ticket counts, daily flags
 * and end-of-day reasons. Rewards is the one method here that changes the totals: it reads each
 * "name:value" string, then passes the same list to every RewardsHandlers subscriber. The Dump
 * methods only log the current values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide variables: factions, parameters, tickets, daily flags and the rewards dispatch.
/// </summary>
public static class Globals
{
    public static event Action<List<string>> RewardsHandlers;

    public static Game.EndDayReasons EndDay = Game.EndDayReasons.None;
    public static string GameOverReason;

    public static int TicketsIssued;
    public static int TicketsValid;
    public static Dictionary<string, int> Tickets = new Dictionary<string, int>
    {
        {"parking", 0},
        {"tires", 0},
        {"lights", 0}
    };

    public static int Police, People, Mafia, Gang;
    public static int Stamina, Money;
    public static int Left, Center, Right;

    public static bool TeleportationEnabled;
    public static bool ProcessingEnabled = true;

    private static readonly List<string> DailyFlags = new List<string>();

    /// <summary>
    /// Unity's integer Random.Range excludes its max, so the index runs from 0 to Count - 1; on an
    /// empty list the index is 0 and the indexer throws.
    /// </summary>
    public static T RandomElement<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Applies each "name:value" of a faction or parameter, then hands the whole list to the
    /// handlers, which take their own keys.
    /// </summary>
    public static void Rewards(List<string> rewards)
    {
        foreach (var reward in rewards)
        {
            var parts = reward.Split(':');
            int value;
            // Entries without exactly one colon, or with a value that is not an integer, are
            // skipped here but still reach the handlers, such as "money:abc" or "a:b:c".
            if (parts.Length != 2 || !int.TryParse(parts[1], out value)) continue;

            // An unknown name such as "tow:1" matches no case and changes nothing; "police:-5"
            // lowers Police by 5.
            switch (parts[0])
            {
                case "police": Police += value; break;
                case "people": People += value; break;
                case "mafia": Mafia += value; break;
                case "gang": Gang += value; break;
                case "stamina": Stamina += value; break;
                case "money": Money += value; break;
            }
        }

        if (RewardsHandlers != null)
            RewardsHandlers(rewards);
    }

    public static void SetDailyFlag(string flag)
    {
        // A repeated flag is ignored, so each flag appears once, in the order it was first set.
        if (!DailyFlags.Contains(flag))
            DailyFlags.Add(flag);
    }

    public static void DumpFlags()
    {
        Debug.Log("[Globals] Flags: " + string.Join(", ", DailyFlags));
    }

    public static void DumpGameVariables()
    {
        Debug.LogFormat("[Globals] Police: {0} People: {1} Mafia: {2} Gang: {3}", Police, People, Mafia, Gang);
        Debug.LogFormat("[Globals] Stamina: {0} Money: {1}", Stamina, Money);
        Debug.LogFormat("[Globals] Tickets issued: {0} valid: {1} parking: {2} tires: {3} lights: {4}",
            TicketsIssued, TicketsValid, Tickets["parking"], Tickets["tires"], Tickets["lights"]);
    }
}
