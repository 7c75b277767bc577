/*
 * Runs the program's built-in self-test and returns an exit code: 0 when every check passes, 1
 * when any check fails, and 2 when a probe is requested without a readable file. Run clears the
 * shared static counters and report buffer, optionally probes a real package, then calls each test
 * group in a fixed order. Each group writes its results through Report, which counts them and
 * passes the line to Emit. Emit sends every line to both the console and the _report buffer, and
 * FlushReport writes that buffer to a file at the end. The archive, install and version groups
 * work in a fresh temporary folder and try to delete it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TortaNor.Core
{
    /// <summary>
    /// 内置自检：用真实包验证"读进来 ▸ 写回去 ▸ 字节没变"。
    ///
    /// 兼容性是这个项目唯一不能错的事 —— 改坏一个字节，包就可能白装。
    /// </summary>
    internal static partial class SelfTest
    {
        /// <summary>
        /// Pass and fail counters shared by all test groups, including the external checks that
        /// receive Report as a delegate. Only Report changes them, and Run resets both to zero
        /// before a run.
        /// </summary>
        private static int _pass;
        private static int _fail;


        /// <summary>
        /// Path of the report file written by the most recent FlushReport. It is set to an empty
        /// string when writing the report failed.
        /// </summary>
        public static string LastReportFile { get { return _reportFile; } }
        /// <summary>
        /// These counters keep their values after Run returns, so a caller can show the totals of
        /// the last run without parsing the report.
        /// </summary>
        public static int LastPass { get { return _pass; } }
        public static int LastFail { get { return _fail; } }

        /// <summary>
        /// Counts one check and emits one line for it. The detail text is appended after an arrow
        /// only when it is non-null and non-empty. For example, Report(false, "A1 条目数量", "实际 2")
        /// adds one to _fail and emits "  [FAIL] A1 条目数量  -&gt;  实际 2". Both prefixes have the same
        /// width, so check names line up in the output.
        /// </summary>
        private static void Report(bool ok, string name, string detail)
        {
            if (ok) _pass++; else _fail++;
            Emit((ok ? "  [OK]   " : "  [FAIL] ") + name + (detail == null || detail.Length == 0 ? "" : "  ->  " + detail));
        }

        // 同时写进控制台和报告缓冲。
        private static void Emit(string line)
        {
            // The console gets the line first so progress shows live, and the buffer gets the same
            // text so the saved file matches the screen.
            ConsoleKit.WriteLine(line);
            _report.AppendLine(line);
        }

        // 自检要落盘：双击 exe 的窗口：如果把所有输出留在内存里，一旦退出就没了。
        private static void FlushReport()
        {
            // Any failure here, such as an unwritable log directory, is swallowed. The test
            // outcome and exit code do not depend on whether the report could be saved.
            try
            {
                string dir = Logger.LogDirectory;
                Directory.CreateDirectory(dir);
                // The file name is fixed, so each run replaces the previous report.
                _reportFile = Path.Combine(dir, "selftest.txt");
                File.WriteAllText(_reportFile, _report.ToString(), Encoding.UTF8);
            }
            catch
            {
                // An empty path tells callers of LastReportFile that no report was written.
                _reportFile = "";
            }
        }

        /// <param name="samplePath">真实包路径；null 则只跑合成测试。</param>
        /// <param name="probe">true 时先对包做结构探针。</param>
        public static int Run(string samplePath, bool probe)
        {
            // All state is static and lives across calls, so without this reset a second run would
            // add to the old counts and old report text.
            _pass = _fail = 0;
            // Setting Length to zero empties the existing builder in place rather than allocating
            // a new one.
            _report.Length = 0;
            Emit("Mow_tank 兼容性自检 / compatibility self-test");
            Emit("--------------------------------------------------------");

            if (probe)
            {
                // Exit code 2 keeps "no input" apart from "tests failed" (1). The report is still
                // flushed so this message survives after the window closes.
                if (string.IsNullOrEmpty(samplePath) || !File.Exists(samplePath))
                {
                    Emit("找不到包文件：请先用 --probe <文件> 指定一个 .mow_quanolia/.mow_bak");
                    FlushReport();
                    return 2;
                }
                // The probe only emits descriptive lines and never calls Report, so it adds
                // nothing to the pass or fail counts.
                ProbeFile(samplePath);
            }

            // Groups run in a fixed order, and each starts with its own heading line. The archive,
            // install and version groups shown here catch their own exceptions and record them as
            // a single failure, so the next group still runs.
            SyntheticTests();
            InstallCompatTests();
            ArchiveModTests();
            VersionCompatTests();
            CrossVersionCompatTests();
            CompatPreviewTests();
            GohReinforceTests();
            StuffModelTests();
            StuffSemanticsTests();
            StuffCurveTests();
            FxLibraryTests();
            MtlMaterialTests();
            StuffPresetTests();
            LocCompletenessTests();
            ModEditorTests();
            DefModelTests();
            RegistryDetectTests();
            ModOptionsTests();
            ModelArtTests();
            ModelRenameTests();
            TogglePersistenceTests();
            WeaponMountTests();
            // These checks receive Emit and Report as delegates, so their lines and counts go into
            // the same buffer and counters as the local groups.
            ModelPackChecks.Run(Emit, Report);
            OfficialStuffChecks.Run(Emit, Report);
            VehicleKindChecks.Run(Emit, Report);
            ReinforceTests();
            GameUnitsetTests();
            LocalizationDeleteTests();
            ModelSyncTests();
            IconPsdTests();

            // The real-package round trip needs an existing sample file. Otherwise a SKIP line is
            // emitted, and it counts as neither a pass nor a fail.
            if (!string.IsNullOrEmpty(samplePath) && File.Exists(samplePath))
                RealPackageTests(samplePath);
            else
                Emit("  [SKIP] 真实包测试（未提供 .mow_quanolia 样本）");

            Emit("--------------------------------------------------------");
            Emit(string.Format("结果: 通过 {0}，失败 {1}", _pass, _fail));
            // 先刷新控制台输出，再落盘报告。
            ConsoleKit.Flush();
            FlushReport();
            // The process exit code is 0 only when _fail is zero. Probe-only problems do not
            // affect it.
            return _fail == 0 ? 0 : 1;
        }

        #region 真实包：探针 + 往返

        /// <summary>
        /// Loads a package through PackageIo.Load, which also reports where the bytes came from. It
        /// then shows sizes and the parsed structure and checks whether Build reproduces the file
        /// byte for byte. Only the Build step sits inside the try, so a load failure ends the probe
        /// with a message. A mismatch is reported with the first differing offset and a hex excerpt
        /// from each side.
        /// </summary>
        private static void ProbeFile(string path)
        {
            Emit("");
            Emit("结构报告 " + path);
            string origin;
            byte[] raw;
            try { raw = PackageIo.Load(path, out origin); }
            catch (Exception e) { Emit("读取失败: " + e.Message); return; }
            // The origin is shown only when it is present and differs from "raw" in a
            // case-insensitive comparison.
            if (!string.IsNullOrEmpty(origin) && !string.Equals(origin, "raw", StringComparison.OrdinalIgnoreCase))
                Emit("来源: " + origin);
            Emit(string.Format("文件大小: {0} 字节 ({1})", raw.Length, ByteUtil.DescribeBytes(raw.Length)));
            QuanoliaPackage pkg = QuanoliaPackage.Parse(raw);
            Emit(pkg.Describe());
            try
            {
                byte[] rebuilt = pkg.Build();
                // A length difference counts as a mismatch even when one array is a prefix of the
                // other.
                if (rebuilt.Length == raw.Length && ByteUtil.Equals(rebuilt, raw))
                    Emit("rebuild       : 与原文件逐字节一致（" + rebuilt.Length + " 字节）");
                else
                {
                    int at = 0;
                    while (at < raw.Length && at < rebuilt.Length && raw[at] == rebuilt[at]) at++;
                    Emit(string.Format("rebuild       : 不一致，首个差异在偏移 {0}（原 {1} 字节 / 重建 {2} 字节）",
                        at, raw.Length, rebuilt.Length));
                    Emit("  原: " + HexAt(raw, at) + "   重建: " + HexAt(rebuilt, at));
                }
            }
            catch (Exception e) { Emit("rebuild       : 失败 " + e.Message); }
        }

        /// <summary>
        /// Formats up to 12 bytes starting at the offset as uppercase two-digit hex separated by
        /// spaces. It returns "&lt;eof&gt;" for null data or an offset outside the array. Example:
        /// with 5 bytes and an offset of 3, n is 2 and the result is two hex pairs.
        /// </summary>
        private static string HexAt(byte[] data, int at)
        {
            if (data == null || at < 0 || at >= data.Length) return "<eof>";
            int n = Math.Min(12, data.Length - at);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < n; i++)
            {
                if (i > 0) sb.Append(' ');
                sb.Append(data[at + i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs entirely in memory with hand-built data. Each part writes a structure, reads it
        /// back, writes it again and compares the bytes. A5 reuses texRaw, resRaw and ddsRaw from
        /// A1, A3 and A4 as section payloads, so the container test also depends on those layouts.
        /// A6 rebuilds the same package from entries alone.
        /// </summary>
        private static void SyntheticTests()
        {
            Emit("");
            Emit("[A] 合成包测试");

            // A1：条目列表段往返
            List<QuanoliaEntry> src = new List<QuanoliaEntry>();
            // The third constructor argument comes back as HasTypePrefix, as the checks below
            // show. Mixing false and true here proves that each entry keeps its own flag through a
            // round trip.
            src.Add(new QuanoliaEntry("ammo_pickup\\ammo_pickup.def", Encoding.ASCII.GetBytes("{game_entity ...}\r\n}\r\n"), false));
            src.Add(new QuanoliaEntry("ammo_pickup\\ammo_pickup.mdl", Encoding.ASCII.GetBytes("Exported by: test\r\n"), true));
            // The payload includes zero and high byte values, so a write/read path that treated
            // entries as text would change it.
            src.Add(new QuanoliaEntry("ammo_pickup\\ammo_pickup.ply", new byte[] { 0x50, 0x4C, 0x59, 0x00, 0x01, 0x80, 0xFF }, true));
            byte[] texRaw = QuanoliaLayout.WriteEntryList(src, Secrets.S(Secrets.TagAmmos), Secrets.S(Secrets.TypeAmmo));
            List<QuanoliaEntry> back = QuanoliaLayout.ReadEntryList(texRaw, Secrets.S(Secrets.TagAmmos), Secrets.S(Secrets.TypeAmmo));
            Report(back.Count == 3, "A1 条目数量", "实际 " + back.Count);
            // The read-back list is written again with the same tag and type and compared with the
            // first output. This catches any field the reader drops or normalises.
            Report(RawEquals(texRaw, QuanoliaLayout.WriteEntryList(back, Secrets.S(Secrets.TagAmmos), Secrets.S(Secrets.TypeAmmo))), "A1 字节往返", null);
            Report(back[0].Name == "ammo_pickup\\ammo_pickup.def" && !back[0].HasTypePrefix, "A1 首条目无前缀", back[0].Name);
            Report(back[1].Name == "ammo_pickup\\ammo_pickup.mdl" && back[1].HasTypePrefix, "A1 次条目带 <ammo> 前缀", back[1].Name);

            // A2：另一种条目列表段往返，二进制负载
            List<QuanoliaEntry> str = new List<QuanoliaEntry>();
            str.Add(new QuanoliaEntry("a.def", Encoding.ASCII.GetBytes("{x \"y\"}\r\n"), false));
            str.Add(new QuanoliaEntry("b.dds", new byte[] { 0x44, 0x53, 0x44, 0x20, 0x7C, 0x00, 0x00, 0x00 }, true));
            byte[] strRaw = QuanoliaLayout.WriteEntryList(str, Secrets.S(Secrets.TagShells), Secrets.S(Secrets.TypeShell));
            List<QuanoliaEntry> strBack = QuanoliaLayout.ReadEntryList(strRaw, Secrets.S(Secrets.TagShells), Secrets.S(Secrets.TypeShell));
            // The && short-circuits, so strBack[1] is only touched after the count is confirmed as
            // 2.
            Report(strBack.Count == 2 && ByteUtil.Equals(strBack[1].Data, str[1].Data), "A2 二进制负载不被破坏", null);

            // A3：资源包
            List<QuanoliaEntry> res = new List<QuanoliaEntry>();
            res.Add(new QuanoliaEntry(@"sound\vehicle\T90A\T90A_Turret.wav", new byte[] { 0x52, 0x49, 0x46, 0x46, 0x00, 0x01 }, false));
            res.Add(new QuanoliaEntry(@"texture\fx\smoke_00.ebm", new byte[] { 0x01, 0x02, 0x03 }, false));
            byte[] resRaw = QuanoliaLayout.WriteResourcePack(res);
            List<QuanoliaEntry> resBack = QuanoliaLayout.ReadResourcePack(resRaw);
            Report(resBack.Count == 2, "A3 资源包条目数", "实际 " + resBack.Count);
            Report(resBack[0].Name == @"sound\vehicle\T90A\T90A_Turret.wav" && ByteUtil.Equals(resBack[0].Data, res[0].Data), "A3 资源包名字+内容", resBack[0].Name);
            Report(RawEquals(resRaw, QuanoliaLayout.WriteResourcePack(resBack)), "A3 资源包字节往返", null);

            // A4：DDS 贴图区
            List<QuanoliaEntry> dds = new List<QuanoliaEntry>();
            byte[] png = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82 };
            byte[] fakeDds = new byte[64];
            // Because the array is shorter than 251, each byte equals its index (0 to 63).
            for (int i = 0; i < fakeDds.Length; i++) fakeDds[i] = (byte)(i % 251);
            // The first entry's data is the 17-byte array twice (34 bytes), and the second is 64
            // bytes followed by the same 17 (81 bytes). Names must still be located correctly when
            // payloads repeat each other's content.
            dds.Add(new QuanoliaEntry("0.jpg", ByteUtil.Concat(new[] { png, png }), false));
            dds.Add(new QuanoliaEntry("body_am.dds", ByteUtil.Concat(new[] { fakeDds, png }), false));
            byte[] ddsRaw = QuanoliaLayout.WriteDdsTrailer(dds);
            List<QuanoliaEntry> ddsBack = QuanoliaLayout.ReadDdsTrailer(ddsRaw);
            Report(ddsBack.Count == 2, "A4 贴图条目数", "实际 " + ddsBack.Count);
            Report(ddsBack[0].Name == "0.jpg" && ddsBack[1].Name == "body_am.dds", "A4 贴图名字定位", ddsBack[0].Name + " | " + ddsBack[1].Name);
            Report(RawEquals(ddsRaw, QuanoliaLayout.WriteDdsTrailer(ddsBack)), "A4 贴图字节往返", null);

            // A5：包容器层（拼一个最小包，验证段表/头部往返）
            QuanoliaPackage made = new QuanoliaPackage();
            // The header text has the form name=display. The check at A5 expects "test_mod" as
            // PackageName and "Test Mod" as DisplayName.
            made.HeaderRaw = ByteUtil.FromAnsi("test_mod=Test Mod");
            // The sections cover all three kinds used here (Single, ResourcePack, EntryList). One
            // of them has an empty payload, so zero-length sections must survive parsing and
            // rebuilding.
            made.Sections.Add(new QuanoliaSection(Secrets.S(Secrets.TagJpg), new byte[] { 0x01, 0x02, 0x03, 0x04 }, QuanoliaSectionKind.Single));
            made.Sections.Add(new QuanoliaSection(Secrets.S(Secrets.TagZyb), resRaw, QuanoliaSectionKind.ResourcePack));
            made.Sections.Add(new QuanoliaSection(Secrets.S(Secrets.TagAmmo), texRaw, QuanoliaSectionKind.EntryList));
            made.Sections.Add(new QuanoliaSection(Secrets.S(Secrets.TagTankInc), ByteUtil.FromAnsi("{\"tank1\"\r\n}\r\n"), QuanoliaSectionKind.Single));
            made.Sections.Add(new QuanoliaSection(Secrets.S(Secrets.TagWots), new byte[0], QuanoliaSectionKind.Single));
            made.TrailerRaw = ddsRaw;
            byte[] madeRaw = made.Build();
            QuanoliaPackage reparsed = QuanoliaPackage.Parse(madeRaw);
            Report(reparsed.PackageName == "test_mod" && reparsed.DisplayName == "Test Mod", "A5 头部 name=display", reparsed.PackageName + "/" + reparsed.DisplayName);
            Report(reparsed.Sections.Count == made.Sections.Count, "A5 段数量", "实际 " + reparsed.Sections.Count);
            // Rebuilding the reparsed package must give exactly madeRaw, which proves that parsing
            // loses nothing at the container level.
            Report(RawEquals(madeRaw, reparsed.Build()), "A5 容器字节往返", null);

            // A6：整包条目级重建（绕过原始字节直通，验证条目化路径）
            QuanoliaPackage rebuilt = new QuanoliaPackage();
            rebuilt.HeaderRaw = reparsed.HeaderRaw;
            for (int i = 0; i < reparsed.Sections.Count; i++)
            {
                QuanoliaSection s0 = reparsed.Sections[i];
                QuanoliaSection s1 = new QuanoliaSection(s0.Tag, new byte[0], s0.Kind);
                s1.SetEntries(s0.Entries);
                rebuilt.Sections.Add(s1);
            }
            rebuilt.TrailerRaw = QuanoliaLayout.WriteDdsTrailer(reparsed.TrailerEntries);
            // Build is called twice: once for the equality test and once so that DiffHint can
            // describe the difference when the test fails.
            Report(RawEquals(madeRaw, rebuilt.Build()), "A6 条目级重建一致", DiffHint(madeRaw, rebuilt.Build()));
        }

        #endregion

        #region 压缩包 MOD 导入（zip / rar / 7z）

        // 压缩包导入的自检。
        private static void ArchiveModTests()
        {
            Emit("");
            Emit("[Z] 压缩包 MOD 导入");
            // The "N" format gives 32 hex digits without hyphens. The first 8 are used to keep the
            // folder name short but unique per run.
            string root = Path.Combine(Path.GetTempPath(), "tortanor_arc_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                // 被解包出来的 MOD 文件夹：带一层包裹目录
                string extracted = Path.Combine(root, "extracted");
                string wrapper = Path.Combine(extracted, "MyMod");
                Directory.CreateDirectory(Path.Combine(wrapper, "resource", "set", "stuff", "gun"));
                Directory.CreateDirectory(Path.Combine(wrapper, "resource", "entity", "vehicles", "m1"));
                File.WriteAllText(Path.Combine(wrapper, "mod.info"), "Name=MyMod\r\n", Encoding.UTF8);
                File.WriteAllText(Path.Combine(wrapper, "resource\\set\\stuff\\gun\\shared_gun"), "zip-gun", Encoding.ASCII);
                File.WriteAllText(Path.Combine(wrapper, "resource\\entity\\vehicles\\m1\\m1.def"), "zip-def", Encoding.ASCII);

                // 一个已经装了 MOD 的目标目录，里面有一份同名的共用资源
                string target = Path.Combine(root, "mods", "Target");
                Directory.CreateDirectory(Path.Combine(target, "resource", "set", "stuff", "gun"));
                File.WriteAllText(Path.Combine(target, "mod.info"), "Name=Target\r\n", Encoding.UTF8);
                string localGun = Path.Combine(target, "resource\\set\\stuff\\gun\\shared_gun");
                File.WriteAllText(localGun, "local-gun", Encoding.ASCII);

                // The outer folder alone must not count as a MOD layout, while the wrapper inside
                // it must, so the importer has to descend one level.
                Report(!ArchiveModImporter.HasModLayout(extracted) && ArchiveModImporter.HasModLayout(wrapper), "Z1 识别外层包裹目录", null);

                ArchiveImportResult r = ArchiveModImporter.ImportFolder(extracted, target);
                Report(r.Failed == 0, "Z1 导入无错误", r.Errors.Count > 0 ? r.Errors[0] : null);
                // The wrapper holds three files. mod.info and shared_gun already exist in the
                // target and are kept (2), while m1.def is new and written (1).
                Report(r.Written == 1 && r.Kept == 2, "Z2 写入 1 / 保留 2", "written " + r.Written + ", kept " + r.Kept);
                Report(File.ReadAllText(localGun, Encoding.ASCII) == "local-gun", "Z2 共用 gun 保留", null);
                Report(File.ReadAllText(Path.Combine(target, "mod.info"), Encoding.UTF8) == "Name=Target\r\n", "Z2 已有 mod.info 保留", null);
                Report(File.ReadAllText(Path.Combine(target, "resource\\entity\\vehicles\\m1\\m1.def"), Encoding.ASCII) == "zip-def", "Z2 模型自身文件覆盖写入", null);
                Report(!Directory.Exists(Path.Combine(target, "MyMod")), "Z3 不产生 mods\\Target\\MyMod 嵌套", null);

                // 直接导入一个打成 zip 的 MOD
                var zipEntries = new Dictionary<string, byte[]>();
                zipEntries.Add("MyMod/mod.info", ByteUtil.FromAnsi("Name=ZipMod\r\n"));
                zipEntries.Add("MyMod/resource/set/stuff/gun/zip_gun", ByteUtil.FromAnsi("zip-only"));
                zipEntries.Add("MyMod/resource/entity/vehicles/m2/m2.def", ByteUtil.FromAnsi("zip-def2"));
                string zipPath = Path.Combine(root, "mod.zip");
                WriteTestZip(zipPath, zipEntries);

                // Both detection methods must agree that this zip is a MOD folder archive.
                Report(ArchiveModImporter.LooksLikeModZip(zipPath) && ArchiveModImporter.LooksLikeModArchive(zipPath), "Z4 zip 识别为 MOD 目录包", null);

                string target2 = Path.Combine(root, "mods", "Target2");
                Directory.CreateDirectory(target2);
                ArchiveImportResult z = ArchiveModImporter.ImportArchive(zipPath, target2);
                Report(z.Failed == 0 && z.Written == 3, "Z4 zip 导入 3 个文件", "written " + z.Written + ", failed " + z.Failed);
                Report(File.Exists(Path.Combine(target2, "resource\\entity\\vehicles\\m2\\m2.def")) && !Directory.Exists(Path.Combine(target2, "MyMod")), "Z4 zip 包裹目录被剥离", null);

                // zip 里放的如果是一个真 .mow_quanolia 包，就不能当 MOD 包导入
                var notMod = new Dictionary<string, byte[]>();
                // The single entry only has the package extension and its content is not a real
                // package. Detection must still reject the zip as a MOD archive.
                notMod.Add("t-90.mow_quanolia", ByteUtil.FromAnsi("not-a-real-package"));
                string fakeZip = Path.Combine(root, "pkg.zip");
                WriteTestZip(fakeZip, notMod);
                Report(!ArchiveModImporter.LooksLikeModZip(fakeZip) && !ArchiveModImporter.LooksLikeModArchive(fakeZip), "Z5 含 .mow_quanolia 的 zip 仍按模型包处理", null);
            }
            catch (Exception e) { Report(false, "Z 压缩包 MOD 导入", e.Message); }
            finally { try { if (Directory.Exists(root)) Directory.Delete(root, true); } catch { } }
        }

        /// <summary>按游戏自带的 Hook_AK74.zip / Hook_Cougar.zip 的同一方式手搭一份 zip：deflate，UTF-8 文件名，
        /// 通用标记带 bit 11（UTF-8）。</summary>
        private static void WriteTestZip(string path, Dictionary<string, byte[]> entries)
        {
            // The same key list drives both loops, so local headers and central directory records
            // match by index. The packed, crcs and offsets lists are filled in that same order.
            List<string> names = new List<string>(entries.Keys);
            List<byte[]> packed = new List<byte[]>();
            List<uint> crcs = new List<uint>();
            List<long> offsets = new List<long>();
            ByteUtil.EnsureParentDirectory(path);
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (BinaryWriter w = new BinaryWriter(fs))
            {
                for (int i = 0; i < names.Count; i++)
                {
                    byte[] raw = entries[names[i]];
                    byte[] deflated;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // leaveOpen is true so the MemoryStream stays usable. Disposing the
                        // DeflateStream at the end of the using flushes the last compressed bytes
                        // before ToArray is called.
                        using (System.IO.Compression.DeflateStream d = new System.IO.Compression.DeflateStream(ms, System.IO.Compression.CompressionMode.Compress, true))
                            d.Write(raw, 0, raw.Length);
                        deflated = ms.ToArray();
                    }
                    // Backslashes become '/', the ZIP path separator. The name is encoded as UTF-8
                    // to match flag bit 11.
                    byte[] nm = Encoding.UTF8.GetBytes(names[i].Replace('\\', '/'));
                    // The stream position is taken before the local header is written, because the
                    // central directory must point at the start of that header.
                    offsets.Add(fs.Position);
                    packed.Add(deflated);
                    // The CRC is computed over the uncompressed bytes, as ZIP requires, while the
                    // sizes below record both compressed and uncompressed lengths.
                    crcs.Add(ZipStore.Crc32(raw));
                    // ZIP local file header written little-endian by BinaryWriter: signature,
                    // version needed, flags, method 8 (deflate), time and date fields, CRC, sizes,
                    // name length, and an extra-field length of zero. The name and compressed data
                    // follow it.
                    w.Write(0x04034B50u); w.Write((ushort)20); w.Write((ushort)0x0800); w.Write((ushort)8);
                    w.Write((ushort)0); w.Write((ushort)0x0021); w.Write(crcs[i]);
                    w.Write((uint)deflated.Length); w.Write((uint)raw.Length);
                    w.Write((ushort)nm.Length); w.Write((ushort)0);
                    w.Write(nm); w.Write(deflated);
                }
                long dirStart = fs.Position;
                for (int i = 0; i < names.Count; i++)
                {
                    byte[] nm = Encoding.UTF8.GetBytes(names[i].Replace('\\', '/'));
                    // Central directory record: signature and two version fields, then the same
                    // flags, method, time, date, CRC and sizes as the local header. Next come the
                    // name length, zero extra and comment lengths, zero disk and attribute fields,
                    // the local header offset recorded earlier, and the name.
                    w.Write(0x02014B50u); w.Write((ushort)20); w.Write((ushort)20);
                    w.Write((ushort)0x0800); w.Write((ushort)8); w.Write((ushort)0); w.Write((ushort)0x0021);
                    w.Write(crcs[i]); w.Write((uint)packed[i].Length); w.Write((uint)entries[names[i]].Length);
                    w.Write((ushort)nm.Length); w.Write((ushort)0); w.Write((ushort)0);
                    w.Write((ushort)0); w.Write((ushort)0); w.Write((uint)0); w.Write((uint)offsets[i]); w.Write(nm);
                }
                // The directory size is measured from the stream, so it covers every record
                // written in the second loop.
                long dirSize = fs.Position - dirStart;
                // End-of-central-directory record: disk numbers 0, entry count for this disk and
                // in total, directory size and start offset, and a comment length of zero.
                w.Write(0x06054B50u); w.Write((ushort)0); w.Write((ushort)0);
                w.Write((ushort)names.Count); w.Write((ushort)names.Count);
                w.Write((uint)dirSize); w.Write((uint)dirStart); w.Write((ushort)0);
            }
        }

        #endregion

        // ------------------------------------------------------------ install

        private static void InstallCompatTests()
        {
            Emit("");
            Emit("[I] 兼容安装（共用资源不覆盖）");
            // Each group uses its own random temporary root, so groups do not see each other's
            // files and the finally block can delete the whole tree.
            string root = Path.Combine(Path.GetTempPath(), "tortanor_compat_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                // 一个空的游戏目录，里面有 mods 子目录
                string gameRoot = Path.Combine(root, "game");
                Directory.CreateDirectory(Path.Combine(gameRoot, "mods"));

                // 手工拼一个最小包：gun 段 + structure 段 + 图标段
                QuanoliaPackage pkg = new QuanoliaPackage();
                pkg.HeaderRaw = ByteUtil.FromAnsi("compat=Compat Test");
                QuanoliaSection gun = new QuanoliaSection(Secrets.S(Secrets.TagGun), new byte[0], QuanoliaSectionKind.EntryList);
                var gunEntries = new List<QuanoliaEntry>();
                gunEntries.Add(new QuanoliaEntry("gun\\shared_gun", ByteUtil.FromAnsi("v1"), false));
                gun.SetEntries(gunEntries);
                pkg.Sections.Add(gun);
                QuanoliaSection st = new QuanoliaSection(Secrets.S(Secrets.TagStructure), new byte[0], QuanoliaSectionKind.EntryList);
                var stEntries = new List<QuanoliaEntry>();
                stEntries.Add(new QuanoliaEntry("body.mtl", ByteUtil.FromAnsi("own1"), false));
                st.SetEntries(stEntries);
                pkg.Sections.Add(st);
                QuanoliaSection icon = new QuanoliaSection(Secrets.S(Secrets.TagUnitIcon), new byte[0], QuanoliaSectionKind.EntryList);
                var iconEntries = new List<QuanoliaEntry>();
                iconEntries.Add(new QuanoliaEntry("00", ByteUtil.FromAnsi("icon1"), false));
                icon.SetEntries(iconEntries);
                pkg.Sections.Add(icon);

                // The third argument becomes a folder level in the structure path checked below
                // (structure\m1\body.mtl).
                InstallTarget target = PackageInstaller.BuildTarget(gameRoot, "CompatTest", "m1");

                // 规划阶段就带出保留标记
                InstallResult plan = PackageInstaller.Plan(pkg, target);
                bool pgun = false, pst = false;
                for (int i = 0; i < plan.Planned.Count; i++)
                {
                    PlannedFile pf = plan.Planned[i];
                    if (pf.SourceName == "gun\\shared_gun") pgun = pf.SkipIfExists;
                    if (pf.SourceName == "body.mtl") pst = pf.SkipIfExists;
                }
                Report(pgun, "I1 共用 gun 标记为保留", null);
                Report(!pst, "I1 模型自身 structure 不标记保留", null);

                // 第一次安装：两个文件都还不存在，都会写入
                InstallResult r1 = PackageInstaller.Apply(pkg, target, false);
                // These paths show where the gun and structure sections land inside the target's
                // base directory.
                string gunPath = Path.Combine(target.BaseDirectory, @"resource\set\stuff\gun\shared_gun");
                string stPath = Path.Combine(target.BaseDirectory, @"resource\interface\scene\structure\m1\body.mtl");
                Report(r1.Errors.Count == 0 && File.Exists(gunPath) && File.Exists(stPath), "I2 首次安装写入文件", r1.Errors.Count > 0 ? r1.Errors[0] : gunPath);

                // 模拟共用资源已被另一个模型装在那里，内容不同
                File.WriteAllText(gunPath, "other-model", Encoding.ASCII);
                File.WriteAllText(stPath, "local-own", Encoding.ASCII);

                // 再装本模型
                InstallResult r2 = PackageInstaller.Apply(pkg, target, false);
                string gunAfter = File.ReadAllText(gunPath, Encoding.ASCII);
                string stAfter = File.ReadAllText(stPath, Encoding.ASCII);
                Report(gunAfter == "other-model", "I3 已存在的共用 gun 不被覆盖", gunAfter);
                Report(stAfter == "own1", "I3 模型自身 structure 按包覆盖", stAfter);
                Report(r2.Errors.Count == 0, "I3 二次安装无错误", r2.Errors.Count > 0 ? r2.Errors[0] : null);

                // 卸载：只删模型自身的文件，共用的一律保留
                InstallResult ru = PackageInstaller.Uninstall(pkg, target, false);
                Report(File.Exists(gunPath), "I4 卸载保留共用 gun", null);
                Report(!File.Exists(stPath), "I4 卸载删除模型自身 structure", null);
                Report(ru.Errors.Count == 0, "I4 卸载无错误", ru.Errors.Count > 0 ? ru.Errors[0] : null);
            }
            catch (Exception e) { Report(false, "I 兼容安装", e.Message); }
            finally { try { if (Directory.Exists(root)) Directory.Delete(root, true); } catch { } }
        }

        // ------------------------------------------------------------ versions

        // 全游戏版本兼容的自检：用空的 MOD 文件夹 + 版本档案层，不需要真实游戏目录。
        private static void VersionCompatTests()
        {
            Emit("");
            Emit("[V] 全版本兼容安装");
            string root = Path.Combine(Path.GetTempPath(), "tortanor_ver_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            try
            {
                string gameRoot = Path.Combine(root, "game");
                Directory.CreateDirectory(Path.Combine(gameRoot, "mods"));

                // 最小包：只有一个 structure（body.mtl）
                QuanoliaPackage pkg = new QuanoliaPackage();
                pkg.HeaderRaw = ByteUtil.FromAnsi("ver=Ver Test");
                QuanoliaSection st = new QuanoliaSection(Secrets.S(Secrets.TagStructure), new byte[0], QuanoliaSectionKind.EntryList);
                var stE = new List<QuanoliaEntry>();
                stE.Add(new QuanoliaEntry("body.mtl", ByteUtil.FromAnsi("own"), false));
                st.SetEntries(stE);
                pkg.Sections.Add(st);

                // 不给版本、没有任何游戏：安装位置落到 MOD 文件夹
                InstallTarget target = PackageInstaller.BuildTarget(gameRoot, "AnyVersion", "m1");
                Report(target.Profile != null, "V1 版本档案层可用", null);
                string expBase = Path.Combine(gameRoot, "mods", "AnyVersion");
                Report(string.Equals(target.BaseDirectory, expBase, StringComparison.OrdinalIgnoreCase), "V1 安装落到 mods\\", target.BaseDirectory);

                // Besides the package's own file, the plan must contain the three special kinds
                // "modinfo", "inc-empty" and "entityset-include" that complete an empty MOD
                // folder.
                InstallResult plan = PackageInstaller.Plan(pkg, target);
                bool needInfo = false, needInc = false, needSetInc = false;
                for (int i = 0; i < plan.Planned.Count; i++)
                {
                    string k = plan.Planned[i].SpecialKind;
                    if (k == "modinfo") needInfo = true;
                    if (k == "inc-empty") needInc = true;
                    if (k == "entityset-include") needSetInc = true;
                }
                Report(needInfo && needInc && needSetInc, "V2 规划补齐 mod.info/INC/entity.set", needInfo + "/" + needInc + "/" + needSetInc);

                InstallResult r = PackageInstaller.Apply(pkg, target, false);
                string infoPath = Path.Combine(target.BaseDirectory, "mod.info");
                // A missing mod.info reads as an empty string, so the checks below fail instead of
                // throwing.
                string info = File.Exists(infoPath) ? ByteUtil.ToAnsi(File.ReadAllBytes(infoPath)) : "";
                // 空目录也要补齐骨架文件
                string locPath = Path.Combine(target.BaseDirectory, @"resource\set\interaction_entity", Secrets.S(Secrets.IncFileName));
                string unitPath = Path.Combine(target.BaseDirectory, @"resource\set\interaction_entity", Secrets.S(Secrets.EntitySetFileName));
                Report(r.Errors.Count == 0 && File.Exists(locPath) && File.Exists(unitPath), "V3 空目录安装写入骨架文件", r.Errors.Count > 0 ? r.Errors[0] : target.BaseDirectory);
                Report(info.IndexOf("{name \"AnyVersion\"", StringComparison.OrdinalIgnoreCase) >= 0, "V3 mod.info 写入 MOD 名", info);
                // 检测不到版本时不写版本锁；检测到时版本锁与检测结果一致
                string ver = target.GameVersion ?? "";
                // With no detected version, mod.info must not mention GameVersion at all. With
                // one, it must contain the lock line. Example: a detected "3.260.0" requires the
                // text {maxGameVersion "3.260.0".
                bool lockOk = ver.Length == 0
                    ? info.IndexOf("GameVersion", StringComparison.OrdinalIgnoreCase) < 0
                    : info.IndexOf("{maxGameVersion \"" + ver + "\"", StringComparison.OrdinalIgnoreCase) >= 0;
                Report(lockOk, "V3 版本锁与检测结果一致", "检测 " + ver);
                Report(GameProfile.For(null).ModInfoText("NoLock", "").IndexOf("GameVersion", StringComparison.OrdinalIgnoreCase) < 0, "V3 版本为空时不写版本锁", null);

                // 已有 mod.info 不能被改写
                string original = "{mod\r\n\t{name \"KeepMe\"}\r\n\t{custom \"keep\"}\r\n}";
                File.WriteAllText(infoPath, original, ByteUtil.Ansi);
                PackageInstaller.Apply(pkg, target, false);
                string after = ByteUtil.ToAnsi(File.ReadAllBytes(infoPath));
                Report(after == original, "V4 已有 mod.info 不被覆盖", after);

                // 没有游戏目录：回退到 MOD 文件夹里已经装了的其他模型
                string other = Path.Combine(gameRoot, "mods", "OtherMod");
                Directory.CreateDirectory(other);
                File.WriteAllText(Path.Combine(other, "mod.info"), "{mod\r\n\t{name \"Other\"}\r\n\t{maxGameVersion \"3.260.0\"}\r\n}", ByteUtil.Ansi);
                GameInfo gi = GameRegistry.Detect(gameRoot);
                GameProfile prof = GameProfile.For(gi);
                Report(prof.Version(gameRoot) == "3.260.0", "V5 从现有 MOD 回退识别版本", prof.Version(gameRoot));

                // 安装不写游戏根目录
                string[] rootFiles;
                // GetFiles lists only the top level, so files inside the mods subfolder do not
                // count against this check.
                try { rootFiles = Directory.GetFiles(gameRoot); } catch { rootFiles = new string[0]; }
                Report(rootFiles.Length == 0, "V6 不往游戏根目录写文件", "根目录文件 " + rootFiles.Length);
            }
            catch (Exception e) { Report(false, "V 全版本安装", e.Message); }
            finally { try { if (Directory.Exists(root)) Directory.Delete(root, true); } catch { } }
        }
    }
}
