// The player's state (mines, stars, tickets, event stage, plates, palettes, packages, clear records, profile), kept through Utility across scenes and runs.
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserDataManager : SceneSingleton<UserDataManager>
{
	// The plate and the palette every player owns from the start.
	const int DEFAULT_PLATE_INDEX = 0;
	const int DEFAULT_PALETTE_INDEX = 0;

	static int LoadInt(string key, int defaultValue)
	{
		return Utility.isValueStored(key) ? Utility.loadValue<int>(key) : defaultValue;
	}

	static string LoadString(string key, string defaultValue)
	{
		return Utility.isValueStored(key) ? Utility.loadValue<string>(key) : defaultValue;
	}

	// Adds the item to the saved list, if it is not there yet.
	static void AddOnce<T>(string key, T item)
	{
		List<T> list = Utility.loadList<T>(key);
		if (!list.Contains(item))
		{
			list.Add(item);
			Utility.saveList<T>(key, list);
		}
	}

	// Mines gained also fill the star-reward bar: SuccessPopup credits a star for each full
	// REWARD_MINE_PER_STAR and shows what is left over, which StarRewardMine keeps.
	public int Mine
	{
		get { return Utility.loadValue<int>("user_mine"); }
		set
		{
			int gained = value - Mine;
			if (gained > 0)
			{
				Utility.saveValue<int>("user_star_reward_mine", (StarRewardMine + gained) % SceneSingleton<GameManager>.Instance.REWARD_MINE_PER_STAR);
			}
			Utility.saveValue<int>("user_mine", value);
		}
	}

	public int Star
	{
		get { return Utility.loadValue<int>("user_star"); }
		set { Utility.saveValue<int>("user_star", value); }
	}

	public int StarRewardMine
	{
		get { return Utility.loadValue<int>("user_star_reward_mine"); }
	}

	// A new player starts with the daily charge.
	public int PMATicket
	{
		get { return LoadInt("user_pma_ticket", GameManager.DAILY_CHARGE_TICKET_COUNT); }
		set { Utility.saveValue<int>("user_pma_ticket", value); }
	}

	// The UTC day of the last daily charge, "Y:M:D".
	public string LastTournamentTicketTime
	{
		get { return LoadString("user_last_ticket_time", string.Empty); }
		set { Utility.saveValue<string>("user_last_ticket_time", value); }
	}

	// Charges the daily tickets once per UTC day, as TournamentUI's midnight charge does: the count
	// is set, not added to, and the day is kept in LastTournamentTicketTime.
	public void LoadTournamentTicket()
	{
		DateTime today = DateTime.UtcNow;
		string day = string.Format("{0}:{1}:{2}", today.Year, today.Month, today.Day);
		if (LastTournamentTicketTime != day)
		{
			PMATicket = GameManager.DAILY_CHARGE_TICKET_COUNT;
			LastTournamentTicketTime = day;
		}
	}

	// Event stages count from 1.
	public int EventStage
	{
		get { return LoadInt("user_event_stage", 1); }
		set { Utility.saveValue<int>("user_event_stage", value); }
	}

	// When the wait for the next event map began; BuyEventPopup sets -1, for the next one at once.
	public double LastEventTime
	{
		set { Utility.saveValue<double>("user_last_event_time", value); }
	}

	public int UsingPlate
	{
		get { return LoadInt("user_using_plate", DEFAULT_PLATE_INDEX); }
		set { Utility.saveValue<int>("user_using_plate", value); }
	}

	public bool IsBuyedPlate(int index)
	{
		return index == DEFAULT_PLATE_INDEX || Utility.loadList<int>("user_plates").Contains(index);
	}

	public void BuyPlateItem(int index)
	{
		AddOnce<int>("user_plates", index);
	}

	public bool IsBuyedPalette(int index)
	{
		return index == DEFAULT_PALETTE_INDEX || Utility.loadList<int>("user_palettes").Contains(index);
	}

	public void BuyPaletteItem(int index)
	{
		AddOnce<int>("user_palettes", index);
	}

	// "#RRGGBBAA"; green until a colour is chosen, as in ClearNationData.
	public Color LastUsedPaletteColor
	{
		get
		{
			Color color = Color.green;
			if (Utility.isValueStored("user_palette_color"))
			{
				ColorUtility.TryParseHtmlString(Utility.loadValue<string>("user_palette_color"), out color);
			}
			return color;
		}
		set { Utility.saveValue<string>("user_palette_color", "#" + ColorUtility.ToHtmlStringRGBA(value)); }
	}

	public bool IsBuyedNationPackage(string packageName)
	{
		return Utility.loadList<string>("user_packages").Contains(packageName);
	}

	public void BuyNationPackage(string packageName)
	{
		AddOnce<string>("user_packages", packageName);
	}

	// A nation's clear record in ClearNationData's own text form; null for a nation never cleared.
	public ClearNationData GetClearNationData(string nation)
	{
		string key = "user_clear_" + nation;
		if (!Utility.isValueStored(key))
			return null;
		return new ClearNationData(nation, Utility.loadValue<string>(key));
	}

	public ClearNationData GetClearNationData(Nation nation)
	{
		return GetClearNationData(nation.NationName);
	}

	public void SetClearNationData(ClearNationData data)
	{
		Utility.saveValue<string>("user_clear_" + data.nation, data.ToDataString());
	}

	public string UNick
	{
		get { return LoadString("user_nick", string.Empty); }
		set { Utility.saveValue<string>("user_nick", value); }
	}

	// A flag sprite name; "Default" until one is chosen.
	public string UNationality
	{
		get { return LoadString("user_nationality", "Default"); }
		set { Utility.saveValue<string>("user_nationality", value); }
	}

	public bool IsUNickSetting
	{
		get { return Utility.loadValue<bool>("user_nick_setting"); }
		set { Utility.saveValue<bool>("user_nick_setting", value); }
	}

	// Made at the first use and kept.
	public string UID
	{
		get
		{
			if (!Utility.isValueStored("user_uid"))
			{
				Utility.saveValue<string>("user_uid", Guid.NewGuid().ToString("N"));
			}
			return Utility.loadValue<string>("user_uid");
		}
	}

	// The server's session, kept until the server hands out another.
	public string sessionToken
	{
		get { return Utility.loadValue<string>("user_session_token"); }
		set { Utility.saveValue<string>("user_session_token", value); }
	}
}
