-- stand-in for script/multiplayer/bot.data.lua of Men of War: Assault Squad 2:
-- the unit classes and the purchase phases of the skirmish bot
UnitClass = {
	Infantry = 1,
	Vehicle = 2,
	Tank = 3,
	ArtilleryTank = 4,
}

Purchases = {
	{
		Repeat = 1,
		Units = {
			["rus"] = {
				{priority = 1.0, class = UnitClass.Tank, unit = "t34_76"}
			},
			["ger"] = {
				{priority = 1.0, class = UnitClass.Tank, unit = "pz4_g"}
			}
		}
	},
	{
		Repeat = 2,
		Units = {
			["rus"] = {
				{priority = 0.5, class = UnitClass.Tank, unit = "kv_1"}
			},
			["ger"] = {
				{priority = 0.5, class = UnitClass.Tank, unit = "tiger_1"}
			}
		}
	}
}
