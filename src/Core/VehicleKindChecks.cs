/*
 * Runs a self-check of vehicle-kind detection. It writes small .def files into a new temporary
 * folder, loads them through DefModel.Load and ModelTools.DetectType, and passes each outcome to
 * report as a pass flag, a label and the observed value. emit writes a blank line and the section
 * heading first. Any exception ends the run with one failed report, and the folder is deleted in
 * every case.
 */
using System;
using System.IO;

namespace TortaNor.Core
{
    // Self-check for the vehicle kind read from a .def: the vehicle include wins over crew,
    // selection and trace includes, aliases share a kind, the {props} roles are the fallback,
    // and the model list's type column (ModelTools.DetectType) keeps its own order.
    internal static class VehicleKindChecks
    {
        public static void Run(Action<string> emit, Action<bool, string, string> report)
        {
            emit("");
            emit("[P] 载具种类（.def 的 include 与 props）");

            // A random eight-character suffix keeps this run's folder apart from other runs and
            // from leftover folders.
            string root = Path.Combine(Path.GetTempPath(), "tortanor_kind_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                Directory.CreateDirectory(root);
                // The real vehicle include, tank, comes after the crew, selection and trace
                // includes. The check passes only if ExtName is still "tank" and the kind is Tank.
                DefModel crew = Load(root, "crew", Inc("tank_crew") + Inc("selection") + Inc("light_trace") + Inc("tank"));
                report(crew.ExtName == "tank" && crew.UnitKind == "Tank", "P130 乘员/选择框/弹道 include 不当成载具本身", crew.ExtName + " / " + crew.UnitKind);

                DefModel boat = Load(root, "boat", Inc("Boat"));
                DefModel plane = Load(root, "plane", Inc("aircraft"));
                report(boat.UnitKind == "Marine" && plane.UnitKind == "Plane", "P131 别名归到同一种类（大小写不论）", boat.UnitKind + " / " + plane.UnitKind);

                // An include of "vehicle" alone gives no kind, as the "none" case checks, so the
                // kind here must come from the props roles. The first role, armored_car, must give
                // ArmoredCar.
                DefModel props = Load(root, "props", Inc("vehicle") + "\t{props \"armored_car\" \"tank\"}\r\n");
                DefModel marine = Load(root, "marine", "\t{props \"cannon\" \"marine\"}\r\n");
                report(props.UnitKind == "ArmoredCar" && marine.UnitKind == "Marine", "P132 include 认不出时按 props 判，armored_car 不算 car，marine 最先", props.UnitKind + " / " + marine.UnitKind);

                DefModel none = Load(root, "none", Inc("vehicle"));
                report(none.UnitKind.Length == 0, "P133 都认不出时种类留空", none.UnitKind);

                // This file has both a tank include and props "light", so DetectType must return
                // "light" for the check to pass.
                string light = Write(root, "light", Inc("tank") + "\t{props \"light\" \"heavy\"}\r\n");
                string armored = Write(root, "armored", Inc("armoredcar"));
                string empty = Write(root, "empty", Inc("vehicle"));
                // A path that does not exist must give "" rather than throw.
                report(ModelTools.DetectType(light) == "light" && ModelTools.DetectType(armored) == "armoredcar"
                       && ModelTools.DetectType(empty) == "" && ModelTools.DetectType(Path.Combine(root, "missing.def")) == "",
                    "P134 列表的类型列：props 优先，armoredcar.ext 不被当成 car.ext", ModelTools.DetectType(armored));
            }
            catch (Exception ex)
            {
                report(false, "P135 载具种类测试可运行", ex.Message);
            }
            finally
            {
                // A failed delete is ignored, so cleanup cannot replace the reported result with
                // an exception.
                try { Directory.Delete(root, true); } catch { }
            }
        }

        private static string Inc(string ext)
        {
            // For example, Inc("tank") gives a tab, then (include "/properties/tank.ext"), then
            // CRLF.
            return "\t(include \"/properties/" + ext + ".ext\")\r\n";
        }

        private static string Write(string root, string name, string body)
        {
            string path = Path.Combine(root, name + ".def");
            // Wraps the body in a {game_entity ... } block and writes it as ANSI bytes through
            // ByteUtil.
            File.WriteAllBytes(path, ByteUtil.FromAnsi("{game_entity\r\n" + body + "}\r\n"));
            return path;
        }

        private static DefModel Load(string root, string name, string body)
        {
            return DefModel.Load(Write(root, name, body));
        }
    }
}
