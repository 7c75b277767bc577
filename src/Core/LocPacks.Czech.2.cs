/*
 * Supplies the Czech entries of LocPacks. Cs asks New for a dictionary, passes it to Load together
 * with one verbatim block of key~value lines, and returns that same dictionary. Every Czech string
 * therefore lives in a single literal, one entry per line. The entries are grouped by key prefix,
 * such as menu., btn., msg., compat. or psd., with blank lines between the groups. Cs is private,
 * so only other parts of the partial LocPacks class can call it. It keeps no state of its own
 * between calls.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TortaNor.Core
{
    internal static partial class LocPacks
    {
        // ------------------------------------------------------------------ cs
        private static Dictionary<string, string> Cs()
        {
            // The dictionary has to exist before Load runs, because Load receives it as an
            // argument. Anything Load returns is ignored here, so the caller only ever sees what
            // Load put into this instance.
            Dictionary<string, string> d = New();
            // Each line pairs a dotted key with its Czech text around a tilde. Because the literal
            // is verbatim, sequences such as \n and \\ pass through as two characters each, and
            // only a double quote would need doubling. The placeholders follow .NET composite
            // formatting. A translation may reorder them but must keep their indices: psd.done
            // prints {0}, then {2}, then {1}. An & before a letter, as in &Soubor, marks the Alt
            // access key of a Windows Forms menu item. Values such as tex.filter and paint.filter
            // use the file-dialog filter form description|patterns, with ; between several
            // patterns.
            Load(d,
@"app.title~Mow — balení a instalace modelů
app.subtitle~Nástroj MOD pro Men of War / World of Tanks

menu.file~&Soubor
menu.importPackage~&Načíst balíček…
menu.exportPackage~&Zabalit aktuální model…
menu.openModDir~Otevřít složku &MOD
menu.exit~&Konec
menu.tools~&Nástroje
menu.packModel~&Zabalit model
menu.installModel~&Nainstalovat model
menu.deleteModel~&Smazat model
menu.backupModel~&Záloha modelu (.mow_bak)
menu.readInc~Načíst &INC
menu.launchGame~Spustit &hru
menu.launchEditor~Spustit &editor map
menu.wotPaint~Nainstalovat nátěr do &World of Tanks
menu.wtPaint~Nainstalovat nátěr do War &Thunder
menu.refreshList~&Obnovit seznam
menu.modManager~&Správa MOD
menu.editMod~&Upravit MOD…
menu.view~&Zobrazení
menu.language~Jazyk
menu.languageAuto~Automaticky (jazyk systému)
menu.settings~Nastavení…
menu.help~&Nápověda
menu.about~O programu…
menu.licenses~Licence open source…
menu.openLogs~Otevřít složku protokolů
menu.runSelfTest~Test kompatibility
menu.compatCheck~Zkontrolovat &kompatibilitu (aktuální MOD)

list.col.model~Model
list.col.file~Soubor
list.col.entries~Položky
list.col.size~Velikost
list.col.status~Stav
list.col.type~Typ
list.col.path~Cesta

status.enabled~Zapnuto
status.disabled~Vypnuto
status.installed~Nainstalováno
status.unknown~Neznámé
status.gameMod~MOD hry
status.package~Balíček

btn.ok~OK
btn.cancel~Zrušit
btn.close~Zavřít
btn.browse~Procházet…
btn.pack~Zabalit
btn.install~Nainstalovat
btn.delete~Smazat
btn.refresh~Obnovit
btn.save~Uložit
btn.apply~Použít
btn.copyLicense~Kopírovat oznámení
btn.openLink~Otevřít odkaz
btn.openFolder~Otevřít složku

group.game~Hra
group.models~Modely / balíčky
group.mods~MOD této hry

label.gameDir~Složka hry
label.gameVersion~Zjištěná verze
label.modTargetDir~Cílová složka MOD
label.exportDir~Složka exportu / zdroje
label.selectedPackage~Vybraný balíček
label.entries~Obsah
label.progress~Zpracování…
label.hotkey~Klávesová zkratka editoru
label.version~Verze
label.quickRepair~Rychlá oprava
label.mod~MOD
label.gameExe~Složka hry (exe):
label.allProfiles~(všechny profily)
label.gameUser~Hráč:
label.modelParams~Parametry modelu
label.modelRoot~Složka modelů (např. tank):
label.detected~Zjištěno
label.modInfo~Podrobnosti MOD
label.path~Cesta
label.size~Velikost
label.source~Zdrojová složka
label.preview~Náhledový obrázek (volitelné)
label.package~Balíček
label.installPlan~Soubory k zápisu
label.contents~Obsah
label.entriesCount~{0} položek, {1}
label.name~Název
label.modelFolder~Název složky modelu
label.displayName~Zobrazovaný název
label.enabled~Zapnuto
label.modName~Název MOD
label.description~Popis
label.minVersion~Min. verze hry
label.maxVersion~Max. verze hry
label.fileId~ID souboru
hint.pasteModHere~Přetáhněte sem složku MOD a zkopíruje se do této hry
hint.compressShare~Komprese je jen pro sdílení; samotný .mow_quanolia zůstává nekomprimovaný
hint.modelRoot~Vzhledem k vybrané složce MOD. Prázdné = celý MOD. „Uložit“ si složku zapamatuje.
hint.modRootForModel~Složka modelu

dlg.packTitle~Zabalit model
dlg.packName~Název balíčku
dlg.packNameHint~Název modelu, použije se jako název souboru a hlavička
dlg.packCompress~Zároveň zkomprimovat pro sdílení
dlg.packBackup~Uložit jako zálohu (.mow_bak)
dlg.packOutDir~Výstupní složka
dlg.installTitle~Nainstalovat model
dlg.installPickFile~Soubor balíčku
dlg.installPickFileHint~.mow_quanolia, .mow_bak nebo zip/7z/rar starého nástroje
dlg.installGameHint~Vyberte verzi hry a cílovou složku MOD
dlg.installTargetHint~Soubory jdou do <MOD>\resource\… ; do entity.set se přidá řádek include
dlg.settingsTitle~Nastavení
dlg.settingsLanguage~Jazyk
dlg.settingsTheme~Vzhled
theme.system~Podle Windows
theme.light~Světlý
theme.dark~Tmavý
theme.steel~Ocelově modrý
theme.warm~Teplý písek
dlg.settingsThemeRestart~Vzhled uložen. Projeví se po restartu nástroje.
dlg.settingsProtection~Ochrana
dlg.settingsOnline~Online aktualizace / ověření aktivace
dlg.settingsOnlineHint~Ve výchozím stavu vypnuto. Starý server (updates.example) už nemusí odpovídat.
dlg.settingsExportDir~Výchozí složka exportu
dlg.licensesTitle~Licence open source a třetích stran
dlg.aboutTitle~O programu
dlg.modEditor~Editor MOD
dlg.textEditor~Textový editor
dlg.previewTitle~Vybrat náhledový obrázek
dlg.backupTitle~Záloha modelu
dlg.backupHint~Uloží vybraný MOD jako .mow_bak do složky exportu. K obnovení použijte „Nainstalovat balíček“.
dlg.settingsHotkey~Zkratka vložení v editoru
dlg.settingsCompress~Ukládat i zip pro sdílení
dlg.settingsBackup~Zapisovat zálohy .mow_bak
dlg.settingsProtectHint~Úroveň ochrany se použije při příštím spuštění.
dlg.modInfoTitle~Upravit mod.info

editor.modLabel~MOD
editor.filter~Filtr
editor.filterHint~Filtrovat soubory podle názvu nebo přípony
editor.tabText~Text
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~Náhled
editor.binary~Binární soubor. Dvojklik ho otevře v systémovém programu; ukládání textu je vypnuté.
editor.noMod~V této hře zatím není MOD. Nejprve nějaký vytvořte nebo importujte.
editor.modMissing~mod.info chybí
editor.incHint~Include soubory tohoto MOD. Hra je načte až po include v entity.set; dvojklik upraví.
editor.noPreview~(žádný náhledový obrázek)
editor.find~Najít
editor.findPrev~Hledat nahoru
editor.findNext~Hledat dolů
editor.replace~Nahradit
editor.replaceAll~Nahradit vše
editor.replaceWith~Nahradit čím
editor.lines~{0} řádků

type.text~Text
type.image~Obrázek
type.model~Model
type.inc~INC
type.binary~Binární
type.preview~Náhled

about.version~Verze
about.author~Autor
about.build~Sestavení
about.description~Balí modely vozidel Men of War do .mow_quanolia a instaluje je zpět do hry nebo složky MOD. Formát zůstává bajtově kompatibilní s původním nástrojem EPL.
about.compatibility~Formát balíčku
about.compatBody~Čte a zapisuje .mow_quanolia / .mow_bak vytvořené původním nástrojem.
about.thanksTitle~Poděkování
about.thanks~Děkujeme všem, kdo sdílejí modely tanků a nátěry, i komunitám her.
about.licenseButton~Licence open source
about.protectionLabel~Ochrana aktivní
about.website~Web

lic.header~Oznámení třetích stran a open source
lic.intro~Toto sestavení neobsahuje kód pod copyleftem. Texty licencí zůstávají u komponent; kliknutím na položku otevřete oficiální stránku.
lic.colComponent~Komponenta
lic.colLicense~Licence
lic.colRole~Použití
lic.keptHeader~Používáno
lic.keptIntro~Jen permisivní části nebo části poskytnuté runtime. Žádný jejich zdrojový kód sem není zkopírován.
lic.obligationHeader~Licenční povinnosti
lic.obligationIntro~Co zachovat při dalším šíření modelů nebo tohoto nástroje.
lic.ourImplementation~Napsáno pro tento projekt
lic.clickHint~Dvojklik na položku otevře stránku licence v prohlížeči.
lic.gameAssets~Herní assety
lic.gameAssetsNote~Soubory Men of War / World of Tanks nejsou součástí tohoto nástroje. Modely a nátěry patří jejich autorům; při sdílení dodržujte jejich svolení.

msg.noGameDir~Nejprve vyberte složku hry.
msg.notAMowPackage~Tento soubor nemá značky kontejneru .mow_quanolia.
msg.packSuccess~Balíček hotov
msg.packSuccessBody~Balíček [{0}] byl zapsán do {1}. K instalaci použijte tento nástroj.
msg.backupSuccessBody~Záloha [{0}] byla zapsána do {1}. K obnovení použijte tento nástroj.
msg.installSuccess~Instalace hotova
msg.installSuccessBody~Zapsáno {0} položek do {1}
msg.deleteConfirm~Smazat model [{0}]?
msg.deleteDone~Model smazán
msg.compressed~Zkomprimováno do {0}
msg.compressSkipped~Komprese přeskočena
msg.selftestTitle~Test kompatibility
msg.selftestPass~Všech {0} kontrol prošlo. Opětovný zápis načteného balíčku vytvoří bajtově shodný soubor.
msg.selftestFail~{0} prošlo, {1} selhalo. Viz výstup konzole.
msg.gameDirNotFound~Složka nenalezena: {0}
msg.modNeedsEnabled~Nainstalováno. Pokud se MOD neobjeví, zapněte [{0}] ve hře.
msg.writeFailed~Nelze zapsat {0}. Zkontrolujte práva nebo zavřete soubor ve hře.
msg.unsupportedArchive~{0} je archiv {1}. Toto sestavení neobsahuje copyleft dekodér: nainstalujte ho, nebo rozbalte a otevřete .mow_quanolia uvnitř.
msg.restartForLanguage~Jazyk rozhraní změněn.
msg.nothingSelected~Nejprve vyberte položku.
msg.pickFile~Vyberte soubor
msg.confirmOverwrite~{0} už existuje. Přepsat?
msg.externalZipMissing~Lokální hlavičku archivu nelze přečíst.
msg.protectionWarn~Pozor: {0}
msg.hotkeyRegistered~Zkratka editoru {0} zaregistrována
msg.hotkeyFailed~Zkratku editoru {0} používá jiný program
msg.insertHint~Vyberte model a stiskněte {0}, když má editor map fokus.
msg.binaryFile~Binární soubor. Není zde upravitelný text.
msg.fileMissing~Soubor nenalezen: {0}
msg.revertConfirm~Zahodit neuložené změny?
msg.planConflicts~{0} souborů už existuje a bude přepsáno.
msg.modToggleFailed~Nelze změnit stav MOD: {0}
msg.noOptionsFile~options.set nenalezen. Spusťte hru jednou s tímto profilem a zkuste znovu.
msg.toggleDone~MOD [{0}] je nyní {1}.
msg.packDoneDetail~{0} souborů, {1}
msg.backupDone~Záloha zapsána do {0}
msg.deleteFailed~Nelze smazat: {0}
msg.paintTitle~Instalace nátěru
msg.paintSource~Složka nátěru
msg.paintTarget~Složka hry
msg.paintName~Název složky skinu
msg.paintHint~Soubory si zachovají relativní cesty a zkopírují se do res_mods\<verze>\ pro World of Tanks nebo UserSkins\<název>\ pro War Thunder.
msg.paintDone~Zkopírováno {0} souborů do {1}
msg.paintFailed~Instalace nátěru selhala: {0}
msg.copyDone~Zkopírováno do schránky.
msg.readFailed~Balíček nelze přečíst: {0}
msg.buildFailed~Balíček se nepodařilo vytvořit: {0}
msg.installFailed~Instalace selhala: {0}
msg.needPackage~Nejprve vyberte soubor balíčku.
msg.needModName~Zadejte nebo vyberte název složky MOD.
msg.noFiles~Ve zdrojové složce nejsou soubory modelu.
msg.overwriteTitle~Přepsání
msg.badName~Nejprve zadejte název.
msg.dragCopied~MOD zkopírován do {0}
msg.modNameEmpty~Zadejte název MOD.
msg.modNameInvalid~Název obsahuje znaky, které Windows ve složce nepovoluje.
msg.modNameReserved~Tento název je rezervován systémem Windows.
msg.modExists~MOD [{0}] už existuje.
msg.modCreateTitle~Nový MOD
msg.modNameLabel~Název složky / MOD
msg.modCreateDone~MOD [{0}] vytvořen. Přidejte soubory, pak vyplňte mod.info a náhled.
msg.modRenameTitle~Přejmenovat MOD
msg.modRenameDone~MOD přejmenován na [{0}].
msg.modCopyTitle~Duplikovat MOD
msg.modCopyDone~MOD zkopírován jako [{0}].
msg.modDeleteConfirm~Smazat MOD [{0}]? Bude přesunut do koše a odebrán ze seznamu zapnutých.
msg.modDeleteDone~MOD smazán.
msg.modImportTitle~Import složky MOD
msg.modImportNeedsInfo~Tato složka nemá mod.info a není to MOD.
msg.modImportDone~MOD importován do {0}
msg.dropNoGame~Nejprve vyberte verzi hry, poté přetáhněte archiv do okna.
msg.dropNoMod~Nejprve vyberte nebo vytvořte MOD – přetažené soubory se instalují do aktuálního MOD.
msg.dropUnsupported~Přetáhněte balíček .mow_quanolia / .mow_bak / .zip / .rar / .7z nebo složku MOD obsahující resource.
msg.dropImportTitle~Importovat složku MOD?
msg.dropImportBody~Kopírovat „{0}“ do vybrané verze hry jako MOD?
msg.overwriteMod~MOD „{0}“ už existuje. Nahradit jej úplně?
msg.zipModDone~MOD z archivu nainstalován: zapsáno {0} souborů, ponecháno {1} sdílených souborů.
msg.modExportTitle~Export MOD do složky
msg.modExportDone~MOD exportován do {0}
msg.modOverwrite~MOD [{0}] už v cíli existuje. Nahradit?
msg.selectModFirst~Nejprve vyberte MOD.
msg.fileSaved~{0} uložen ({1}).
msg.fileReplaced~{0} nahrazen.
msg.fileSaveFailed~Nelze uložit {0}: {1}
msg.fileReadFailed~Nelze otevřít {0}: {1}
msg.discardChanges~Zahodit neuložené změny {0}?
msg.discardInfo~Zahodit neuložené změny mod.info?
msg.infoSaved~mod.info uložen.
msg.infoNameEmpty~mod.info potřebuje název.
msg.previewSet~Náhled nastaven na 0.jpg.
msg.previewRemoved~Náhled odebrán.
msg.previewFailed~Nelze nastavit náhled: {0}
msg.fixCreated~Vytvořen {0} a vložen řádek include.
msg.fixAdded~Řádek include přidán do entity.set.
msg.fixAlready~entity.set už obsahuje {0}.
msg.deleteFileConfirm~Smazat {0}?
msg.deleteFileDone~Soubor smazán.
msg.filesAdded~Přidáno {0} souborů.
msg.externalOpenFailed~Nelze otevřít: {0}
msg.refreshed~Seznam obnoven.
msg.rootSaved~Složka modelů uložena.
msg.newFolderTitle~Nová složka
msg.folderName~Název složky
msg.folderCreated~Vytvořeno {0}
msg.mdlMissing~U tohoto .def není žádný .mdl.
msg.maxMissing~U tohoto modelu není žádný .max.
msg.copyNameTitle~Kopírovat model jako
msg.renameTitle~Přejmenovat model
msg.newBaseName~Nový název souboru (bez přípony)
msg.copyNameDone~Zkopírováno do {0}.
msg.renameDone~Přejmenováno na {0}.
msg.redefineNone~Všechny .mdl v této složce už mají .def.
msg.redefineDone~Vytvořen {0} pro {1} .mdl bez def.
msg.selectionSaved~Seznam zapnutých zapsán do {0} souborů options.
msg.createInfo~Tento MOD nemá mod.info. Vytvořit podle názvu složky?
msg.defBinary~Toto není textový def: {0}
msg.noModel2~Není vybrán model
msg.propsSaved~Atributy uloženy ({0}).
msg.propsNoChange~Žádné změny k uložení.

status.ready~Připraveno
status.protection~Ochrana
prot.level0~Vypnuto
prot.level1~Varování
prot.level2~Blokovat

common.unknownVersion~(nezjištěno)
common.none~(žádné)
common.yes~Ano
common.no~Ne
common.auto~Auto
common.off~Vyp
preview.unknown~Nerozpoznáno

tab.models~Modely
tab.modload~Načtení MOD
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
btn.createEmptyMod~Vytvořit prázdný MOD
btn.reload~Znovu načíst
btn.runGame~Spustit hru
btn.runEditor~Spustit editor
btn.new~Nový
btn.rename~Přejmenovat
btn.editDef~Upravit Def
btn.editMdl~Upravit Mdl
btn.max~Max
btn.locate~Najít
btn.rootDir~Kořenová složka
btn.copyName~Kopírovat jako…
btn.installModel~Nainstalovat model
btn.redefineDef~Obnovit def
btn.saveSelection~Uložit výběr
btn.saveSelectionCount~Uložit výběr ({0})
btn.editInfo~Upravit mod.info
btn.modifyInfo~Změnit mod.info
btn.saveInc~Uložit INC
btn.saveProps~Uložit atributy
btn.detect~Zjistit
btn.open~Otevřít
btn.installPackage~Nainstalovat balíček…
btn.packModel~Zabalit model…
btn.backup~Záloha…
btn.launchGame~Spustit hru
btn.launchEditor~Spustit editor
btn.editMod~Upravit MOD…
btn.newMod~Nový MOD…
btn.importMod~Importovat MOD…
btn.exportMod~Exportovat MOD…
btn.copyMod~Duplikovat…
btn.renameMod~Přejmenovat…
btn.deleteMod~Smazat MOD
btn.openModFolder~Otevřít složku
btn.saveText~Uložit
btn.revert~Vrátit
btn.openExternal~Otevřít externě
btn.replaceFile~Nahradit…
btn.addFiles~Přidat soubory…
btn.deleteFile~Smazat soubor
btn.exportFile~Exportovat soubor…
btn.saveInfo~Uložit mod.info
btn.edit~Upravit
btn.openIncDir~Otevřít složku INC
btn.openFxDir~Otevřít složku FX
btn.addInclude~Přidat řádek include
btn.setPreview~Nastavit obrázek…
btn.remove~Odebrat
btn.fixEntity~Opravit entity.set
chk.copy~copy
chk.dev~Vývojářský režim
btn.reinforce~Posily…
lbl.reinId~ID jednotky
lbl.reinSide~Strana
lbl.reinCategory~Kategorie
lbl.reinButton~Tlačítko menu
lbl.reinLevel~Úroveň
lbl.reinCost~Cena
lbl.reinHint~Zapíše quanolia_units.set do MOD a připojí jej ke kopii vehicles.set v MOD. Boti nakupují ze stejné sady jednotek, takže ji použijí automaticky.
btn.reinAdd~Zapsat do MOD
btn.reinRemove~Odebrat z MOD
rein.injected~Jednotka už je v menu posil tohoto MOD.
rein.notInjected~Jednotka zatím není v menu posil tohoto MOD.
rein.added~Jednotka {0} zapsána do menu posil MOD.
rein.removed~Jednotka {0} odebrána z menu posil MOD.
rein.noMod~Nejprve vyberte složku MOD.
rein.invalidId~ID jednotky {0} obsahuje nepovolené znaky.
rein.noGamePak~gamelogic.pak nebyl nalezen v {0}.
rein.noVanillaUnits~Původní vehicles.set nelze načíst z gamelogic.pak: {0}
msg.reinFailed~Zápis položky posil selhal: {0}
msg.reinInstallFailed~Model nainstalován, ale zápis položky posil selhal: {0}
chk.reinforce~Po instalaci nastavit menu posil a automatické nasazování botů (jen MOD)
dlg.reinforceTitle~Menu posil a automatické boty
chk.reinMenu~Přidat do menu posil MOD
lbl.reinGroup~Skupina menu
lbl.reinDerived~Hodnoty pocházejí z unitset této verze hry (gamelogic.pak); verze se nikdy nemíchají.
lbl.reinOfficialFailed~Oficiální unitset nelze načíst: {0}
lbl.reinStateOn~Posily: v tomto MOD jsou
lbl.reinStateOff~Posily: zatím nezapsány
grp.bot~Automatické nasazování botů
chk.bot~Přidat do nákupního seznamu botů
lbl.botClass~Třída bota
lbl.botPriority~Priorita
lbl.botPhase~Fáze nákupu
bot.allPhases~Všechny fáze
lbl.botHint~Upravuje jen kopii oficiálního skriptu botů v MOD; složka hry zůstává nedotčena.
lbl.botStateOn~Automatické boty: v tomto MOD jsou
lbl.botStateOff~Automatické boty: zatím nezapsány
bot.noScript~Tato verze hry nemá v gamelogic.pak skript nákupů botů (bot.data*.lua).
bot.sideMissing~Nákupní seznam botů nemá stranu „{0}“.
bot.phaseMissing~Fáze nákupu {0} neexistuje (tato verze má {1}).
msg.botFailed~Zápis automatických botů selhal: {0}
rein.addedBoth~Pro „{0}“ zapsány posily i automatické boty.
rein.botRemoved~Jednotka „{0}“ odebrána z automatických botů.
btn.skip~Přeskočit
col.model~DEF (nejprve rozbalte balicek)

col.file~Soubor
col.size~Velikost
col.created~Vytvořeno
col.modified~Změněno
col.modDir~Složka MOD
col.modSize~Velikost MOD
col.enabled~Zapnuto
col.directory~Složka
col.group~Skupina
model.total~Celkem: {0}
chk.allGroups~Všechny složky
subtab.weapon~Výzbroj
subtab.ammo~Munice tanku
subtab.fire~Data střelby
subtab.shell~Granáty
subtab.tank~Parametry tanku
subtab.inc~Konfigurace INC
subtab.texture~Textury
subtab.speed~Rychlost
subtab.rotate~Namer / rychlost otaceni
subtab.paint~Nátěr
warn.multiMod~Načtení více MOD najednou obvykle způsobí konflikty. Zapínejte více MOD jen pokud jde o nátěry nebo jednotlivé modely.

armor.front~Čelo
armor.side~Bok
armor.rear~Záď
armor.top~Strop
armor.skirt~Zapnout bočnice
speed.max~Max
speed.normal~Normální
speed.slow~Pomalá
speed.track~Pásy
speed.fuel~Palivová nádrž
speed.power~Výkon
speed.paint~Nátěr

stuff.hint~Pole jsou aktivní jen tehdy, když klíč v souboru existuje. Uložení nahrazuje pouze čísla.
stuff.openAmmo~Otevřít ammo
stuff.deleteAmmo~Smazat ammo
stuff.caliber~Ráže
stuff.speed~Počáteční rychlost
stuff.damage~Poškození
stuff.range~Dostřel
stuff.rate~Ran/min
stuff.reload~Přebíjení
stuff.restore~Doba obnovy
stuff.gravity~Gravitace křivky
stuff.flight~Rychlost letu

ext.find~Najít
ext.replaceWith~Nahradit čím
ext.findPrev~Hledat nahoru
ext.findNext~Hledat dolů
ext.replaceAll~Nahradit vše
ext.matchCase~Rozlišovat velikost písmen
ext.modify~Upravit
ext.insert~Vložit
ext.delete~Smazat
ext.replacedCount~{0} nahrazení.

inc.hint~Tip: pokud úprava MOD rozbije, nechte soubor raději prázdný, než hádat.
inc.revert~Zahodit změny

fx.title~FX trajektorie BMP → TGA, jen AS2 3.260
fx.note~Každý .bmp se převede na nekomprimovaný 32bitový .tga vedle. Novější .tga se přeskakují.
fx.recursive~Včetně podsložek
fx.convert~BMP → TGA
fx.folder~Složka FX
fx.confirm~Převést BMP v\n{0}?
fx.converted~Převedeno {0} souborů.
fx.skipped~Přeskočeno {0} souborů.

probe.title~Zpráva o struktuře balíčku
btn.search~Hledat

wm.title~Držáky zbraní
wm.type~Typ
wm.weapon~Zbraň
wm.ammo~Munice
wm.magazine~Zásobník
wm.muzzle~Ústí
wm.weaponRequired~Název zbraně nesmí být prázdný.
wm.countInvalid~Velikost zásobníku musí být kladné celé číslo.
wm.saved~Držák zbraně uložen ({0}).
wm.place~Pozice
wm.filling~Plnění
wm.basic~Prepnout pravym tlacitkem
wm.direction~Směr
wm.gunner~Střelec
wm.charger~Nabíječ
wm.add~Přidat
wm.apply~Použít
wm.remove~Odebrat
wm.placeRequired~Název pozice nesmí být prázdný.
wm.confirmRemove~Odebrat pozici {0}?
wm.typeAA~Protiletadlový
wm.typeHull~Trup
wm.typeCoax~Souosý
wm.typeRear~Zadní
wm.typeLeft~Levý
wm.typeRight~Pravý

menu.copyDesktop~Kopírovat MOD na plochu
menu.copyOtherVersion~Kopírovat MOD do jiné verze…
menu.bmpToTga~Nástroj BMP → TGA…
menu.maxDir~Složka exportu 3ds Max…
menu.openMaxDir~Otevřít složku exportu 3ds Max
menu.updateFiles~Obnovit soubory modelů
msg.copyDesktopDone~Zkopírováno do {0}
msg.copyDesktopFailed~Kopírování selhalo: {0}
msg.copyOtherPick~Vyber složku hry (tu s mods).
msg.copyOtherDone~MOD zkopírován do {0}
msg.copyOtherExists~Cíl už obsahuje [{0}]. Přepsat?
msg.maxDirSet~Složka exportu 3ds Max: {0}
msg.bmpPick~Vyber složku s BMP soubory
msg.bmpDone~Převedeno: {0}, přeskočeno: {1}.
stuff.mass~Hmotnost
stuff.penetration~Průraznost
stuff.explosive~Trhavina
stuff.projectileDamage~Poškození projektilem
stuff.weight~Váha
stuff.spreading~Rozptyl
stuff.detonation~Tloušťka detonace
stuff.revert~Obnovit
stuff.editorTitle~Editor zbraní a munice
stuff.editHint~Tabulka se sestavuje z vybraného souboru, takže každá verze hry zobrazuje vlastní pole. Uložení nahradí jen změněné hodnoty, ostatní bajty zůstanou beze změny.
stuff.noParams~V tomto souboru nejsou žádné upravitelné parametry.
stuff.tab.basic~Základní
stuff.tab.numbers~Všechna čísla
stuff.tab.text~Text
stuff.tab.flags~Přepínače
stuff.kind.gun~Kanón / zbraň
stuff.kind.weapon~Zbraň
stuff.kind.ammo~Munice / granát
stuff.kind.other~Soubor parametrů
stuff.pattern~Šablona
stuff.tags~Štítky
stuff.badValue~{0} musí být číslo nebo prostý text bez uvozovek.

menu.copyDesktopAll~Kopírovat všechny MOD na plochu…
msg.copyAllConfirm~Kopírovat {0} MOD do nové složky na ploše?
msg.copyAllNone~Žádné MOD ke kopírování.
msg.copyAllDone~Zkopírováno {0} MOD do {1}
col.type~Typ
btn.add~Přidat
btn.modify~Upravit
btn.mountSave~Uložit změny
btn.newDir~Nový
msg.newDirName~Název nové složky modelu (v resource\entity):
msg.newDirDone~Složka modelu [{0}] vytvořena.
armor.shieldArgs~Parametry zástěry
subtab.gun~Parametry kanónu
gun.title~Parametry kanónu
gun.hint~Čte a zapisuje soubor .stuff kanónu vybrané pozice; ostatní bajty zůstávají beze změny.
gun.selectHint~Vyberte nahoře pozici zbraně pro úpravu souboru kanónu.
gun.current~Kanón: {0}
gun.missing~Soubor kanónu pro [{0}] nebyl v tomto MOD ani ve složce hry nalezen.
gun.binary~Tento soubor kanónu je binární a nelze jej graficky upravovat.
gun.more~Další parametry…
gun.adaptive~Zakřivená dráha (adaptive)
gun.automatic~Automatická palba
gun.from~odkaz (from)
gun.desc~Popis
gun.caliber~Ráže
gun.mag~Zásobník
gun.fireSound~Zvuk výstřelu
gun.reloadSound~Zvuk nabíjení
gun.recharge~Nabíjení
gun.recovery~Návrat
gun.gravity~Gravitace
gun.range~Dostřel
gun.speed~Rychlost
gun.damage~Poškození
gun.accuracy~Tabulka přesnosti
gun.penetration~Průbojnost
gun.rate~Kadence / min
gun.flight~Rychlost letu
inv.item~Předmět
inv.preset~Předvolba
inv.size~Velikost
inv.weight~Hmotnost
inv.hint~Dvojklikem upravíte předmět; předvolby vloží celý záznam inventáře.
ammo.selectHint~Vyberte pozici pro seznam souvisejících střel.
ammo.related~Související střely ráže [{0}]
tank.turretSpeed~Rychlost věže
tank.gunSpeed~Rychlost kanónu
tank.limitA~Limit A
tank.limitB~Limit B
inc.newBlock~Tento model zatím nemá blok; při uložení bude přidán do {0}
tex.file~Soubor
tex.path~Cesta
tex.hint~Textury odkazované .def/.mdl a místní obrázky ve složce modelu.
tex.filter~Obrázky|*.dds;*.tga;*.bmp;*.png;*.jpg|Všechny soubory|*.*
dlg.optionalHint~Sdílená data jsou ve výchozím stavu zaškrtnutá: bez nich se jednotky MOD nenačtou. Soubory modelu se instalují vždy; odškrtněte jen to, co hra už má.
paint.install~Nainstalovat nátěr…
paint.pack~Zabalit nátěr…
paint.delete~Smazat nátěr
paint.noModel~Nejprve vyberte model.
paint.noFiles~V této složce nejsou obrázky nátěru.
paint.installed~Nainstalováno souborů nátěru: {0} → {1}
paint.packDone~Nátěr zabalen: {0} souborů → {1}
paint.filter~Balíček nátěru|*.zip|Všechny soubory|*.*
paint.deleteConfirm~Smazat tento soubor nátěru? {0}
paint.deleteDone~Soubor nátěru smazán: {0}
paint.deleteBlocked~Mazat lze jen soubory ve složce textur tohoto modelu. Oficiální textury hry zůstanou nedotčené.
paint.selectFile~Nejprve vyberte soubor textury v seznamu.
lbl.unitName~Název jednotky
btn.deleteModel~Smazat model…
msg.deleteModelConfirm~Smazat jen tento model? {0} | Odstraní se model, jeho poškozené varianty, jeho textury a jeho položky v menu, botovi a názvu. Sdílené zbraně, munice, zvuky a ostatní modely zůstanou.
msg.deleteModelDone~Model smazán: {0} ({1} položek)
msg.deleteModelFailed~Smazání se nezdařilo: {0}
msg.nameFailed~Název jednotky nelze zapsat: {0}
delete.noFolder~Složka modelu nenalezena: {0}
compat.title~Automatická kompatibilita mezi verzemi
compat.header~Automatická kompatibilita ({0})
compat.applied~Automaticky opraveno {0} položek, {1} upozornění.
compat.noPak~Cílová verze nemá resource\gamelogic.pak; automatická kompatibilita není dostupná.
compat.noOfficial~Oficiální data cílové verze nelze načíst: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: {1} v cílové verzi není; řádek zakázán
compat.removeAttr~{0}: {1} v cílové verzi není; atribut odebrán
compat.removePlace~{0}: {1} v cílové verzi není; slot zbraně zakázán
compat.warning~upozornění: {0}
compat.reportSaved~Zpráva uložena: {0}
compat.installBody~Byla provedena automatická kompatibilita mezi verzemi: {0}
goh.title~Nastavení dobytí (Gates of Hell)
goh.intro~Gates of Hell nepoužívá vehicles.set. Řádek jednotky se klonuje z oficiálního seznamu dobytí a výzkumu této verze, takže všechny parametry zůstávají nativní.
goh.side~Národ
goh.ref~Referenční jednotka (stejná třída)
goh.refHint~Klonuje se oficiální řádek referenční jednotky; mění se jen id a cena.
goh.research~Odemknout ve výzkumu dobytí
goh.bot~Přidat do nákupu AI (conquest lua)
goh.noPak~gamelogic.pak nebyl nalezen; data dobytí nelze načíst.
goh.noUnits~Pro tento národ nebyl nalezen seznam jednotek dobytí.
goh.noResearch~Soubor výzkumu nebyl nalezen; jednotka se přidá jen do seznamu dobytí.
goh.noBot~Skript nákupu AI nebyl nalezen; položka AI přeskočena.
goh.done~Jednotka „{0}“ byla přidána do seznamu dobytí MODu.
goh.removed~Jednotka „{0}“ byla odstraněna ze seznamu dobytí MODu.
goh.stateOn~Položka dobytí: v tomto MODu je
goh.stateOff~Položka dobytí: zatím nezapsána
goh.failed~Zápis položky dobytí selhal: {0}
compat.groupMapped~Nahrazeno parametry cílové verze ({0}):
compat.groupDropped~Touto verzí nepoužíváno, vypnuto ({0}):
compat.groupUnused~Oficiální modely této verze nepoužívají, ponecháno ({0}):
compat.unusedValue~{0}: {1} v této verzi není; ponecháno beze změny
compat.unusedBlock~{0}: {1} oficiální modely této verze nepoužívají; ponecháno beze změny
compat.summary~Nahrazeno: {0}, vypnuto: {1}, nepoužito: {2}.
compat.dlgTitle~Zpráva o kompatibilitě
compat.dlgIntro~Cíl: {0} · vzorky oficiálních DEF: {1}. Zelená = nahrazeno parametry cílové verze; oranžová = touto verzí nepoužíváno (vypnuto); šedá = oficiální modely nepoužívají (ponecháno).
compat.noSchema~Nebyl nalezen oficiální entity pak; použití parametrů nebylo ověřeno.
compat.previewTitle~Kontrola kompatibility (náhled)
compat.previewNote~Pouze náhled: nic se nezapisuje. Soubory modelu a compat_report.txt zůstanou beze změny.
compat.noDiff~Nebyly nalezeny žádné rozdíly: model už odpovídá cílové verzi.
compat.notRun~Kontrola kompatibility nebyla spuštěna: {0}
compat.catalogError~Oficiální data cílové verze: {0}
btn.compatCheck~Zkontrolovat &kompatibilitu
compat.checkTitle~Kontrola kompatibility: {0}
compat.checkDone~Zkontrolováno {0}: {1} rozdílů.
compat.colFile~Soubor
compat.colLine~Řádek
compat.colParam~Parametr
compat.colFrom~V modelu
compat.colResult~Výsledek
compat.resultMap~→ {0} (nahrazeno)
compat.resultComment~vypnuto (nepoužíváno)
compat.resultRemove~atribut odstraněn
compat.resultUnused~nepoužíváno (ponecháno)
compat.btnSave~Uložit zprávu…
compat.btnCopy~Kopírovat
compat.btnClose~Zavřít
compat.copied~Zpráva zkopírována do schránky.
compat.saved~Zpráva uložena: {0}
compat.param.include~include
compat.param.macro~makro
compat.param.weapon~zbraň
compat.param.ammo~munice
compat.param.item~předmět
compat.param.pattern~vzor
compat.param.filling~nabíjení
compat.param.entity~entita
menu.psd~Vytvořit PSD ikon
dlg.psdTitle~Vytvořit PSD ikon
dlg.psdHint~Velikost se měří podle cílové hry: ikony už exportované v MODu, rozbalená složka interface, oficiální pak a nakonec hodnoty naměřené na tomto PC. Knihovna šablon pak hledá přesně tuto velikost; podobná velikost se nikdy nedosazuje, a když se nedá měřit, řádek vysvětlí proč.
psd.role.icon~Ikona jednotky (4 stavy)
psd.role.small~Malá ikona (4 stavy)
psd.role.portrait~Portrét (4 stavy)
psd.role.structure~Schéma konstrukce
psd.role.vehicle~Pohled na vozidlo (body)
psd.col.use~Účel
psd.col.size~Naměřená velikost
psd.col.group~Skupina šablon
psd.col.state~Stav
psd.state.ready~Připraveno
psd.state.readyMany~Připraveno — skupina {0}
psd.source~Změřeno z {0}
psd.btn.generate~Vytvořit a otevřít
psd.btn.copyOnly~Pouze zkopírovat
psd.btn.openDir~Otevřít složku ikon
psd.wait~Čekání (s)
psd.err.noRole~Neznámý účel ikony.
psd.err.noMod~Nejprve vyberte složku MODu.
psd.err.noModel~Nejprve vyberte model.
psd.err.noSize~V této hře nelze změřit skutečnou velikost {0}.
psd.err.noTemplate~Knihovna neobsahuje šablony velikosti {0} — potřeba pro {1}.
psd.err.writeFailed~Kopírování šablon selhalo.
psd.err.noEditor~S příponou .psd není na tomto PC asociovaný žádný program.
psd.err.nothingWritten~Nic se nezapsalo.
psd.err.nothingSelected~Zaškrtněte alespoň jeden řádek se stavem „Připraveno“.
psd.roleAbsent~Tato hra ikony {0} nemá.
psd.missing.vehicle~Pohled na vozidlo potřebuje také body/turret.ebm a soubory damage, které zatím nebyly vypreparovány.
psd.library~Knihovna šablon: {0} skupin, {1} souborů
psd.models~Model(y): {0}
psd.modelsMany~{0} modelů, první: {1}
psd.busy~Kopíruji šablony, otevírám editor, čekám a uklízím…
psd.done~Vytvořeno {0} PSD, po {2} s smazáno {1}. Hotovou ikonu exportujte jako TGA se stejným názvem doté složky.
psd.noEditor~{0} — {1} PSD zůstává v MODu.
psd.keptFiles~Zkopírováno {0} PSD, složka {1}
menu.showHide~Zobrazit / skrýt panel
msg.panelHidden~Pravý panel je skrytý, seznam modelů používá celou šířku.
msg.panelShown~Pravý panel je znovu vidět.
btn.locateFile~Najít soubor
stuff.searchLabel~Hledat parametry
stuff.searchHits~Zobrazeno {0} z {1}
btn.packAll~Zabalit vše…
btn.c.packAll~Zabalit vše
pack.batchHint~Zabalit {0} model(ů) ze seznamu, každou jako samostatný balík, do této složky
busy.packing~Zabaluji {0}…
busy.writing~Zapisuji {0}…
busy.compressing~Komprimuji {0}…
busy.installing~Instaluji do {0}…
busy.compat~Opravuji odkazy pro cílovou verzi…
busy.cancelling~Ruším…
msg.packBatchNone~Seznam je prázdný – není co zabalit.
msg.packBatchDone~Zabaleno {0} model(ů), {1} selhalo. Složka: {2}
msg.packBatchDoneShort~Dávkové balení: {0} hotovo, {1} selhalo
msg.packBatchCancelled~Zrušeno po {0} z {1} model(ů).
menu.testMissionA~Testovací mise A (map\1\0.mi)
menu.testMissionB~Testovací mise B (map\1\99.mi)
msg.testMissionDone~{0} zapsáno do {1}\nSpusťte v mapu „1“, abyste si zajeli.
msg.testMissionBackedUp~Předchozí soubor byl zachován jako {0}
msg.testMissionShort~Testovací mise aktualizována: {0} -> {1}
menu.installBatch~Dávkově nainstalovat balíčky…
msg.installBatchPick~Vyberte složku, ve které jsou balíčky .mow_quanolia
msg.installBatchNone~V té složce není žádný balíček (.mow_quanolia / .mow_bak / zip / 7z / rar).
msg.installBatchNeedGroup~Nejdřív na stránce modelů zvolte „Adresář modelů“ – dávková instalace dá všechny jednotky do jednoho adresáře.
msg.installBatchAsk~Nainstalovat {0} balíčků do MODu {1}, adresář modelů \\{2}? Společné zbraně/střelivo/zvuky se zahrnou (bez nich jednotky nenahrají).
msg.installBatchDone~Nainstalováno {0} balíčků, {1} selhalo. MOD: {2}
msg.installBatchDoneShort~Dávková instalace: {0} hotovo, {1} selhalo
msg.installBatchCancelled~Zrušeno po {0} z {1} balíčků.
msg.installBatchNoteSuffix~ oprav cest
menu.systemInfo~Informace o programu…
dlg.systemInfoTitle~Informace o programu
sysinfo.none~žádný
sysinfo.app~Program
sysinfo.env~Prostředí
sysinfo.paths~Cesty
sysinfo.games~Nainstalované hry
sysinfo.settings~Aktuální nastavení
sysinfo.protection~Ochrana
sysinfo.selftest~Test kompatibility
sysinfo.verified~Co bylo skutečně ověřeno
sysinfo.verifiedBody~Změřeno na reálných datech: instalace -> zpětné balení porovnáno po bajtech u 34 originálních balíčků, rozložení instalace zkontrolováno proti skutečné složce mods, velikosti ikon změřeny z paků a MODů AS2/CTA, syntax testovací mise přepsána z vlastní 1.mi hry a z oficiální mise vytažené z map.pak.\nPřes syntetické vzory: několik větví mapování mezi verzemi, cesty zrušení a pokračování u dávkové instalace / balení.\nNeověřeno ve hře: zda nainstalovaná jednotka jezdí a střílí — na vývojovém stroji nenstartuje GPU, tento krok zůstává na vás.
btn.copyAll~Kopírovat vše
msg.sysInfoCopied~zkopírováno do schránky
msg.gameDirMissing~Adresář hry v nastavení neexistuje: {0}  — hledám jiné instalace na tomto počítači…
dlg.preflightTitle~Kontrola MODu před spuštěním
menu.preflight~Kontrola MODu před spuštěním…
preflight.mod~Složka MODu
preflight.game~Složka hry
preflight.scanned~Zkontrolované textové soubory
preflight.clean~Čistá — nic, co by zabránilo spuštění hry.
preflight.found~Problémů: {0}; automaticky opravitelných: {1}
preflight.repair~Opravit to, co jde
preflight.repairConfirm~Přepíše {0} souborů v MODu. Vedle každého originálu zůstane kopie .bak. Pokračovat?
preflight.running~Kontroluju MOD…
preflight.allFixed~Vše opravitelné je opraveno; opakovaná kontrola je čistá.
preflight.remaining~Stále zbývá {0} problém(ů) — chybějící soubory musíte doplnit ručně.
preflight.repairFailed~Oprava se neprovedla.
sysinfo.gamelog~Vlastní herní protokol (game.log)
armor.title~Obrnění
msg.modelReadFailed~Tento model se nepodařilo načíst: {0} — {1} (podrobnosti v adresáři logs)
sysinfo.slowui~Doba operací rozhraní v této relaci
sysinfo.slowHint~Operace pomalejší než {0}ms se zapisují do protokolu; čísla níže jsou naměřená tato relace.
dlg.auditTitle~Kontrola čtení modelů
menu.auditRead~Kontrola čtení (všechny modely)…
audit.progress~Čtu model {0} / {1}…
audit.clean~Všech {0} modelů se načetlo bez chyby.
audit.found~Z {1} modelů se nepodařilo načíst {0}:\r\n
audit.slow~Pomalé (nad 800ms):\r\n{0}
speed.wheel~Kola
armor.args~Faktor pancéřování
compat.param.block~parametr
btn.settings~Nastavení…
ask.packCompress~Zkomprimovat balíček?\n„Ano“ ponechá pouze .zip (snáze se sdílí; tento nástroj ji nainstaluje přímo).\n„Ne“ ponechá normální balíček .mow_quanolia.
armor.none~Tento def neobsahuje řádky pancéřování (budovy mají jen koeficient; hodnoty mohou být v include / pattern).
stuff.tab.sem~Možnosti
stuff.tab.curve~Křivky
stuff.tab.preset~Rychlá úprava
stuff.sem.pattern~Typ munice
stuff.sem.keep~(bez změny)
stuff.sem.trace~Efekt stopky
stuff.sem.tags~Štítky
stuff.flag.cannonCursor~Mířidlo kanonu
stuff.flag.curveGun~Křivková střelba
stuff.flag.lockRange~Záměr dostřelu
stuff.flag.aimTolerance~Tolerance míření
stuff.flag.noView~Neviditelný projektil
stuff.flag.fireEffect~Efekt zapálení
stuff.curve.damage~Poškození a–e
stuff.curve.projectileDamageTable~Poškození projektilu podle vzdálenosti
stuff.curve.radiusTable~Rozptyl podle vzdálenosti
stuff.curve.speedTable~Tabulka rychlosti
stuff.curve.spreadTable~Tabulka rozptylu
stuff.curve.damageTable~Tabulka poškození
stuff.curve.add~+ Přidat bod
stuff.curve.none~Tento soubor neobsahuje upravitelnou křivku.
fx.group.particles~Fx částice (kód efektu)
fx.group.textures~Fx textury (efekty a obrázky stopiek)
fx.source~Zdroj
fx.source.game~pak hry
fx.copyToMod~Kopírovat do MOD
fx.note2~Oficiální položky jsou v pacích hry a jsou jen pro čtení: pro úpravu je zkopírujte do MOD. Ukládání vždy zapisuje pouze do složky MOD.
fx.existsInMod~Tento soubor už v MOD je:\n{0}\nPřepsat?
fx.copied~Zkopírováno do MOD: {0}
fx.savedFx~Uloženo: {0}
tex.toLens~Udělat odrazivý (envmap)
tex.fromLens~Zpět na normální (bump/simple)
tex.lensNeedMtl~Nejprve vyberte v seznamu soubor .mtl.
tex.lensConfirm~Materiál {0}\n{1} → {2}\n\nPoložka bump se přejmenuje na mask (a naopak). Cesty textur, komentáře a kódování zůstávají nedotčené. Použít?
tex.lensDone~{0}: materiál {1} → {2}
tex.lensNoChange~{0} už má tento typ materiálu.
stuff.preset.pick~Prednastavení
stuff.preset.name~Název prednastavení
stuff.preset.body~Parametry
stuff.preset.apply~Použít na soubor
stuff.preset.capture~Získat z aktuálního souboru
stuff.preset.save~Uložit prednastavení
stuff.preset.delete~Smazat prednastavení
stuff.preset.hint~Jeden parametr na řádek: klíč hodnota… (funguje i klíč=hodnota, ; začíná komentář). Prednastavení se ukládají do conn.ini, sekce [快捷修改].
stuff.preset.empty~Prednastavení neobsahuje žádný řádek parametru.
stuff.preset.nothing~Není co měnit ({0} klíč(ů) už sedí).
stuff.preset.applied~Prednastavení použito: {0} klíč(ů) do {1} ({2})
stuff.preset.noKeys~Tento soubor neobsahuje žádný z běžných klíčů pro získání.
stuff.preset.captured~Získáno {0} klíč(ů) z aktuálního souboru.
stuff.preset.needName~Nejprve zadejte název prednastavení.
stuff.preset.saved~Prednastavení „{0}“ uloženo.
stuff.preset.confirmDelete~Smazat prednastavení „{0}“?
btn.invert~Invertovat
btn.notNeeded~Není potřeba
btn.selectAll~Vybrat vše
dlg.optionalTitle~Volitelné výstupní soubory
label.installGroup~Složka pro instalaci modelu (např. tank)
lbl.optionalCount~{0} volitelných
lbl.optionalNone~(žádné)
lbl.optionalPack~Balík zdrojů (zvuky / efekty)
lbl.optionalShared~Společná data (děla / munice / zvuky)
msg.badModelGroup~Složka pro instalaci modelu musí být jeden název složky pod resource\entity (bez disku a oddělovačů cesty).
msg.gameSelected~{0} — {1}
msg.needModelGroup~Zadejte složku pro instalaci modelu (např. tank). Nevkládejte celou cestu.
msg.noGamesFound~Nebyla nalezena žádná nainstalovaná hra — hru nainstalujte, nebo složku vyberte tlačítkem Procházet.
msg.notAGameDir~Tato složka není rozpoznanou hrou série Men of War.
msg.packModelFailed~Balení selhalo: {0}
msg.packModelSummary~Zabaleno: děl {0}, granát {1}, souborů munice {2}, zvuků {3}, souborů modelu/textur {4}.
msg.packModelTitle~Zabalit vybraný model
msg.packNoSelection~Nejprve vyberte model v seznamu.
pack.modelFilter~Balíček MOW|*.mow_quanolia|Všechny soubory|*.*
paint.active~Lak
paint.bCreate~Vytvořit
paint.bDelete~Smazat
paint.bExport~Exportovat
paint.bImport~Importovat
paint.bOpen~Otevřít
paint.createPrompt~Zadejte číslo, např. #1, #2, #winter — samo # psát nemusíte.
paint.createTitle~Vytvořit lak
paint.created~Lak vytvořen: {0} (souborů: {1})
paint.deleteConfirmVariant~Smazat variantu laku #{0}? Výchozí lak se nemaže nikdy.
paint.deleteDefault~Výchozí lak nelze smazat.
paint.deleted~Lak smazán: {0} (souborů: {1})
paint.exported~{0} souborů laku exportováno do {1}
paint.hint~Tip: náhled obrázku lze prostě přetáhnout.
paint.importTitle~Vyberte složku laku
paint.imported~Lak importován: {0} (souborů: {1})
paint.noBase~Ve složce textur modelu nebyly nalezeny základní textury, nový lak proto nelze zkopírovat.
paint.noTextureDir~Tento model nemá složku textur: \n{0}
paint.previewDropped~Náhled aktualizován: {0}
paint.previewFailed~Obrázek náhledu nebyl přijat: {0}
paint.selectVariant~Nejprve vyberte lak v seznamu.
paint.variantDefault~Výchozí
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~Najít
btn.c.rootDir~Kořen
btn.c.copyName~Kopírovat
btn.c.rename~Přejm.
btn.c.pack~Zabalit
btn.c.install~Instal.
btn.c.redefineDef~Obnovit
btn.c.reinforce~Posily
btn.c.compatCheck~Kompat.
btn.c.deleteModel~Smazat
btn.c.settings~Nastavení
label.c.modelRoot~Složka modelů:
chk.c.allGroups~Všechny
dlg.settingsIcons~Zobrazit ikony modelů v seznamu
dlg.settingsIconsHint~Ikony se berou z 0.jpg / 0.png samotného modelu; dekódují se jen viditelné řádky, takže seznam desítek tisíc modelů zůstává rychlý. Vypnutím se řádky sníží.
msg.renameBadName~Povolena jsou jen latinková písmena, číslice, - a _; bez čínských znaků, mezer a teček.
msg.renameVariant~Název nesmí končit na _x nebo _xx: to jsou přípony variant maskování a zničení.
msg.renameSame~Nový název je shodný s současným, není co měnit.
msg.renameExists~Cíl již existuje: {0}
msg.renameOfficial~Oficiální model již používá [{0}]. Pokračování nahradí oficiální model. Pokračovat?
msg.renameSummary~{0}: bude přesunuto {1} položek cesty a přepsáno {2} textových souborů. Pokračovat?
msg.handoffDone~[{0}] předáno do Mow_Player – v editoru stiskněte ctrl+V pro vložení tanku s posádkou.
msg.handoffMissing~Údaje pro předání zapsány, ale Mow_Player.exe nebyl nalezen: {0}
dlg.settingsFont~Písmo rozhraní
dlg.settingsFontSize~Velikost písma
dlg.settingsFontHint~Platí pro celý program; některá pole s pevnou šířkou mohou po změně vyžadovat restart, aby se dokonale srovnaly.
compat.precheckAsk~{0} odkazů v cílové verzi nebylo nalezeno a po instalaci budou zakázány. Přesto instalovat?
stuff.tab.official~Oficiální vzor
stuff.official.append~Přidat do tohoto souboru
stuff.official.none~Žádný oficiální seznam {0} (hra není zvolena nebo chybí pak)
stuff.official.hint~Je to oficiální soubor cílové verze {0}/{1}; přidání nepřepíše existující text.
stuff.official.appended~Oficiální {0} přidán do {1}
msg.maxDirMissing~Složka exportu 3ds Max není nastavena nebo chybí: {0}
msg.syncDone~Aktualizace hotova: z {1} exportních složek zkopírováno {0} souborů
");
            // Hands back the instance created at the start rather than a copy, so the caller
            // receives exactly the entries that Load placed in it.
            return d;
        }
    }
}
