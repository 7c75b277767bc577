/*
 * Builds the text of an entities file that lists include directives, picking one of several fixed
 * include lists from a game's Id. For chooses the array and Build writes "{entities", one
 * tab-indented (include "...") line per entry in array order, and a closing brace, joined by CRLF
 * with no line break after the brace. Minimal has the same shape with a single fixed include and
 * needs no game.
 */
using System.Text;

namespace TortaNor.Core
{
    internal static class EntitySetTemplates
    {
        public const string Minimal = "{entities" + "\r\n" +
            "\t(include \"tank_quanolia.inc\")" + "\r\n" +
            "}";

        /// <summary>
        /// Id comparisons are exact and case-sensitive. Any Id not matched below, including an
        /// empty one, falls through to As2Lines.
        /// </summary>
        public static string For(GameInfo game)
        {
            // A null game is treated as "as2", which matches no branch and so also ends in the
            // As2Lines default.
            string id = game == null ? "as2" : game.Id;
            // FowLines and MowLines hold the same entries in separate arrays, so these Ids
            // currently produce identical text.
            if (id == "fow" || id == "soldiers") return Build(FowLines);
            if (id == "mow") return Build(MowLines);
            if (id == "redtide") return Build(MowLines);
            if (id == "condemned") return Build(MowLines);
            if (id == "vietnam") return Build(MowLines);
            if (id == "assaultsquad") return Build(AsLines);
            if (id == "cta") return Build(CtaLines);
            if (id == "coldwar") return Build(ColdWarLines);
            if (id == "goh") return Build(GohLines);
            return Build(As2Lines);
        }

        private static string Build(string[] lines)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{entities").Append("\r\n");
            // Each entry is inserted verbatim with no escaping; "tank.inc" becomes a tab, (include
            // "tank.inc") and CRLF.
            for (int i = 0; i < lines.Length; i++) sb.Append('\t').Append("(include \"").Append(lines[i]).Append("\")").Append("\r\n");
            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>
        /// Static field initializers run once, in textual order, when the type is first used, so
        /// Secrets.S is called once per array at that time. The Secrets entry sits after
        /// railway.inc and before the construction entries, and output keeps this order.
        /// </summary>
        private static readonly string[] FowLines = new string[] { "generic.inc", "dummy.inc", "explosive.inc", "grenade.inc", "flora.inc", "fauna.inc", "human.inc", "vehicle.inc", "car.inc", "moto.inc", "tank.inc", "cannon.inc", "airborne.inc", "marine.inc", "railway.inc", Secrets.S(Secrets.IncFileName), "construction/post.inc", "construction/fence.inc", "construction/target.inc", "construction/shed.inc", "construction/dummy.inc", "construction/generic.inc", "construction/windows.inc", "construction/parts.inc", "construction/staged.inc", "construction/special.inc", "construction/building.inc", "construction/burning.inc", "construction/bridge.inc" };
        private static readonly string[] MowLines = new string[] { "generic.inc", "dummy.inc", "explosive.inc", "grenade.inc", "flora.inc", "fauna.inc", "human.inc", "vehicle.inc", "car.inc", "moto.inc", "tank.inc", "cannon.inc", "airborne.inc", "marine.inc", "railway.inc", Secrets.S(Secrets.IncFileName), "construction/post.inc", "construction/fence.inc", "construction/target.inc", "construction/shed.inc", "construction/dummy.inc", "construction/generic.inc", "construction/windows.inc", "construction/parts.inc", "construction/staged.inc", "construction/special.inc", "construction/building.inc", "construction/burning.inc", "construction/bridge.inc" };
        /// <summary>
        /// Extends the Fow list with dogs, skirmish, multiplayer and muzzle before the Secrets
        /// entry.
        /// </summary>
        private static readonly string[] AsLines = new string[] { "generic.inc", "dummy.inc", "explosive.inc", "grenade.inc", "flora.inc", "fauna.inc", "human.inc", "vehicle.inc", "car.inc", "moto.inc", "tank.inc", "cannon.inc", "airborne.inc", "marine.inc", "railway.inc", "dogs.inc", "skirmish.inc", "multiplayer.inc", "muzzle.inc", Secrets.S(Secrets.IncFileName), "construction/post.inc", "construction/fence.inc", "construction/target.inc", "construction/shed.inc", "construction/dummy.inc", "construction/generic.inc", "construction/windows.inc", "construction/parts.inc", "construction/staged.inc", "construction/special.inc", "construction/building.inc", "construction/burning.inc", "construction/bridge.inc" };
        /// <summary>
        /// Refers to the same array instance as AsLines, so "as2" and "assaultsquad" build
        /// identical text. It relies on AsLines being initialized first, which holds because it is
        /// declared above.
        /// </summary>
        private static readonly string[] As2Lines = AsLines;
        /// <summary>
        /// Adds helicopter.inc and stuff.inc and moves the Secrets entry to the very end, after the
        /// construction includes.
        /// </summary>
        private static readonly string[] CtaLines = new string[] { "generic.inc", "dummy.inc", "explosive.inc", "grenade.inc", "flora.inc", "fauna.inc", "human.inc", "vehicle.inc", "car.inc", "moto.inc", "tank.inc", "cannon.inc", "airborne.inc", "helicopter.inc", "marine.inc", "railway.inc", "dogs.inc", "skirmish.inc", "stuff.inc", "multiplayer.inc", "muzzle.inc", "construction/post.inc", "construction/fence.inc", "construction/target.inc", "construction/shed.inc", "construction/dummy.inc", "construction/generic.inc", "construction/windows.inc", "construction/parts.inc", "construction/staged.inc", "construction/special.inc", "construction/building.inc", "construction/burning.inc", "construction/bridge.inc", Secrets.S(Secrets.IncFileName) };
        /// <summary>
        /// Same as CtaLines plus vehicle_sound.inc after muzzle.inc.
        /// </summary>
        private static readonly string[] ColdWarLines = new string[] { "generic.inc", "dummy.inc", "explosive.inc", "grenade.inc", "flora.inc", "fauna.inc", "human.inc", "vehicle.inc", "car.inc", "moto.inc", "tank.inc", "cannon.inc", "airborne.inc", "helicopter.inc", "marine.inc", "railway.inc", "dogs.inc", "skirmish.inc", "stuff.inc", "multiplayer.inc", "muzzle.inc", "vehicle_sound.inc", "construction/post.inc", "construction/fence.inc", "construction/target.inc", "construction/shed.inc", "construction/dummy.inc", "construction/generic.inc", "construction/windows.inc", "construction/parts.inc", "construction/staged.inc", "construction/special.inc", "construction/building.inc", "construction/burning.inc", "construction/bridge.inc", Secrets.S(Secrets.IncFileName) };
        /// <summary>
        /// Uses subfolder paths such as tank/ and vehicle/, and adds foxhole, sandbag and placement
        /// construction includes, with the Secrets entry last.
        /// </summary>
        private static readonly string[] GohLines = new string[] { "generic.inc", "dummy.inc", "explosive.inc", "grenade.inc", "flora.inc", "fauna.inc", "human.inc", "weapons-defines.inc", "icon.inc", "tank/sound-defines.inc", "vehicle/vehicle-main.inc", "vehicle/car-main.inc", "vehicle/moto.inc", "tank/tank-main.inc", "tank/tank-specifics.inc", "cannon.inc", "airborne.inc", "marine.inc", "railway.inc", "dogs.inc", "skirmish.inc", "stuff.inc", "multiplayer.inc", "muzzle.inc", "shell.inc", "construction/post.inc", "construction/fence.inc", "construction/target.inc", "construction/shed.inc", "construction/dummy.inc", "construction/generic.inc", "construction/windows.inc", "construction/parts.inc", "construction/foxhole.inc", "construction/sandbag.inc", "construction/staged.inc", "construction/special.inc", "construction/building.inc", "construction/burning.inc", "construction/bridge.inc", "construction/placement.inc", Secrets.S(Secrets.IncFileName) };
    }
}
