/*
 * Stores one built-in .inc file as a Base64 constant and exposes it as bytes through a static
 * property. The property decodes the constant on first access and reuses the array for every later
 * read. The data goes through no text decoding, so the bytes written out are exactly the ones
 * stored.
 */
using System;

namespace TortaNor.Core
{
    /// <summary>
    /// 内置的标准 .inc 模板。
    /// </summary>
    internal static class IncTemplates
    {
        // Tank1.inc 全文，Base64 编码；解码结果见 IncTemplates.Tank1
        private const string Tank1B64 =
            "eyJ0YW5rMSINCntvbiBmaXJlICJndW4iDQoJCXtkZWxheSAwLjEyIHt2aWV3IHN0YXJ0ICJzbW9rZTAwIn17ZGVsYXkgMiAxIHt2aWV3IHBhdXNlICJzbW9rZTAwIn19fQkJ" +
            "O8Xav9rRzM7tDQoJCXtkZWxheSAwLjEyIHt2aWV3IHN0YXJ0ICJzbW9rZTAwMCJ9e2RlbGF5IDMgMSB7dmlldyBwYXVzZSAic21va2UwMDAifX19CQk7xdq/2tHMzu268" +
            "9D4yrG85A0KCQl7Y2FsbCAic3Bhd25fc2hlbGwifQ0KfQ0KCXtvbiAic3Bhd25fc2hlbGwiDQoNCgkJe3N0YXJ0X3NvdW5kICJ3ZWFwb24vc2hvdC9zaGVsbCJ9DQoJCXth" +
            "ZGRfdmlldyAic21va2VfemVuaXQiICJzbW9rZV9zaGVsbCIgImZ4X2ludmVycyJ9DQoJCXt2aWV3IHN0YXJ0ICJzbW9rZV9zaGVsbCJ9DQoJCXtkZWxheSAyLjUgMC41DQoJ" +
            "CQl7dmlldyBzdG9wICJzbW9rZV9zaGVsbCJ9DQoJCX0NCgkJe3NwYXduICJzaGVsbF9jYW5ub24iICJmeF9pbnZlcnMiIHggc2NhbGUgMC4wMTQNCgkJCXtpbXB1bHNlIHVw" +
            "IDEuNSAwLjUgZGlyIC00LjUgMC43IGN6IDAuMiAwLjEgY29tfQ0KCQkJe2FkZF92aWV3ICJzbW9rZV96ZW5pdCIgInNtb2tlX3NoZWxsIiAiZnhfc2hlbGxzbW9rZSJ9DQoJ" +
            "CQl7dmlldyBzdGFydCAic21va2Vfc2hlbGwifQ0KCQkJe2RlbGF5X2VmZmVjdCAzIDIgInN0b3AifQ0KCQkJe2RlbGF5IDIwIDAuNQ0KCQkJCXtoaWRlIDN9DQoJCQl9DQoJ" +
            "CX0NCgl9DQp7b24gImluaXRfZ3VuIiBvdmVybG9hZA0KCXthZGRfdmlldyAid2Vfc21va2UiCQkic21va2UwMCIJCSJGb3Jlc2lnaHQxIn0NCgl7YWRkX3ZpZXcgInNtb2tl" +
            "X2Nhbm5vbjQwMCIJInNtb2tlMDAwIgkJIkZvcmVzaWdodDEifQ0KDQoJe2FkZF92aWV3ICJzbW9rZV96ZW5pdCIJCQkic21va2UwMSIJCSJGb3Jlc2lnaHQzIn0NCgl7YWRk" +
            "X3ZpZXcgInNtb2tlX3plbml0IgkJCSJzbW9rZTAyIgkJIkZvcmVzaWdodDQifQ0KCXthZGRfdmlldyAic21va2VfemVuaXQiCQkJInNtb2tlMDMiCQkiRm9yZXNpZ2h0NSJ9" +
            "DQoJe2FkZF92aWV3ICJzbW9rZV96ZW5pdCIJCQkic21va2UwNCIJCSJGb3Jlc2lnaHQ2In0NCgl7YWRkX3ZpZXcgInNtb2tlX3plbml0IgkJCSJzbW9rZTA1IgkJIkZvcmVz" +
            "aWdodDcifQ0KCXthZGRfdmlldyAic21va2VfemVuaXQiCQkJInNtb2tlMDYiCQkiRm9yZXNpZ2h0OCJ9DQoJe2FkZF92aWV3ICJzbW9rZV96ZW5pdCIJCQkic21va2UwNyIJ" +
            "CSJGb3Jlc2lnaHQ5In0NCgl7YWRkX3ZpZXcgInNtb2tlX3plbml0IgkJCSJzbW9rZTA4IgkJIkZvcmVzaWdodDEwIn0NCgl7YWRkX3ZpZXcgInNtb2tlX3plbml0IgkJCSJz" +
            "bW9rZTA5IgkJIkZvcmVzaWdodDExIn0NCg0KCXthZGRfdmlldyAiZmxhc2hfZ3VuX2JpZyIJInNtb2tlMDEiCSJGb3Jlc2lnaHQzIn0NCgl7YWRkX3ZpZXcgImZsYXNoX2d1" +
            "bl9iaWciCSJzbW9rZTAyIgkiRm9yZXNpZ2h0NCJ9DQoJe2FkZF92aWV3ICJmbGFzaF9ndW5fYmlnIgkic21va2UwMyIJIkZvcmVzaWdodDUifQ0KCXthZGRfdmlldyAiZmxhc2hf" +
            "Z3VuX2JpZyIJInNtb2tlMDQiCSJGb3Jlc2lnaHQ2In0NCgl7YWRkX3ZpZXcgImZsYXNoX2d1bl9iaWciCSJzbW9rZTA1IgkiRm9yZXNpZ2h0NyJ9DQoJe2FkZF92aWV3ICJmbGFz" +
            "aF9ndW5fYmlnIgkic21va2UwNiIJIkZvcmVzaWdodDgifQ0KCXthZGRfdmlldyAiZmxhc2hfZ3VuX2JpZyIJInNtb2tlMDciCSJGb3Jlc2lnaHQ5In0NCgl7YWRkX3ZpZXcgImZs" +
            "YXNoX2d1bl9iaWciCSJzbW9rZTA4IgkiRm9yZXNpZ2h0MTAifQ0KCXthZGRfdmlldyAiZmxhc2hfZ3VuX2JpZyIJInNtb2tlMDkiCSJGb3Jlc2lnaHQxMSJ9DQoJe2NhbGwgInVw" +
            "ZGF0ZV9ndW4ifQ0KfQ0KDQoNCgl7b24gZmlyZSAibWd1bjEiICBvdmVybG9hZA0KCQl7dmlldyBzdGFydCAic21va2UwMiJ9DQoJCXtkZWxheSAzICJzbW9rZTAyIg0KCQkJ" +
            "e3ZpZXcgcGF1c2UgInNtb2tlMDIifQ0KCQl9DQoJCXtkZWxheSAwLjEyIHt2aWV3IHN0YXJ0ICJzbW9rZTAyIn17ZGVsYXkgMiAxIHt2aWV3IHBhdXNlICJzbW9rZTAyIn19fQ0K" +
            "CX0NCgl7b24gZmlyZSAibWd1bjIiICBvdmVybG9hZA0KCQl7dmlldyBzdGFydCAic21va2UwMyJ9DQoJCXtkZWxheSAzICJzbW9rZTAzIg0KCQkJe3ZpZXcgcGF1c2UgInNtb2tl" +
            "MDMifQ0KCQl9DQoJCXtkZWxheSAwLjEyIHt2aWV3IHN0YXJ0ICJzbW9rZTAzIn17ZGVsYXkgMiAxIHt2aWV3IHBhdXNlICJzbW9rZTAzIn19fQ0KCX0NCgl7b24gZmlyZSAibWd1" +
            "bjMiICBvdmVybG9hZA0KCQl7dmlldyBzdGFydCAic21va2UwNCJ9DQoJCXtkZWxheSAzICJzbW9rZTA0Ig0KCQkJe3ZpZXcgcGF1c2UgInNtb2tlMDQifQ0KCQl9DQoJCXtkZWxh" +
            "eSAwLjEyIHt2aWV3IHN0YXJ0ICJzbW9rZTA0In17ZGVsYXkgMiAxIHt2aWV3IHBhdXNlICJzbW9rZTA0In19fQ0KCX0NCgl7b24gZmlyZSAibWd1bjQiICBvdmVybG9hZA0K" +
            "CQl7dmlldyBzdGFydCAic21va2UwNSJ9DQoJCXtkZWxheSAzICJzbW9rZTA1Ig0KCQkJe3ZpZXcgcGF1c2UgInNtb2tlMDUifQ0KCQl9DQoJCXtkZWxheSAwLjEyIHt2aWV3IHN0" +
            "YXJ0ICJzbW9rZTA1In17ZGVsYXkgMiAxIHt2aWV3IHBhdXNlICJzbW9rZTA1In19fQ0KCX0NCgl7b24gZmlyZSAibWd1bjUiICBvdmVybG9hZA0KCQl7dmlldyBzdGFydCAic21v" +
            "a2UwNiJ9DQoJCXtkZWxheSAzICJzbW9rZTA2Ig0KCQkJe3ZpZXcgcGF1c2UgInNtb2tlMDYifQ0KCQl9DQoJCXtkZWxheSAwLjEyIHt2aWV3IHN0YXJ0ICJzbW9rZTA2In17ZGVs" +
            "YXkgMiAxIHt2aWV3IHBhdXNlICJzbW9rZTA2In19fQ0KCX0NCgl7b24gZmlyZSAibWd1bjYiICBvdmVybG9hZA0KCQl7dmlldyBzdGFydCAic21va2UwNyJ9DQoJCXtkZWxh" +
            "eSAzICJzbW9rZTA3Ig0KCQkJe3ZpZXcgcGF1c2UgInNtb2tlMDcifQ0KCQl9DQoJCXtkZWxheSAwLjEyIHt2aWV3IHN0YXJ0ICJzbW9rZTA3In17ZGVsYXkgMiAxIHt2aWV3IHBh" +
            "dXNlICJzbW9rZTA3In19fQ0KCX0NCgl7b24gZmlyZSAibWd1bjciICBvdmVybG9hZA0KCQl7dmlldyBzdGFydCAic21va2UwOCJ9DQoJCXtkZWxheSAzICJzbW9rZTA4Ig0KCQkJ" +
            "e3ZpZXcgcGF1c2UgInNtb2tlMDgifQ0KCQl9DQoJCXtkZWxheSAwLjEyIHt2aWV3IHN0YXJ0ICJzbW9rZTA4In17ZGVsYXkgMiAxIHt2aWV3IHBhdXNlICJzbW9rZTA4In19fQ0K" +
            "CX0NCgl7b24gZmlyZSAibWd1bjgiICBvdmVybG9hZA0KCQl7dmlldyBzdGFydCAic21va2UwOSJ9DQoJCXtkZWxheSAzICJzbW9rZTA5Ig0KCQkJe3ZpZXcgcGF1c2UgInNtb2tl" +
            "MDkifQ0KCQl9DQoJCXtkZWxheSAwLjEyIHt2aWV3IHN0YXJ0ICJzbW9rZTA5In17ZGVsYXkgMiAxIHt2aWV3IHBhdXNlICJzbW9rZTA5In19fQ0KCX0NCg0KDQoJe29uIGZpcmUg" +
            "Imd1bjIiIHthbmlfcGxheSAiZmlyZTIifQ0KCQl7c3Bhd24gInN0YXJ0c21va2UiIGludl9ub3JtYWx9DQoJfQ0KCXtvbiBmaXJlICJndW4zIiB7YW5pX3BsYXkgImZpcmUzIn0N" +
            "CgkJe3NwYXduICJzdGFydHNtb2tlIiBpbnZfbm9ybWFsfQ0KCX0NCgl7b24gZmlyZSAiZ3VuNCINCgkJe3NwYXduICJzdGFydHNtb2tlIiBpbnZfbm9ybWFsfQ0KCX0NCgl7b24g" +
            "ZmlyZSAiZ3VuNSINCgkJe3NwYXduICJzdGFydHNtb2tlIiBpbnZfbm9ybWFsfQ0KCX0NCgl7b24gZmlyZSAiZ3VuNiINCgkJe3NwYXduICJzdGFydHNtb2tlIiBpbnZfbm9ybWFs" +
            "fQ0KCX0NCgl7b24gZmlyZSAiZ3VuNyINCgkJe3NwYXduICJzdGFydHNtb2tlIiBpbnZfbm9ybWFsfQ0KCX0NCgl7b24gZmlyZSAiZ3VuOCINCgkJe3NwYXduICJzdGFydHNtb2tl" +
            "IiBpbnZfbm9ybWFsfQ0KCX0NCgkoImJ1cm5fYnlfZW5naW5lIiBhcmdzIDAuMykNCg0KfQ0KDQoNCg==";

        /// <summary>
        /// Stays null until Tank1 is first read. After that, it holds the single decoded array that
        /// every caller receives.
        /// </summary>
        private static byte[] _tank1;
        /// <summary>
        /// Every caller gets the same array instance, not a copy. A change made to it through one
        /// reference is seen by all later readers of Tank1, so a caller that needs to edit the
        /// bytes should copy them first.
        /// </summary>
        public static byte[] Tank1
        {
            get
            {
                // Convert.FromBase64String throws FormatException on input that is not valid
                // Base64. If that happens, the field stays null, and the next read of Tank1 tries
                // the decode again instead of returning a partial result.
                if (_tank1 == null) _tank1 = Convert.FromBase64String(Tank1B64);
                // Returns the cached array without checking it again. The constant never changes,
                // so decoding once is enough for the life of the process.
                return _tank1;
            }
        }
    }
}
