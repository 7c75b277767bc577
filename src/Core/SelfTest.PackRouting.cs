/*
 * Builds a throwaway mod folder shaped like a real unit package, runs PackageBuilder.Build on it,
 * and checks where each piece landed. The folder holds a model under a "-grp" category folder, a
 * prefixed texture, a preview, one unit icon, a set file and an interaction include with two tank
 * blocks. The checks cover trailer entry names, the section found via Secrets.TagZyb, the icon
 * section, the include section and the order of section tags. Any exception becomes a failed P63
 * report, and the temp folder is removed in every case.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TortaNor.Core
{
    internal static partial class SelfTest
    {
        private static void PackRoutingFromRealPackages()
        {
            // Eight hex characters from an "N"-format Guid give each run its own folder;
            // everything below lives under root so the finally block can delete it in one call.
            string root = Path.Combine(Path.GetTempPath(), "tortanor_route_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string srcDir = Path.Combine(root, "Mod_R");
                // The model sits three levels below its category folder, so P55 needs the builder
                // to route files found in nested category paths.
                string deepGrp = Path.Combine(srcDir, "resource\\entity\\-grp\\m35");
                Directory.CreateDirectory(deepGrp);
                File.WriteAllText(Path.Combine(deepGrp, "m35.def"), "{entity m35}\n");
                File.WriteAllText(Path.Combine(deepGrp, "m35.mdl"), "mdl");
                File.WriteAllText(Path.Combine(deepGrp, "body.ply"), "PLY");

                Directory.CreateDirectory(Path.Combine(srcDir, "resource\\texture\\common\\model\\m35"));
                // The model-name prefix lets P56 confirm it is stripped once: m35_body.dds must
                // come out as body.dds.
                File.WriteAllText(Path.Combine(srcDir, "resource\\texture\\common\\model\\m35\\m35_body.dds"), "DDS");
                File.WriteAllText(Path.Combine(srcDir, "resource\\texture\\common\\model\\m35\\0.jpg"), "JPG");

                Directory.CreateDirectory(Path.Combine(srcDir, "resource\\interface\\scene\\unit_icon"));
                // Only state 03 is supplied, with 11 bytes, so P59 can tell the real file (length
                // 11) from the zero-length entries expected for 00 to 02.
                File.WriteAllBytes(Path.Combine(srcDir, "resource\\interface\\scene\\unit_icon\\m35_03.tga"),
                    new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 });

                Directory.CreateDirectory(Path.Combine(srcDir, "resource\\set\\stuff\\gun"));
                File.WriteAllText(Path.Combine(srcDir, "resource\\set\\stuff\\gun\\m35_gun"), "{from \"pattern gun\"}\n");

                Directory.CreateDirectory(Path.Combine(srcDir, "resource\\set\\interaction_entity"));
                // Two blocks, "other tank" first and this model's second; P60 expects the section
                // to start at the m35 block and hold nothing from the other.
                File.WriteAllText(Path.Combine(srcDir, "resource\\set\\interaction_entity\\tank_quanolia.inc"),
                    "{\"other tank\"\n\t{link_sound \"engine\" \"vehicle/other\"}\n}\n"
                  + "{\"m35 tank\"\n\t{on \"add_movement_sound\" overload\n\t\t{link_sound \"engine\" \"vehicle/m35\"}\n\t}\n}\n");

                var req = new BuildRequest();
                req.SourceDirectory = srcDir;
                req.ModelName = "m35";
                BuildReport rep;
                QuanoliaPackage p = PackageBuilder.Build(req, out rep);

                var names = new List<string>();
                // The joined trailer names also serve as the detail text for every trailer check.
                for (int k = 0; k < p.TrailerEntries.Count; k++) names.Add(p.TrailerEntries[k].Name);
                string all = string.Join(",", names.ToArray());

                // 真实包：模型本体进尾部区时只留文件名 m35.def/m35.mdl/body.ply
                Report(names.Contains("m35.def") && names.Contains("m35.mdl") && names.Contains("body.ply"),
                    "P55 分类目录下的模型本体进尾部区（不再整批掉进 [zyb]）", all);
                // 真实包：贴图只去一层 <模型>_ 前缀（m35_body.dds -> body_*.dds）
                Report(names.Contains("body.dds") && !names.Contains("m35_body.dds"),
                    "P56 贴图进尾部区时去掉 <模型>_ 前缀（真实包里是 body_am.dds 这种裸名）", all);
                Report(names.Contains("0.jpg"), "P57 小预览 0.jpg 留在尾部区", all);
                QuanoliaSection yb = p.Find(Secrets.S(Secrets.TagZyb));
                // A missing section gives empty text, and the absence checks at P58 then pass.
                string ybText = yb == null ? "" : EntryNamesOf(yb);
                Report(
                    ybText.IndexOf("m35.def", StringComparison.OrdinalIgnoreCase) < 0
                    && ybText.IndexOf("m35\\", StringComparison.OrdinalIgnoreCase) < 0,
                    "P58 模型本体不再被当成资源包条目", ybText);
                QuanoliaSection icon = p.Find(Secrets.S(Secrets.TagUnitIcon));
                Report(icon != null && icon.Entries.Count == 4
                    && icon.Entries[0].Name == "00" && icon.Entries[3].Name == "03"
                    && icon.Entries[3].Data.Length == 11 && icon.Entries[0].Data.Length == 0,
                    "P59 图标段固定补齐 00..03 四态（缺的是 0 字节占位）", icon == null ? "无段" : EntryNamesOf(icon));
                QuanoliaSection incSec = p.Find(Secrets.S(Secrets.TagTankInc));
                string incText = incSec == null ? "" : ByteUtil.ToAnsi(incSec.Raw);
                Report(incText.StartsWith("{\"m35 tank\"", StringComparison.OrdinalIgnoreCase)
                    && incText.IndexOf("other tank", StringComparison.OrdinalIgnoreCase) < 0,
                    "P60 [tank_inc] 只装本模型那一段（不带原版的 tank1 模板）",
                    incText.Length > 40 ? incText.Substring(0, 40).Replace("\r", "").Replace("\n", " ") : incText);
                string tags = TagListOf(p);
                Report(tags.IndexOf(Secrets.S(Secrets.TagSound2), StringComparison.OrdinalIgnoreCase) < 0
                    && tags.IndexOf("vehicle_view", StringComparison.OrdinalIgnoreCase) < 0,
                    "P61 空 sound2 / vehicle_view 段不写（真实包里就没有这两段）", tags);
                // Needs "wot" found after position 0 and before the Secrets.TagWots tag in the
                // comma-joined list; both are plain case-insensitive substring searches.
                Report(tags.IndexOf("wot", StringComparison.OrdinalIgnoreCase) > 0
                    && tags.IndexOf(Secrets.S(Secrets.TagWots), StringComparison.OrdinalIgnoreCase) > 0
                    && tags.IndexOf("wot", StringComparison.OrdinalIgnoreCase) < tags.IndexOf(Secrets.S(Secrets.TagWots), StringComparison.OrdinalIgnoreCase),
                    "P62 段顺序 [wot] 在 [Wots] 前（与真实包尾部一致）", tags);
            }
            catch (Exception ex)
            {
                Report(false, "P63 打包归类规则测试可运行", ex.Message);
            }
            finally
            {
                // Cleanup errors are swallowed so a locked file cannot turn a finished run into an
                // exception.
                try { Directory.Delete(root, true); }
                catch { /* 忽略 */ }
            }
        }
    }
}
