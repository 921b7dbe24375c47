/*
 * Plain data for one car: identity, tire and light state, parking times, occupants, contraband and
 * wanted status, plus the reward and penalty lists applied for each action.
 */
using System.Collections.Generic;

public class CarInfo
{
    public string name;
    public string model;
    public string sprite;
    public int paint = 0;
    public string registration;
    public List<string> disputeValid;
    public List<string> disputeInvalid;
    public int disputeChance;
    public string tires;
    public string lights;
    public string tireSet;
    public int parkTime;
    public int paidTime;
    public string driver;
    public List<string> passengers;
    public string goal;
    public int slot;
    public int random;
    public int parkRandom = 0;
    public int spawnDelay = 0;
    public bool ticketed;
    public bool presented;
	public string contraband;
	public bool wanted;
    public CarLights.LightSet lightSet = new CarLights.LightSet();
    public List<string> searchRewards;
    public List<string> searchPenalties;
    public List<string> parkRewards;
    public List<string> leaveRewards;
    public List<string> ticketRewards;
    public List<string> lightsRewards;
    public List<string> tiresRewards;
    public List<string> platesRewards;
    public List<string> reportRewards;
    public List<string> reportPenalties;
    public List<string> towRewards;

    /// <summary>
    /// MemberwiseClone shares every list (passengers, disputes, rewards) with the original; only
    /// lightSet is copied. Changing lights on the copy leaves the source unchanged, but editing a
    /// list changes both.
    /// </summary>
    public CarInfo DeepCopy()
    {
        var other = (CarInfo) MemberwiseClone();
        other.lightSet = lightSet.ShallowCopy();
        return other;
    }
}
