-- stand-in for script/multiplayer/units/ger/conquest.ger.lua of Call to Arms - Gates of Hell:
-- the vehicles the German conquest bot buys
local purchases = {
	{unit = "pz3_l", class = "tank", priority = 1.0},
	{unit = "pz4_h", class = "tank", priority = 1.0},
	{unit = "tiger_e", class = "tank", priority = 0.5},
}
return purchases
