/*
 * Supplies the Turkish interface texts as a dictionary that maps dotted keys to display strings.
 * Tr gets a dictionary from New, passes it to Load together with one large verbatim text block,
 * and returns that same dictionary. The block holds one entry per line: a key such as menu.file or
 * msg.installFailed, a tilde, then the Turkish text. Keys are grouped by prefix (menu, btn, msg,
 * dlg, lbl, compat, psd and others), so a caller looks up a text by the same key it would use for
 * any other language table.
 */
using System.Collections.Generic;

namespace TortaNor.Core
{
    internal static partial class LocPacks
    {
        /// <summary>
        /// Builds and returns the Turkish key-to-text table. Nothing here caches the result, so
        /// every call runs New and Load again and pays the full cost of handing the whole block to
        /// Load. Changing or adding a Turkish text only means editing a line in the literal below.
        /// Each key has to match, character for character, the key that callers ask for, because
        /// keys are passed through as written.
        /// </summary>
        private static Dictionary<string, string> Tr()
        {
            // The dictionary comes from New rather than from a plain constructor call, so any
            // setup that New applies to it is shared with the other tables built the same way.
            // This is the instance that Load fills and that is returned at the end.
            Dictionary<string, string> m = New();
            // The literal is verbatim (the @ prefix), so backslashes stay as typed. Paths such as
            // <MOD>\resource\… and res_mods\<sürüm>\ keep single backslashes, while sequences such
            // as \n in msg.testMissionDone or \r\n in audit.found are still two plain characters
            // at this point, not line breaks. The block starts with a line break right after the
            // opening quote, ends with an indented line before the closing quote, and contains a
            // few empty lines, and Load receives all of these unchanged. Numbered braces such as
            // {0}, {1} and {2} follow .NET composite-format syntax. Their order in the text can
            // differ from their numbering, as in psd.done, which uses {2} before {1}.
            Load(m, @"
app.title~Mow — model paketleme ve kurulum
app.subtitle~Men of War / World of Tanks için MOD aracı
menu.file~&Dosya
menu.importPackage~&Paket oku…
menu.exportPackage~&Geçerli modeli paketle…
menu.openModDir~&MOD klasörünü aç
menu.exit~&Çıkış
menu.tools~&Araçlar
menu.packModel~&Modeli paketle
menu.installModel~&Modeli kur
menu.deleteModel~&Modeli sil
menu.backupModel~&Model yedeği (.mow_bak)
menu.readInc~&INC oku
menu.launchGame~&Oyunu başlat
menu.launchEditor~Harita &düzenleyiciyi başlat
menu.wotPaint~&World of Tanks’e boya kur
menu.wtPaint~War &Thunder’a boya kur
menu.refreshList~Listeyi &yenile
menu.modManager~&MOD yöneticisi
menu.editMod~MOD &düzenle…
menu.view~&Görünüm
menu.language~Dil
menu.languageAuto~Otomatik (sistem dili)
menu.settings~Ayarlar…
menu.help~&Yardım
menu.about~Hakkında…
menu.licenses~Açık kaynak lisansları…
menu.openLogs~Günlük klasörünü aç
menu.runSelfTest~Uyumluluk testi
menu.compatCheck~&Uyumluluğu denetle (geçerli MOD)
list.col.model~Model
list.col.file~Dosya
list.col.entries~Öğeler
list.col.size~Boyut
list.col.status~Durum
list.col.type~Tür
list.col.path~Yol
status.enabled~Etkin
status.disabled~Devre dışı
status.installed~Kurulu
status.unknown~Bilinmiyor
status.gameMod~Oyun MOD’u
status.package~Paket
btn.ok~Tamam
btn.cancel~İptal
btn.close~Kapat
btn.browse~Gözat…
btn.pack~Paketle
btn.install~Kur
btn.delete~Sil
btn.refresh~Yenile
btn.save~Kaydet
btn.apply~Uygula
btn.copyLicense~Bildirimi kopyala
btn.openLink~Bağlantıyı aç
btn.openFolder~Klasörü aç
group.game~Oyun
group.models~Modeller / paketler
group.mods~Bu oyunun MOD’ları
label.gameDir~Oyun klasörü
label.gameVersion~Algılanan sürüm
label.modTargetDir~Kurulum MOD klasörü
label.exportDir~Dışa aktarma / kaynak klasörü
label.selectedPackage~Seçili paket
label.entries~İçerik
label.progress~İşleniyor…
label.hotkey~Düzenleyici kısayolu
label.version~Sürüm
label.quickRepair~Hızlı onarım
label.mod~MOD
label.gameExe~Oyun klasörü (exe):
label.allProfiles~(tüm profiller)
label.gameUser~Oyuncu:
label.modelParams~Model parametreleri
label.modelRoot~Model klasörü (örn. tank):
label.detected~Algılandı
label.modInfo~MOD ayrıntıları
label.path~Yol
label.size~Boyut
label.source~Kaynak klasör
label.preview~Önizleme görseli (isteğe bağlı)
label.package~Paket
label.installPlan~Yazılacak dosyalar
label.contents~İçerik
label.entriesCount~{0} öğe, {1}
label.name~Ad
label.modelFolder~Model klasörü adı
label.displayName~Görünen ad
label.enabled~Etkin
label.modName~MOD adı
label.description~Açıklama
label.minVersion~En düşük oyun sürümü
label.maxVersion~En yüksek oyun sürümü
label.fileId~Dosya kimliği
hint.pasteModHere~Bir MOD klasörünü buraya sürükleyerek bu oyuna kopyalayın
hint.compressShare~Sıkıştırma yalnızca paylaşım içindir; .mow_quanolia sıkıştırılmadan kalır
hint.modelRoot~Seçili MOD klasörüne göre. Boş = tüm MOD. «Kaydet» klasörü hatırlar.
hint.modRootForModel~Model klasörü
dlg.packTitle~Modeli paketle
dlg.packName~Paket adı
dlg.packNameHint~Model adı; dosya adı ve paket başlığı olarak kullanılır
dlg.packCompress~Paylaşım için ayrıca sıkıştır
dlg.packBackup~Yedek olarak kaydet (.mow_bak)
dlg.packOutDir~Çıktı klasörü
dlg.installTitle~Modeli kur
dlg.installPickFile~Paket dosyası
dlg.installPickFileHint~.mow_quanolia, .mow_bak veya eski aracın zip/7z/rar dosyası
dlg.installGameHint~Oyun sürümünü ve hedef MOD klasörünü seçin
dlg.installTargetHint~Dosyalar <MOD>\resource\… altına yazılır; entity.set dosyasına include satırı eklenir
dlg.settingsTitle~Ayarlar
dlg.settingsLanguage~Dil
dlg.settingsTheme~Görünüm
theme.system~Windows'u izle
theme.light~Açık
theme.dark~Koyu
theme.steel~Çelik mavisi
theme.warm~Sıcak kum
dlg.settingsThemeRestart~Görünüm kaydedildi. Uygulamak için aracı yeniden başlatın.
dlg.settingsProtection~Koruma
dlg.settingsOnline~Çevrimiçi güncelleme / etkinleştirme denetimi
dlg.settingsOnlineHint~Varsayılan olarak kapalı. Eski sunucu (legacy-update.example) artık yanıt vermeyebilir.
dlg.settingsExportDir~Varsayılan dışa aktarma klasörü
dlg.settingsEditorExe~Harici metin düzenleyici
dlg.licensesTitle~Açık kaynak ve üçüncü taraf lisansları
dlg.aboutTitle~Hakkında
dlg.modEditor~MOD düzenleyici
dlg.textEditor~Metin düzenleyici
dlg.previewTitle~Önizleme görseli seç
dlg.backupTitle~Model yedeği
dlg.backupHint~Seçili MOD’u dışa aktarma klasörüne .mow_bak olarak kaydeder. Geri yüklemek için «Paket kur» kullanın.
dlg.settingsHotkey~Düzenleyici ekleme kısayolu
dlg.settingsCompress~Ayrıca paylaşılabilir zip kaydet
dlg.settingsBackup~.mow_bak yedekleri yaz
dlg.settingsProtectHint~Koruma düzeyi bir sonraki başlatmada uygulanır.
dlg.modInfoTitle~mod.info düzenle
editor.modLabel~MOD
editor.filter~Filtre
editor.filterHint~Dosyaları ada veya uzantıya göre filtrele
editor.tabText~Metin
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~Önizleme
editor.binary~İkili dosya. Sistem programıyla açmak için çift tıklayın; metin kaydetme kapalı.
editor.noMod~Bu oyunda henüz MOD yok. Önce oluşturun veya içe aktarın.
editor.modMissing~mod.info yok
editor.incHint~Bu MOD’un include dosyaları. Oyun bunları ancak entity.set içinde include edilince yükler; düzenlemek için çift tıklayın.
editor.noPreview~(önizleme görseli yok)
editor.find~Bul
editor.findPrev~Yukarı ara
editor.findNext~Aşağı ara
editor.replace~Değiştir
editor.replaceAll~Tümünü değiştir
editor.replaceWith~Şununla değiştir
editor.lines~{0} satır
type.text~Metin
type.image~Görsel
type.model~Model
type.inc~INC
type.binary~İkili
type.preview~Önizleme
about.version~Sürüm
about.author~Yazar
about.build~Derleme
about.description~Men of War araç modellerini .mow_quanolia olarak paketler ve oyuna veya bir MOD klasörüne geri kurar. Biçim, özgün EPL aracıyla bayt düzeyinde uyumludur.
about.compatibility~Paket biçimi
about.compatBody~Özgün aracın ürettiği .mow_quanolia / .mow_bak dosyalarını okur ve yazar.
about.thanksTitle~Teşekkürler
about.thanks~Tank modellerini ve boyalarını paylaşan herkese ve oyun topluluklarına teşekkürler.
about.licenseButton~Açık kaynak lisansları
about.protectionLabel~Koruma etkin
about.website~Web sitesi
lic.header~Üçüncü taraf ve açık kaynak bildirimleri
lic.intro~Bu derleme copyleft kodu içermez. Lisans metinleri bileşenlerinde kalır; resmi sayfayı açmak için bir öğeye tıklayın.
lic.colComponent~Bileşen
lic.colLicense~Lisans
lic.colRole~Kullanım yeri
lic.keptHeader~Kullanımda
lic.keptIntro~Yalnızca izin verici veya çalışma zamanı bileşenleri. Kaynak kodları bu projeye kopyalanmadı.
lic.obligationHeader~Lisans yükümlülükleri
lic.obligationIntro~Modelleri veya bu aracı yeniden dağıtırken korunması gerekenler.
lic.ourImplementation~Bu proje için yazıldı
lic.clickHint~Bir öğeye çift tıklamak lisans sayfasını tarayıcıda açar.
lic.gameAssets~Oyun varlıkları
lic.gameAssetsNote~Men of War / World of Tanks dosyaları bu aracın parçası değildir. Modeller ve boyalar yazarlarına aittir; paylaşırken izinlerine uyun.
msg.noGameDir~Önce bir oyun klasörü seçin.
msg.notAMowPackage~Bu dosyada .mow_quanolia kapsayıcı işaretleri yok.
msg.packSuccess~Paketleme tamamlandı
msg.packSuccessBody~Paket [{0}] şuraya yazıldı: {1}. Kurmak için bu aracı kullanın.
msg.backupSuccessBody~Yedek [{0}] şuraya yazıldı: {1}. Geri yüklemek için bu aracı kullanın.
msg.installSuccess~Kurulum tamamlandı
msg.installSuccessBody~{0} öğe şuraya yazıldı: {1}
msg.deleteConfirm~Model [{0}] silinsin mi?
msg.deleteDone~Model silindi
msg.compressed~Şuraya sıkıştırıldı: {0}
msg.compressSkipped~Sıkıştırma atlandı
msg.selftestTitle~Uyumluluk testi
msg.selftestPass~{0} denetimin tümü geçti. Okunan paketin yeniden yazılması bayt düzeyinde aynı dosyayı üretir.
msg.selftestFail~{0} geçti, {1} başarısız. Konsol çıktısına bakın.
msg.gameDirNotFound~Klasör bulunamadı: {0}
msg.modNeedsEnabled~Kuruldu. MOD görünmezse oyunda [{0}] etkinleştirin.
msg.writeFailed~{0} yazılamıyor. İzinleri kontrol edin veya dosyayı oyunda kapatın.
msg.unsupportedArchive~{0} bir {1} arşivi. Bu derleme copyleft kod çözücü içermez: kurun veya açıp içindeki .mow_quanolia dosyasını açın.
msg.restartForLanguage~Arayüz dili değiştirildi.
msg.nothingSelected~Önce bir öğe seçin.
msg.pickFile~Bir dosya seçin
msg.confirmOverwrite~{0} zaten var. Üzerine yazılsın mı?
msg.externalZipMissing~Arşivin yerel başlığı okunamıyor.
msg.protectionWarn~Dikkat: {0}
msg.hotkeyRegistered~Düzenleyici kısayolu {0} kaydedildi
msg.hotkeyFailed~Düzenleyici kısayolu {0} başka bir program tarafından kullanılıyor
msg.insertHint~Modeli seçin ve harita düzenleyici odaktayken {0} tuşuna basın.
msg.binaryFile~İkili dosya. Düzenlenecek metin yok.
msg.fileMissing~Dosya bulunamadı: {0}
msg.revertConfirm~Kaydedilmemiş değişiklikler atılsın mı?
msg.planConflicts~{0} dosya zaten var ve üzerine yazılacak.
msg.modToggleFailed~MOD durumu değiştirilemiyor: {0}
msg.noOptionsFile~options.set bulunamadı. Oyunu bu profille bir kez başlatıp tekrar deneyin.
msg.toggleDone~MOD [{0}] artık {1}.
msg.packDoneDetail~{0} dosya, {1}
msg.backupDone~Yedek şuraya yazıldı: {0}
msg.deleteFailed~Silinemedi: {0}
msg.paintTitle~Boya kur
msg.paintSource~Boya klasörü
msg.paintTarget~Oyun klasörü
msg.paintName~Skin klasörü adı
msg.paintHint~Dosyalar göreli yollarını korur ve World of Tanks için res_mods\<sürüm>\ veya War Thunder için UserSkins\<ad>\ altına kopyalanır.
msg.paintDone~{0} dosya şuraya kopyalandı: {1}
msg.paintFailed~Boya kurulumu başarısız: {0}
msg.copyDone~Panoya kopyalandı.
msg.readFailed~Paket okunamıyor: {0}
msg.buildFailed~Paketleme başarısız: {0}
msg.installFailed~Kurulum başarısız: {0}
msg.needPackage~Önce bir paket dosyası seçin.
msg.needModName~Bir MOD klasör adı girin veya seçin.
msg.noFiles~Kaynak klasörde model dosyası bulunamadı.
msg.overwriteTitle~Üzerine yaz
msg.badName~Önce bir ad girin.
msg.dragCopied~MOD şuraya kopyalandı: {0}
msg.modNameEmpty~Bir MOD adı girin.
msg.modNameInvalid~Ad, Windows’un klasör adında izin vermediği karakterler içeriyor.
msg.modNameReserved~Bu ad Windows tarafından ayrılmış.
msg.modExists~MOD [{0}] zaten var.
msg.modCreateTitle~Yeni MOD
msg.modNameLabel~Klasör / MOD adı
msg.modCreateDone~MOD [{0}] oluşturuldu. Dosya ekleyin, sonra mod.info ve önizlemeyi doldurun.
msg.modRenameTitle~MOD’u yeniden adlandır
msg.modRenameDone~MOD [{0}] olarak yeniden adlandırıldı.
msg.modCopyTitle~MOD’u çoğalt
msg.modCopyDone~MOD [{0}] olarak kopyalandı.
msg.modDeleteConfirm~MOD [{0}] silinsin mi? Geri dönüşüm kutusuna taşınır ve etkin listesinden çıkarılır.
msg.modDeleteDone~MOD silindi.
msg.modImportTitle~MOD klasörünü içe aktar
msg.modImportNeedsInfo~Bu klasörde mod.info yok ve MOD değil.
msg.modImportDone~MOD şuraya aktarıldı: {0}
msg.dropNoGame~Önce bir oyun sürümü seçin, ardından arşivi pencereye sürükleyin.
msg.dropNoMod~Önce bir MOD seçin veya oluşturun — bırakılan dosyalar geçerli MOD'a kurulur.
msg.dropUnsupported~.mow_quanolia / .mow_bak / .zip / .rar / .7z paketini veya resource içeren bir MOD klasörünü bırakın.
msg.dropImportTitle~MOD klasörü içe aktarılsın mı?
msg.dropImportBody~«{0}» seçili oyun sürümüne MOD olarak kopyalansın mı?
msg.overwriteMod~«{0}» MOD'u zaten var. Tamamen değiştirilsin mi?
msg.zipModDone~Arşiv MOD'u kuruldu: {0} dosya yazıldı, {1} ortak dosya korundu.
msg.modExportTitle~MOD’u klasöre aktar
msg.modExportDone~MOD şuraya aktarıldı: {0}
msg.modOverwrite~MOD [{0}] hedefte zaten var. Değiştirilsin mi?
msg.selectModFirst~Önce bir MOD seçin.
msg.fileSaved~{0} kaydedildi ({1}).
msg.fileReplaced~{0} değiştirildi.
msg.fileSaveFailed~{0} kaydedilemiyor: {1}
msg.fileReadFailed~{0} açılamıyor: {1}
msg.discardChanges~{0} için kaydedilmemiş değişiklikler atılsın mı?
msg.discardInfo~Kaydedilmemiş mod.info değişiklikleri atılsın mı?
msg.infoSaved~mod.info kaydedildi.
msg.infoNameEmpty~mod.info bir ad gerektirir.
msg.previewSet~Önizleme 0.jpg olarak ayarlandı.
msg.previewRemoved~Önizleme kaldırıldı.
msg.previewFailed~Önizleme ayarlanamıyor: {0}
msg.fixCreated~{0} oluşturuldu ve include satırı eklendi.
msg.fixAdded~entity.set dosyasına include satırı eklendi.
msg.fixAlready~entity.set zaten {0} içeriyor.
msg.deleteFileConfirm~{0} silinsin mi?
msg.deleteFileDone~Dosya silindi.
msg.filesAdded~{0} dosya eklendi.
msg.externalOpenFailed~Açılamıyor: {0}
msg.refreshed~Liste yenilendi.
msg.indexLoading~Model listesi okunuyor…
msg.rootSaved~Model klasörü kaydedildi.
msg.newFolderTitle~Yeni klasör
msg.folderName~Klasör adı
msg.folderCreated~{0} oluşturuldu
msg.mdlMissing~Bu .def yanında .mdl yok.
msg.maxMissing~Bu model yanında .max yok.
msg.copyNameTitle~Modeli şu adla kopyala
msg.renameTitle~Modeli yeniden adlandır
msg.newBaseName~Yeni dosya adı (uzantısız)
msg.copyNameDone~Şuraya kopyalandı: {0}.
msg.renameDone~Şu şekilde adlandırıldı: {0}.
msg.redefineNone~Bu klasördeki her .mdl zaten bir .def’e sahip.
msg.redefineDone~Def’i olmayan {1} .mdl için {0} oluşturuldu.
msg.selectionSaved~Etkin liste {0} options dosyasına yazıldı.
msg.createInfo~Bu MOD’da mod.info yok. Klasör adından oluşturulsun mu?
msg.defBinary~Metin def değil: {0}
msg.noModel2~Model seçilmedi
msg.propsSaved~Öznitelikler kaydedildi ({0}).
msg.propsNoChange~Kaydedilecek değişiklik yok.
status.ready~Hazır
status.protection~Koruma
prot.level0~Kapalı
prot.level1~Uyar
prot.level2~Engelle
common.unknownVersion~(algılanmadı)
common.none~(yok)
common.yes~Evet
common.no~Hayır
common.auto~Oto
common.off~Kapalı
preview.unknown~Tanınmadı
tab.models~Modeller
tab.modload~MOD yükleme
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
btn.createEmptyMod~Boş MOD oluştur
btn.reload~Yeniden oku
btn.runGame~Oyunu çalıştır
btn.runEditor~Düzenleyiciyi çalıştır
btn.new~Yeni
btn.rename~Yeniden adlandır
btn.editDef~Def düzenle
btn.editMdl~Mdl düzenle
btn.max~Max
btn.locate~Bul
btn.rootDir~Kök klasör
btn.copyName~Şu adla kopyala…
btn.installModel~Modeli kur
btn.redefineDef~Def’i yeniden üret
btn.saveSelection~Seçimi kaydet
btn.saveSelectionCount~Seçimi kaydet ({0})
btn.editInfo~mod.info düzenle
btn.modifyInfo~mod.info değiştir
btn.saveInc~INC kaydet
btn.saveProps~Öznitelikleri kaydet
btn.detect~Algıla
btn.open~Aç
btn.installPackage~Paket kur…
btn.packModel~Modeli paketle…
btn.backup~Yedekle…
btn.launchGame~Oyunu başlat
btn.launchEditor~Düzenleyiciyi başlat
btn.editMod~MOD düzenle…
btn.newMod~Yeni MOD…
btn.importMod~MOD içe aktar…
btn.exportMod~MOD dışa aktar…
btn.copyMod~Çoğalt…
btn.renameMod~Yeniden adlandır…
btn.deleteMod~MOD sil
btn.openModFolder~Klasörü aç
btn.saveText~Kaydet
btn.revert~Geri al
btn.openExternal~Harici aç
btn.replaceFile~Değiştir…
btn.addFiles~Dosya ekle…
btn.deleteFile~Dosyayı sil
btn.exportFile~Dosyayı aktar…
btn.saveInfo~mod.info kaydet
btn.edit~Düzenle
btn.openIncDir~INC klasörünü aç
btn.openFxDir~FX klasörünü aç
btn.addInclude~include satırı ekle
btn.setPreview~Görsel ayarla…
btn.remove~Kaldır
btn.fixEntity~entity.set onar
chk.copy~copy
chk.dev~Geliştirici modu
btn.reinforce~Takviye…
lbl.reinId~Birim kimliği
lbl.reinSide~Taraf
lbl.reinCategory~Kategori
lbl.reinButton~Menü düğmesi
lbl.reinLevel~Seviye
lbl.reinCost~Maliyet
lbl.reinHint~quanolia_units.set dosyasını MOD içine yazar ve MOD'daki vehicles.set dosyasına bağlar. Botlar aynı birim setinden satın alır, bu yüzden birimi otomatik kullanır.
btn.reinAdd~MOD'a yaz
btn.reinRemove~MOD'dan kaldır
rein.injected~Birim zaten bu MOD'un takviye menüsünde.
rein.notInjected~Birim henüz bu MOD'un takviye menüsünde değil.
rein.added~{0} birimi MOD takviye menüsüne yazıldı.
rein.removed~{0} birimi MOD takviye menüsünden kaldırıldı.
rein.noMod~Önce bir MOD klasörü seçin.
rein.invalidId~{0} birim kimliği izin verilmeyen karakterler içeriyor.
rein.noGamePak~{0} altında gamelogic.pak bulunamadı.
rein.noVanillaUnits~Orijinal vehicles.set gamelogic.pak dosyasından okunamadı: {0}
msg.reinFailed~Takviye kaydı başarısız: {0}
msg.reinInstallFailed~Model kuruldu ancak takviye kaydı başarısız oldu: {0}
chk.reinforce~Kurulumdan sonra takviye menüsünü ve bot otomatik çıkışını ayarla (yalnızca MOD)
dlg.reinforceTitle~Takviye menüsü ve bot otomatik çıkışı
chk.reinMenu~MOD takviye menüsüne ekle
lbl.reinGroup~Menü grubu
lbl.reinDerived~Değerler bu oyun sürümünün unitset dosyasından (gamelogic.pak) alınır; sürümler asla karıştırılmaz.
lbl.reinOfficialFailed~Resmi unitset okunamadı: {0}
lbl.reinStateOn~Takviye: bu MOD'da var
lbl.reinStateOff~Takviye: henüz yazılmadı
grp.bot~Bot otomatik çıkışı
chk.bot~Bot satın alma listesine ekle
lbl.botClass~Bot sınıfı
lbl.botPriority~Öncelik
lbl.botPhase~Satın alma aşaması
bot.allPhases~Tüm aşamalar
lbl.botHint~Yalnızca MOD içindeki resmî bot betiğinin kopyasını düzenler; oyun klasörüne dokunulmaz.
lbl.botStateOn~Otomatik bot: bu MOD'da var
lbl.botStateOff~Otomatik bot: henüz yazılmadı
bot.noScript~Bu oyun sürümünün gamelogic.pak dosyasında bot satın alma betiği (bot.data*.lua) yok.
bot.sideMissing~Bot satın alma listesinde «{0}» tarafı yok.
bot.phaseMissing~Satın alma aşaması {0} yok (bu sürümde {1} aşama var).
msg.botFailed~Bot otomatik çıkış kaydı başarısız: {0}
rein.addedBoth~«{0}» için takviye ve otomatik bot yazıldı.
rein.botRemoved~«{0}» birimi otomatik bottan kaldırıldı.
btn.skip~Atla
col.model~DEF (paketi önce açın)

col.file~Dosya
col.size~Boyut
col.created~Oluşturulma
col.modified~Değiştirilme
col.modDir~MOD klasörü
col.modSize~MOD boyutu
col.enabled~Etkin
col.directory~Klasör
col.group~Grup
model.total~Toplam: {0}
chk.allGroups~Tüm klasörler
subtab.weapon~Silahlar
subtab.ammo~Tank cephanesi
subtab.fire~Ateş verileri
subtab.shell~Bağlı mermiler
subtab.tank~Tank parametreleri
subtab.inc~INC yapılandırması
subtab.texture~Doku parametreleri
subtab.speed~Hız
subtab.rotate~Nişan / dönüş hızı

subtab.paint~Boya
warn.multiMod~Birden çok MOD’u aynı anda yüklemek genelde çakışma yaratır. Yalnızca boyalar veya tek modeller için birden fazla MOD etkinleştirin.
armor.front~Ön
armor.side~Yan
armor.rear~Arka
armor.top~Tavan
armor.skirt~Yan zırhı etkinleştir
speed.max~Maks.
speed.normal~Normal
speed.slow~Yavaş
speed.track~Palet
speed.fuel~Yakıt deposu
speed.power~Güç
speed.paint~Boya
stuff.hint~Alanlar yalnızca seçili dosyada anahtar varsa etkinleşir. Kaydetme sadece sayıları değiştirir.
stuff.openAmmo~Ammo aç
stuff.deleteAmmo~Ammo sil
stuff.caliber~Kalibre
stuff.speed~Namlu çıkış hızı
stuff.damage~Hasar
stuff.range~Menzil
stuff.rate~Atış/dk
stuff.reload~Doldurma
stuff.restore~Geri yükleme süresi
stuff.gravity~Eğri yerçekimi
stuff.flight~Uçuş hızı
ext.find~Bul
ext.replaceWith~Şununla değiştir
ext.findPrev~Yukarı ara
ext.findNext~Aşağı ara
ext.replaceAll~Tümünü değiştir
ext.matchCase~Büyük/küçük harf duyarlı
ext.modify~Değiştir
ext.insert~Ekle
ext.delete~Sil
ext.replacedCount~{0} değişiklik.
inc.hint~İpucu: bir düzenleme MOD’u bozarsa tahmin etmek yerine dosyayı boş bırakın.
inc.revert~Değişiklikleri at
fx.title~FX yörünge BMP → TGA, yalnızca AS2 3.260
fx.note~Her .bmp yanında sıkıştırmasız 32 bit .tga olur. Daha yeni .tga dosyaları atlanır.
fx.recursive~Alt klasörleri dahil et
fx.convert~BMP → TGA
fx.folder~FX klasörü
fx.confirm~{0} içindeki BMP’ler dönüştürülsün mü?
fx.converted~{0} dosya dönüştürüldü.
fx.skipped~{0} dosya atlandı.
probe.title~Paket yapısı raporu
btn.search~Ara
wm.title~Silah yuvaları
wm.type~Tür
wm.weapon~Silah
wm.ammo~Mühimmat
wm.magazine~Şarjör
wm.muzzle~Namlu
wm.weaponRequired~Silah adı boş olamaz.
wm.countInvalid~Şarjör boyutu pozitif tam sayı olmalıdır.
wm.saved~Silah yuvası kaydedildi ({0}).
wm.place~Konum
wm.filling~Dolum
wm.basic~Sağ tıkla değiştir

wm.direction~Yön
wm.gunner~Nişancı
wm.charger~Yükleyici
wm.add~Ekle
wm.apply~Uygula
wm.remove~Sil
wm.placeRequired~Konum adı boş olamaz.
wm.confirmRemove~Konum {0} silinsin mi?
wm.typeAA~Uçaksavar
wm.typeHull~Gövde
wm.typeCoax~Eşeksenli
wm.typeRear~Arka
wm.typeLeft~Sol
wm.typeRight~Sağ
menu.copyDesktop~MOD'u masaüstüne kopyala
menu.copyOtherVersion~MOD'u başka sürüme kopyala…
menu.bmpToTga~BMP → TGA aracı…
menu.maxDir~3ds Max dışa aktarma klasörü…
menu.openMaxDir~3ds Max dışa aktarma klasörünü aç
menu.updateFiles~Model dosyalarını yenile
msg.copyDesktopDone~{0} konumuna kopyalandı
msg.copyDesktopFailed~Kopyalama başarısız: {0}
msg.copyOtherPick~Hedef oyun klasörünü seçin (mods içeren).
msg.copyOtherDone~MOD {0} konumuna kopyalandı
msg.copyOtherExists~Hedefte zaten [{0}] var. Üzerine yazılsın mı?
msg.maxDirSet~3ds Max dışa aktarma klasörü: {0}
msg.bmpPick~BMP dosyaları içeren bir klasör seçin
msg.bmpDone~{0} dönüştürüldü, {1} atlandı.
stuff.mass~Kütle
stuff.penetration~Delme
stuff.explosive~Patlayıcı
stuff.projectileDamage~Mermi hasarı
stuff.weight~Ağırlık
stuff.spreading~Dağılım
stuff.detonation~Patlama kalınlığı
stuff.revert~Geri al
stuff.editorTitle~Silah ve mühimmat düzenleyici
stuff.editHint~Tablo seçili dosyadan oluşturulur; her oyun sürümü kendi alanlarını gösterir. Kaydetme yalnızca değiştirilen değerleri değiştirir, diğer baytlar aynen kalır.
stuff.noParams~Bu dosyada düzenlenebilir parametre yok.
stuff.tab.basic~Temel
stuff.tab.numbers~Tüm sayılar
stuff.tab.text~Metin
stuff.tab.flags~Seçenekler
stuff.kind.gun~Top / silah
stuff.kind.weapon~Silah
stuff.kind.ammo~Mühimmat / mermi
stuff.kind.other~Parametre dosyası
stuff.pattern~Şablon
stuff.tags~Etiketler
stuff.badValue~{0} sayı veya tırnaksız düz metin olmalı.
menu.copyDesktopAll~Tüm MOD'ları masaüstüne kopyala…
msg.copyAllConfirm~{0} MOD yeni bir masaüstü klasörüne kopyalansın mı?
msg.copyAllNone~Kopyalanacak MOD bulunamadı.
msg.copyAllDone~{0} MOD {1} konumuna kopyalandı
col.type~Tür
btn.add~Ekle
btn.modify~Değiştir
btn.mountSave~Değişiklikleri kaydet
btn.newDir~Yeni
msg.newDirName~Yeni model klasörü adı (resource\entity altında):
msg.newDirDone~Model klasörü [{0}] oluşturuldu.
armor.shieldArgs~Etek parametreleri
subtab.gun~Top parametreleri
gun.title~Top parametreleri
gun.hint~Seçili yuvanın top .stuff dosyasını okur ve yazar; diğer baytlar değişmez.
gun.selectHint~Top dosyasını düzenlemek için yukarıdan bir silah yuvası seçin.
gun.current~Top: {0}
gun.missing~[{0}] için top dosyası bu MOD veya oyun klasöründe bulunamadı.
gun.binary~Bu top dosyası ikili olduğundan grafik olarak düzenlenemez.
gun.more~Diğer parametreler…
gun.adaptive~Eğri yörünge (adaptive)
gun.automatic~Otomatik ateş
gun.from~kaynak (from)
gun.desc~Açıklama
gun.caliber~Kalibre
gun.mag~Şarjör
gun.fireSound~Ateş sesi
gun.reloadSound~Doldurma sesi
gun.recharge~Doldurma süresi
gun.recovery~Geri dönüş
gun.gravity~Yerçekimi
gun.range~Menzil
gun.speed~Hız
gun.damage~Hasar
gun.accuracy~İsabet tablosu
gun.penetration~Delme
gun.rate~Atış hızı / dk
gun.flight~Uçuş hızı
inv.item~Eşya
inv.preset~Hazır ayar
inv.size~Boyut
inv.weight~Ağırlık
inv.hint~Düzenlemek için eşyaya çift tıklayın; hazır ayarlar tam bir envanter kaydı ekler.
ammo.selectHint~İlgili mermileri listelemek için bir yuva seçin.
ammo.related~[{0}] kalibresi için ilgili mermiler
tank.turretSpeed~Kule hızı
tank.gunSpeed~Top hızı
tank.limitA~Sınır A
tank.limitB~Sınır B
inc.newBlock~Bu model için henüz blok yok; kaydedince {0} dosyasına eklenecek
tex.file~Dosya
tex.path~Yol
tex.hint~.def/.mdl tarafından başvurulan dokular ve model klasöründeki yerel görseller.
tex.filter~Görseller|*.dds;*.tga;*.bmp;*.png;*.jpg|Tüm dosyalar|*.*
dlg.optionalHint~Ortak veriler varsayılan olarak işaretlidir: bunlar olmadan MOD birimleri yüklenmez. Model dosyaları her zaman kurulur; yalnızca oyunda zaten olanları kaldırın.
paint.install~Boya kur…
paint.pack~Boyayı paketle…
paint.delete~Boyayı sil
paint.noModel~Önce bir model seçin.
paint.noFiles~Bu klasörde boya görseli yok.
paint.installed~{0} boya dosyası {1} konumuna kuruldu
paint.packDone~Boya paketlendi: {0} dosya → {1}
paint.filter~Boya paketi|*.zip|Tüm dosyalar|*.*
paint.deleteConfirm~Bu boya dosyası silinsin mi? {0}
paint.deleteDone~Boya dosyası silindi: {0}
paint.deleteBlocked~Yalnızca bu modelin kendi doku klasöründeki dosyalar silinebilir. Oyunun resmi dokularına dokunulmaz.
paint.selectFile~Önce listeden bir doku dosyası seçin.
lbl.unitName~Görünen ad
btn.deleteModel~Modeli sil…
msg.deleteModelConfirm~Yalnızca bu model silinsin mi? {0} | Model, hasarlı sürümleri, kendi dokuları ve kendi menü, bot ve ad kayıtları kaldırılır. Ortak silahlar, mühimmat, sesler ve diğer modeller korunur.
msg.deleteModelDone~Model silindi: {0} ({1} öğe)
msg.deleteModelFailed~Silinemedi: {0}
msg.nameFailed~Birim adı yazılamadı: {0}
delete.noFolder~Model klasörü bulunamadı: {0}
compat.title~Sürümler arası otomatik uyumluluk
compat.header~Otomatik uyumluluk ({0})
compat.applied~{0} otomatik düzeltme, {1} uyarı.
compat.noPak~Hedef sürümde resource\gamelogic.pak yok; otomatik uyumluluk kullanılamaz.
compat.noOfficial~Hedef sürümün resmi verileri okunamadı: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: {1} hedef sürümde yok; satır devre dışı
compat.removeAttr~{0}: {1} hedef sürümde yok; öznitelik kaldırıldı
compat.removePlace~{0}: {1} hedef sürümde yok; silah yuvası devre dışı
compat.warning~uyarı: {0}
compat.reportSaved~Rapor kaydedildi: {0}
compat.installBody~Sürümler arası otomatik uyumluluk uygulandı: {0}
goh.title~Fetih takviyesi (Gates of Hell)
goh.intro~Gates of Hell vehicles.set kullanmaz. Birim satırı bu sürümün resmi fetih ve araştırma listesinden kopyalanır; böylece tüm parametreler yerel kalır.
goh.side~Ulus
goh.ref~Referans birim (aynı sınıf)
goh.refHint~Referans birimin resmi satırı kopyalanır; yalnızca kimlik ve maliyet değişir.
goh.research~Fetih araştırmasında aç
goh.bot~AI satın alma listesine ekle (conquest lua)
goh.noPak~gamelogic.pak bulunamadı; fetih verileri okunamıyor.
goh.noUnits~Bu ulus için fetih birim listesi bulunamadı.
goh.noResearch~Araştırma dosyası bulunamadı; birim yalnızca fetih listesine eklenir.
goh.noBot~AI satın alma betiği bulunamadı; AI girdisi atlandı.
goh.done~«{0}» birimi MOD fetih listesine eklendi.
goh.removed~«{0}» birimi MOD fetih listesinden kaldırıldı.
goh.stateOn~Fetih girdisi: bu MODda var
goh.stateOff~Fetih girdisi: henüz yazılmadı
goh.failed~Fetih girdisi yazılamadı: {0}
compat.groupMapped~Hedef sürüm parametreleriyle değiştirildi ({0}):
compat.groupDropped~Bu sürüm kullanmıyor, devre dışı ({0}):
compat.groupUnused~Bu sürümün resmi modelleri kullanmıyor, olduğu gibi bırakıldı ({0}):
compat.unusedValue~{0}: {1} bu sürümde yok; olduğu gibi bırakıldı
compat.unusedBlock~{0}: {1} bu sürümün resmi modellerinde kullanılmıyor; olduğu gibi bırakıldı
compat.summary~{0} değiştirildi, {1} devre dışı, {2} kullanılmıyor.
compat.dlgTitle~Uyumluluk raporu
compat.dlgIntro~Hedef: {0} · resmi DEF örnekleri: {1}. Yeşil = hedef sürüm parametreleriyle değiştirildi; turuncu = bu sürüm kullanmıyor (devre dışı); gri = resmi modeller kullanmıyor (olduğu gibi).
compat.noSchema~Resmi entity pak bulunamadı; parametre kullanımı denetlenmedi.
compat.previewTitle~Uyumluluk denetimi (önizleme)
compat.previewNote~Yalnızca önizleme: hiçbir şey yazılmaz. Model dosyaları ve compat_report.txt değişmez.
compat.noDiff~Fark bulunamadı: model hedef sürümle zaten uyumlu.
compat.notRun~Uyumluluk denetimi çalıştırılmadı: {0}
compat.catalogError~Hedef sürümün resmi verileri: {0}
btn.compatCheck~&Uyumluluğu denetle
compat.checkTitle~Uyumluluk denetimi: {0}
compat.checkDone~{0} denetlendi: {1} fark.
compat.colFile~Dosya
compat.colLine~Satır
compat.colParam~Parametre
compat.colFrom~Modelde
compat.colResult~Sonuç
compat.resultMap~→ {0} (değiştirildi)
compat.resultComment~devre dışı (kullanılmıyor)
compat.resultRemove~özellik kaldırıldı
compat.resultUnused~kullanılmıyor (bırakıldı)
compat.btnSave~Raporu kaydet…
compat.btnCopy~Kopyala
compat.btnClose~Kapat
compat.copied~Rapor panoya kopyalandı.
compat.saved~Rapor kaydedildi: {0}
compat.param.include~include
compat.param.macro~makro
compat.param.weapon~silah
compat.param.ammo~mühimmat
compat.param.item~öğe
compat.param.pattern~desen
compat.param.filling~dolum
compat.param.entity~varlık
menu.psd~Simge PSD'sini oluştur
dlg.psdTitle~Simge PSD'sini oluştur
dlg.psdHint~Boyut hedef oyunun kendisinden ölçülür: MOD içinde dışa aktarılmış simgeler, açılmış interface klasörü, resmî pak ve sonunda bu bilgisayarda ölçülmüş değerler. Şablon kitaplığı ardından tam bu boyutu arar; yakın bir boyut asla kullanılmaz, ölçülecek bir şey yoksa satır nedenini yazar.
psd.role.icon~Birim simgesi (4 durum)
psd.role.small~Küçük simge (4 durum)
psd.role.portrait~Portre (4 durum)
psd.role.structure~Yapı şeması
psd.role.vehicle~Araç görünümü (body)
psd.col.use~Amaç
psd.col.size~Ölçülen boyut
psd.col.group~Şablon grubu
psd.col.state~Durum
psd.state.ready~Hazır
psd.state.readyMany~Hazır — grup {0}
psd.source~Ölçülen: {0}
psd.btn.generate~Oluştur ve aç
psd.btn.copyOnly~Yalnızca kopyala
psd.btn.openDir~Simge klasörünü aç
psd.wait~Bekleme (sn)
psd.err.noRole~Bilinmeyen simge amacı.
psd.err.noMod~Önce bir MOD klasörü seçin.
psd.err.noModel~Önce bir model seçin.
psd.err.noSize~Bu oyunda {0} gerçek boyutu ölçülemiyor.
psd.err.noTemplate~Kitaplıkta {0} boyutunda şablon yok — {1} için gerekiyor.
psd.err.writeFailed~Şablonlar kopyalanamadı.
psd.err.noEditor~Bu bilgisayarda .psd dosyalarıyla eşleştirilmiş bir program yok.
psd.err.nothingWritten~Hiçbir şey yazılmadı.
psd.err.nothingSelected~En az bir “Hazır” satırını işaretle.
psd.roleAbsent~Bu oyunda {0} simgesi yok.
psd.missing.vehicle~Araç görünümü ayrıca body/turret.ebm ve damage dosyalarını ister; bunlar henüz çıkarılmadı.
psd.library~Şablon kitaplığı: {0} grup, {1} dosya
psd.models~Model(ler): {0}
psd.modelsMany~{0} model, ilki: {1}
psd.busy~Şablonlar kopyalanıyor, düzenleyici açılıyor, bekleniyor ve temizleniyor…
psd.done~{0} PSD yazıldı, {2} sn sonra {1} silindi. Biten simgeyi aynı adla TGA olarak o klasöre dışa aktarın.
psd.noEditor~{0} — {1} PSD MOD içinde kalır.
psd.keptFiles~{0} PSD kopyalandı, klasör {1}
menu.showHide~Paneli göster / gizle
msg.panelHidden~Sağ parametre paneli gizlendi, model listesi tam genişliği kullanıyor.
msg.panelShown~Sağ parametre paneli yeniden görünüyor.
btn.locateFile~Dosyayı göster
stuff.searchLabel~Parametre ara
stuff.searchHits~{1} içinden {0} görünüyor
btn.packAll~Tümünü paketle…
btn.c.packAll~Tümünü paketle
pack.batchHint~Listedeki {0} modeli, her biri ayrı paket olacak şekilde bu klasöre paketleyin
busy.packing~{0} paketleniyor…
busy.writing~{0} yazılıyor…
busy.compressing~{0} sıkıştırılıyor…
busy.installing~{0} içine yükleniyor…
busy.compat~Hedef sürüm için başvurular düzeltiliyor…
busy.cancelling~İptal ediliyor…
msg.packBatchNone~Liste boş - paketlenecek model yok.
msg.packBatchDone~{0} model paketlendi, {1} başarısız. Klasör: {2}
msg.packBatchDoneShort~Toplu paketleme: {0} tamam, {1} başarısız
msg.packBatchCancelled~{1} modelden {0} tanesinden sonra iptal edildi.
menu.testMissionA~Test görevi A (map\1\0.mi)
menu.testMissionB~Test görevi B (map\1\99.mi)
msg.testMissionDone~{0}, {1} içine yazıldı\nOyunu «1» haritasıyla başlatıp deneyin.
msg.testMissionBackedUp~Önceki dosya {0} olarak saklandı
msg.testMissionShort~Test görevi güncellendi: {0} -> {1}
menu.installBatch~Paketleri topluca kur…
msg.installBatchPick~.mow_quanolia paketlerinin olduğu klasörü seçin
msg.installBatchNone~O klasörde paket yok (.mow_quanolia / .mow_bak / zip / 7z / rar).
msg.installBatchNeedGroup~Önce model sayfasında «Model kurulum klasörü»nü seçin; toplu kurulum tüm birimleri aynı klasöre koyar.
msg.installBatchAsk~{0} paket, {1} MODuna kurulsun mu? Model klasörü \\{2}. Ortak silah/mühimmat/sesler dahil edilir (yoksa birimler yüklenmez).
msg.installBatchDone~{0} paket kuruldu, {1} başarısız. MOD: {2}
msg.installBatchDoneShort~Toplu kurulum: {0} tamam, {1} başarısız
msg.installBatchCancelled~{1} paketten {0} sonrasında iptal edildi.
msg.installBatchNoteSuffix~ yol düzeltmesi
menu.systemInfo~Sistem bilgisi…
dlg.systemInfoTitle~Sistem bilgisi
sysinfo.none~yok
sysinfo.app~Program
sysinfo.env~Ortam
sysinfo.paths~Yollar
sysinfo.games~Kurulu oyunlar
sysinfo.settings~Geçerli ayarlar
sysinfo.protection~Koruma
sysinfo.selftest~Uyumluluk testi
sysinfo.verified~Gerçekte ne doğrulandı
sysinfo.verifiedBody~Gerçek veride kalibre edildi: kurulum -> yeniden paketleme 34 orijinal pakette bayt bayt karşılaştırıldı, kurulum düzeni gerçek mods klasörüne göre denetlendi, simge boyutları AS2/CTA pak ve MOD'larından ölçüldü, test görevi yazımı oyunun kendi 1.mi dosyasından ve map.pak'tan okunan resmî bir görevden alındı.\nYalnızca yapay örneklerle kapsandı: sürümler arası eşlemenin bazı dalları, toplu kurulum ve paketlemede iptal / devam yolları.\nOyunda doğrulanmadı: kurulan birim görünüyor ve ateş ediyor mu — geliştirme makinesinde GPU bağlamı açılmıyor, son adım sizde.
btn.copyAll~Tümünü kopyala
msg.sysInfoCopied~panoya kopyalandı
msg.gameDirMissing~Ayarlardaki oyun klasörü mevcut değil: {0}  — bu bilgisayarda diğer kurulumlar aranıyor…
dlg.preflightTitle~Oyun öncesi MOD denetimi
menu.preflight~Oyun öncesi MOD denetimi…
preflight.mod~MOD klasörü
preflight.game~Oyun klasörü
preflight.scanned~Denetlenen metin dosyaları
preflight.clean~Temiz — oyunun açılmasını engelleyecek bir şey yok.
preflight.found~{0} sorun; {1} tanesi otomatik düzeltilebilir.
preflight.repair~Düzeltilebilir olanı düzelt
preflight.repairConfirm~MOD içindeki {0} dosya yeniden yazılacak. Her orijinalin yanında bir .bak kopyası kalır. Devam edilsin mi?
preflight.running~MOD denetleniyor…
preflight.allFixed~Düzeltilebilir sorunlar giderildi; yeniden denetim temiz.
preflight.remaining~Hâlâ {0} sorun var — o dosyaları elle eklemeniz gerekir.
preflight.repairFailed~Onarım çalıştırılmadı.
sysinfo.gamelog~Oyunun kendi günlüğü (game.log)
armor.title~Zırh
msg.modelReadFailed~Bu model okunamadı: {0} — {1} (ayrıntılar logs klasöründe)
sysinfo.slowui~Bu oturumdaki arayüz süreleri
sysinfo.slowHint~{0}ms üzeri işlemler günlüğe yazılır; aşağıdaki sayılar bu oturumun ölçümü.
dlg.auditTitle~Okuma öz denetimi
menu.auditRead~Okuma öz denetimi (tüm modeller)…
audit.progress~Model okunuyor {0} / {1}…
audit.clean~{0} modelin hepsi hatasız okundu.
audit.found~{1} modelden {0} tanesi okunamadı:\r\n
audit.slow~Yavaş olanlar (800ms üzeri):\r\n{0}
speed.wheel~Tekerlekler
armor.args~Zırh katsayısı
compat.param.block~parametre
btn.settings~Ayarlar…
ask.packCompress~Paket sıkıştırılsın mı?\n«Evet» yalnızca .zip bırakır (paylaşması kolay; bu araç doğrudan kurar).\n«Hayır» düz .mow_quanolia paketini bırakır.
armor.none~Bu def içinde zırh satırı yok (yapılarda yalnızca zırh katsayısı bulunur; değerler include / pattern içinde olabilir).
stuff.tab.sem~Seçenekler
stuff.tab.curve~Eğriler
stuff.tab.preset~Hızlı düzenleme
stuff.sem.pattern~Mermi türü
stuff.sem.keep~(değişiklik yok)
stuff.sem.trace~İzli mermi efekti
stuff.sem.tags~Etiketler
stuff.flag.cannonCursor~Top nişangâhı
stuff.flag.curveGun~Kavisli atış
stuff.flag.lockRange~Menzili sabitle
stuff.flag.aimTolerance~Nişan toleransı
stuff.flag.noView~Görünmez mermi
stuff.flag.fireEffect~Ateş efekti
stuff.curve.damage~Hasar a–e
stuff.curve.projectileDamageTable~Mesafeye göre mermi hasarı
stuff.curve.radiusTable~Mesafeye göre saçılma
stuff.curve.speedTable~Hız tablosu
stuff.curve.spreadTable~Saçılma tablosu
stuff.curve.damageTable~Hasar tablosu
stuff.curve.add~+ Nokta ekle
stuff.curve.none~Bu dosyada düzenlenebilir eğri yok.
fx.group.particles~Fx parçacıkları (efekt kodu)
fx.group.textures~Fx dokuları (efekt ve izli mermi görselleri)
fx.source~Kaynak
fx.source.game~oyun pak'ı
fx.copyToMod~MOD'a kopyala
fx.note2~Resmi dosyalar oyunun pak dosyalarında bulunur ve salt okunurdur: düzenlemek için önce MOD'a kopyalayın. Kaydetme her zaman yalnızca MOD klasörüne yazar.
fx.existsInMod~Bu dosya MOD içinde zaten var:\n{0}\nYeniden yazılsın mı?
fx.copied~MOD'a kopyalandı: {0}
fx.savedFx~Kaydedildi: {0}
tex.toLens~Yansıtıcı yap (envmap)
tex.fromLens~Normale döndür (bump/simple)
tex.lensNeedMtl~Önce listeden bir .mtl dosyası seçin.
tex.lensConfirm~{0} malzemesi\n{1} → {2}\n\nbump girdisi mask olarak yeniden adlandırılır (tersi de geçerli). Doku yolları, yorumlar ve kodlama değişmez. Uygulansın mı?
tex.lensDone~{0}: malzeme {1} → {2}
tex.lensNoChange~{0} zaten bu malzeme türünde.
stuff.preset.pick~Ön ayar
stuff.preset.name~Ön ayar adı
stuff.preset.body~Parametreler
stuff.preset.apply~Dosyaya uygula
stuff.preset.capture~Geçerli dosyadan al
stuff.preset.save~Ön ayarı kaydet
stuff.preset.delete~Ön ayarı sil
stuff.preset.hint~Her satıra bir parametre: anahtar değer… (anahtar=değer de olur, ; yorumu başlatır). Ön ayarlar conn.ini içindeki [快捷修改] bölümünde saklanır.
stuff.preset.empty~Ön ayarda parametre satırı yok.
stuff.preset.nothing~Değişecek bir şey yok ({0} anahtar zaten aynı).
stuff.preset.applied~Ön ayar uygulandı: {0} anahtar, {1} ({2})
stuff.preset.noKeys~Bu dosyada alınacak yaygın anahtarlardan hiçbiri yok.
stuff.preset.captured~Geçerli dosyadan {0} anahtar alındı.
stuff.preset.needName~Önce bir ön ayar adı yazın.
stuff.preset.saved~Ön ayar “{0}” kaydedildi.
stuff.preset.confirmDelete~Ön ayar “{0}” silinsin mi?
btn.invert~Tersini seç
btn.notNeeded~Gerekli değil
btn.selectAll~Tümünü seç
dlg.optionalTitle~İsteğe bağlı çıktı dosyaları
label.installGroup~Model kurulum klasörü (örn. tank)
lbl.optionalCount~{0} isteğe bağlı
lbl.optionalNone~(yok)
lbl.optionalPack~Kaynak paketi (sesler / efektler)
lbl.optionalShared~Ortak veriler (toplarda / cephane / sesler)
msg.badModelGroup~Model kurulum klasörü, resource\entity altında tek bir klasör adı olmalıdır (sürücü veya yol ayırıcı olmadan).
msg.gameSelected~{0} — {1}
msg.needModelGroup~Model kurulum klasörünü yazın (örn. tank). Tam yol yapıştırmayın.
msg.noGamesFound~Yüklü oyun bulunamadı — bir oyun kurun ya da Gözat ile klasörünü seçin.
msg.notAGameDir~Bu klasör, Men of War serisinden tanınan bir oyun değil.
msg.packModelFailed~Paketleme başarısız: {0}
msg.packModelSummary~Paketlendi: {0} top, {1} mermi, {2} cephane dosyası, {3} ses, {4} model/doku dosyası.
msg.packModelTitle~Seçili modeli paketle
msg.packNoSelection~Önce listeden bir model seçin.
pack.modelFilter~MOW paketi|*.mow_quanolia|Tüm dosyalar|*.*
paint.active~Boya
paint.bCreate~Oluştur
paint.bDelete~Sil
paint.bExport~Dışa aktar
paint.bImport~İçe aktar
paint.bOpen~Aç
paint.createPrompt~Bir numara girin, örn. #1, #2, #winter — # sembolünü yazmanıza gerek yok.
paint.createTitle~Boya oluştur
paint.created~Boya oluşturuldu: {0} ({1} dosya)
paint.deleteConfirmVariant~#{0} boya varyantı silinsin mi? Varsayılan boya hiçbir zaman silinmez.
paint.deleteDefault~Varsayılan boya silinemez.
paint.deleted~Boya silindi: {0} ({1} dosya)
paint.exported~{0} boya dosyası {1} konumuna dışa aktarıldı
paint.hint~İpucu: önizleme görselini doğrudan sürükleyebilirsiniz.
paint.importTitle~Boya klasörünü seçin
paint.imported~Boya içe aktarıldı: {0} ({1} dosya)
paint.noBase~Modelin doku klasöründe temel dokular bulunamadı; bu yüzden yeni boya kopyalanamıyor.
paint.noTextureDir~Bu modelin doku klasörü yok: \n{0}
paint.previewDropped~Önizleme güncellendi: {0}
paint.previewFailed~Önizleme görseli kabul edilmedi: {0}
paint.selectVariant~Önce listeden bir boya seçin.
paint.variantDefault~Varsayılan
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~Bul
btn.c.rootDir~Kök
btn.c.copyName~Kopyala
btn.c.rename~Adlandır
btn.c.pack~Paketle
btn.c.install~Kur
btn.c.redefineDef~Yeniden üret
btn.c.reinforce~Takviye
btn.c.compatCheck~Uyum
btn.c.deleteModel~Sil
btn.c.settings~Ayarlar
label.c.modelRoot~Model klasörü:
chk.c.allGroups~Tümü
dlg.settingsIcons~Listede model simgelerini göster
dlg.settingsIconsHint~Simgeler modelin kendi 0.jpg / 0.png dosyasından alınır; yalnızca görünen satırlar çözülür, on binlerce model listesi yine hızlı kalır. Satırların alçalması için kapatın.
msg.renameBadName~Yalnızca Latin harfleri, rakamlar, - ve _ kullanılabilir; Çince karakter, boşluk ve nokta yok.
msg.renameVariant~Ad _x veya _xx ile bitemez: bunlar kamuflaj ve yıkık varyantlarının sonekleridir.
msg.renameSame~Yeni ad şimdikiyle aynı, değiştirilecek bir şey yok.
msg.renameExists~Hedef zaten var: {0}
msg.renameOfficial~Resmi bir model zaten [{0}] adını kullanıyor. Devam etmek resmi modeli değiştirir. Devam edilsin mi?
msg.renameSummary~{0}: {1} yol ögesi taşınacak ve {2} metin dosyası yeniden yazılacak. Devam edilsin mi?
msg.handoffDone~[{0}] Mow_Player'a bırakıldı - editörde ctrl+V ile mürettebatlı tankı yapıştırın.
msg.handoffMissing~Aktarım bilgisi yazıldı, ancak Mow_Player.exe bulunamadı: {0}
dlg.settingsFont~Arayüz yazı tipi
dlg.settingsFontSize~Yazı tipi boyutu
dlg.settingsFontHint~Tüm programa uygulanır; sabit genişlikli bazı kutuların tam oturması için yeniden başlatma gerekebilir.
compat.precheckAsk~{0} başvuru hedef sürümde bulunamadı ve kurulumdan sonra devre dışı bırakılacak. Yine de kurulsun mu?
stuff.tab.official~Resmi örnek
stuff.official.append~Bu dosyaya ekle
stuff.official.none~Resmi {0} listesi yok (oyun seçilmedi ya da pak eksik)
stuff.official.hint~Bu hedef sürümün resmi dosyası {0}/{1}; ekleme mevcut metnin üzerine yazmaz.
stuff.official.appended~Resmi {0}, {1} dosyasına eklendi
msg.maxDirMissing~3ds Max dışa aktarma klasörü ayarlanmadı veya yok: {0}
msg.syncDone~Güncelleme bitti: {1} dışa aktarma klasöründen {0} dosya kopyalandı
");
            // Returns the same object that was passed to Load, so whatever Load added to it is
            // what the caller sees. The value of Load is not used, so this method depends on Load
            // filling m in place.
            return m;
        }
    }
}
