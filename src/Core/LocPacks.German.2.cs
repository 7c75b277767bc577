/*
 * Builds the German text table for the LocPacks class. One private method gets a dictionary from
 * New, hands it and a single verbatim block of key~text lines to Load, and returns the filled
 * dictionary. Keys are dotted names grouped by prefix, such as menu., btn., msg., dlg., compat.
 * and psd. Values are German display strings, and some carry numbered placeholders. The class is
 * partial, so New, Load and any caller of De sit in other parts of LocPacks. The dictionary must
 * exist before Load fills it.
 */
using System;
using System.Collections.Generic;

namespace TortaNor.Core
{
    internal static partial class LocPacks
    {
        /// <summary>
        /// Returns a dictionary that maps text keys to German strings. It is private to LocPacks,
        /// so only code in the other parts of this partial class can call it. The keys are written
        /// inline below, so changing or adding a German text means editing a line of the block. A
        /// key name is not checked at compile time: a typo in a key on either side simply fails to
        /// match.
        /// </summary>
        private static Dictionary<string, string> De()
        {
            // This object is both what Load writes into and what De returns. Anything New sets on
            // it before loading carries through to callers unchanged by this method.
            var d = New();
            // The literal is verbatim (@"), so backslashes stay as typed. For example, fx.confirm
            // holds a backslash and the letter n, not a line break, and msg.installBatchAsk holds
            // two backslashes before {2}. Any conversion is up to Load. An ASCII double quote
            // inside a value would have to be doubled; the values here use „ “ instead. The block
            // opens and closes with a line break and has blank lines in the middle, which Load
            // receives as they are. Placeholder numbers need not follow reading order: psd.done
            // reads {0}, then {2}, then {1}. Values may contain | characters, as tex.filter does.
            Load(d, @"
app.title~Mow – Modelle packen & installieren
app.subtitle~MOD-Werkzeug für Men of War / World of Tanks
menu.file~&Datei
menu.importPackage~Paket &lesen…
menu.exportPackage~Aktuelles Modell &packen…
menu.openModDir~MOD-&Ordner öffnen
menu.exit~&Beenden
menu.tools~&Werkzeuge
menu.packModel~Modell &packen
menu.installModel~Modell &installieren
menu.deleteModel~Modell &löschen
menu.backupModel~Modell &sichern (.mow_bak)
menu.readInc~&INC lesen
menu.launchGame~&Spiel starten
menu.launchEditor~Karten&editor starten
menu.wotPaint~Lack in &World of Tanks installieren
menu.wtPaint~Lack in War &Thunder installieren
menu.refreshList~Liste &aktualisieren
menu.modManager~MOD-&Verwaltung
menu.editMod~MOD &bearbeiten…
menu.view~&Ansicht
menu.language~Sprache
menu.languageAuto~Automatisch (Systemsprache)
menu.settings~Einstellungen…
menu.help~&Hilfe
menu.about~Über…
menu.licenses~Open-Source-Lizenzen…
menu.openLogs~Logordner öffnen
menu.runSelfTest~Kompatibilitätstest
menu.compatCheck~&Kompatibilität prüfen (aktueller MOD)
list.col.model~Modell
list.col.file~Datei
list.col.entries~Einträge
list.col.size~Größe
list.col.status~Status
list.col.type~Typ
list.col.path~Pfad
status.enabled~Aktiviert
status.disabled~Deaktiviert
status.installed~Installiert
status.unknown~Unbekannt
status.gameMod~Spiel-MOD
status.package~Paket
btn.ok~OK
btn.cancel~Abbrechen
btn.close~Schließen
btn.browse~Durchsuchen…
btn.pack~Packen
btn.install~Installieren
btn.delete~Löschen
btn.refresh~Aktualisieren
btn.save~Speichern
btn.apply~Übernehmen
btn.copyLicense~Hinweis kopieren
btn.openLink~Link öffnen
btn.openFolder~Ordner öffnen
group.game~Spiel
group.models~Modelle / Pakete
group.mods~MODs dieses Spiels
label.gameDir~Spielordner
label.gameVersion~Erkannte Version
label.modTargetDir~Ziel-MOD-Ordner
label.exportDir~Export-/Quellordner
label.selectedPackage~Ausgewähltes Paket
label.entries~Inhalt
label.progress~Arbeite…
label.hotkey~Editor-Tastenkürzel
label.version~Version
label.quickRepair~Schnellreparatur
label.mod~MOD
label.gameExe~Spielordner (EXE):
label.allProfiles~(alle Profile)
label.gameUser~Spieler:
label.modelParams~Modellparameter
label.modelRoot~Modellordner (z. B. tank):
label.detected~Erkannt
label.modInfo~MOD-Details
label.path~Pfad
label.size~Größe
label.source~Quellordner
label.preview~Vorschaubild (optional)
label.package~Paket
label.installPlan~Zu schreibende Dateien
label.contents~Inhalt
label.entriesCount~{0} Einträge, {1}
label.name~Name
label.modelFolder~Name des Modellordners
label.displayName~Anzeigename
label.enabled~Aktiviert
label.modName~MOD-Name
label.description~Beschreibung
label.minVersion~Min. Spielversion
label.maxVersion~Max. Spielversion
label.fileId~Datei-ID
hint.pasteModHere~MOD-Ordner hierher ziehen, um ihn in dieses Spiel zu kopieren
hint.compressShare~Komprimierung nur zum Teilen; die .mow_quanolia selbst bleibt unkomprimiert
hint.modelRoot~Relativ zum gewählten MOD-Ordner. Leer = ganzer MOD. „Speichern“ merkt sich den Ordner.
hint.modRootForModel~Modellordner
dlg.packTitle~Modell packen
dlg.packName~Paketname
dlg.packNameHint~Modellname, dient als Dateiname und Paketkopf
dlg.packCompress~Zusätzlich zum Teilen komprimieren
dlg.packBackup~Als Sicherung speichern (.mow_bak)
dlg.packOutDir~Ausgabeordner
dlg.installTitle~Modell installieren
dlg.installPickFile~Paketdatei
dlg.installPickFileHint~.mow_quanolia, .mow_bak oder zip/7z/rar des alten Werkzeugs
dlg.installGameHint~Spielversion und Ziel-MOD-Ordner wählen
dlg.installTargetHint~Dateien werden unter <MOD>\resource\… geschrieben; entity.set erhält eine include-Zeile
dlg.settingsTitle~Einstellungen
dlg.settingsLanguage~Sprache
dlg.settingsTheme~Aussehen
theme.system~Wie Windows
theme.light~Hell
theme.dark~Dunkel
theme.steel~Stahlblau
theme.warm~Warmer Sand
dlg.settingsThemeRestart~Aussehen gespeichert. Nach einem Neustart des Tools wirksam.
dlg.settingsProtection~Schutz
dlg.settingsOnline~Online-Update / Aktivierungsprüfung
dlg.settingsOnlineHint~Standardmäßig aus. Der alte Server (update-server.example) antwortet evtl. nicht mehr.
dlg.settingsExportDir~Standard-Exportordner
dlg.licensesTitle~Open-Source- und Drittanbieter-Hinweise
dlg.aboutTitle~Über
dlg.modEditor~MOD-Editor
dlg.textEditor~Texteditor
dlg.previewTitle~Vorschaubild wählen
dlg.backupTitle~Modell sichern
dlg.backupHint~Speichert den gewählten MOD als .mow_bak im Exportordner. Zum Wiederherstellen „Paket installieren“ verwenden.
dlg.settingsHotkey~Einfüge-Tastenkürzel im Editor
dlg.settingsCompress~Zusätzlich teilbares ZIP speichern
dlg.settingsBackup~.mow_bak-Sicherungen schreiben
dlg.settingsProtectHint~Die Schutzstufe gilt ab dem nächsten Start.
dlg.modInfoTitle~mod.info bearbeiten
editor.modLabel~MOD
editor.filter~Filter
editor.filterHint~Dateien nach Name oder Endung filtern
editor.tabText~Text
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~Vorschau
editor.binary~Binärdatei. Doppelklick öffnet sie mit dem Standardprogramm; Textspeichern ist deaktiviert.
editor.noMod~Noch kein MOD in diesem Spiel. Erst erstellen oder importieren.
editor.modMissing~mod.info fehlt
editor.incHint~Include-Dateien dieses MOD. Das Spiel lädt sie erst nach include in entity.set; Doppelklick zum Bearbeiten.
editor.noPreview~(kein Vorschaubild)
editor.find~Suchen
editor.findPrev~Aufwärts suchen
editor.findNext~Abwärts suchen
editor.replace~Ersetzen
editor.replaceAll~Alle ersetzen
editor.replaceWith~Ersetzen durch
editor.lines~{0} Zeilen
type.text~Text
type.image~Bild
type.model~Modell
type.inc~INC
type.binary~Binär
type.preview~Vorschau
about.version~Version
about.author~Autor
about.build~Build
about.description~Packt Men-of-War-Fahrzeugmodelle in .mow_quanolia und installiert sie zurück ins Spiel oder einen MOD-Ordner. Das Format ist bytekompatibel zum ursprünglichen EPL-Werkzeug.
about.compatibility~Paketformat
about.compatBody~Liest und schreibt .mow_quanolia / .mow_bak des Originalwerkzeugs.
about.thanksTitle~Danksagung
about.thanks~Danke an alle, die Panzermodelle und Lacke geteilt haben, sowie an die Spiel-Communities.
about.licenseButton~Open-Source-Lizenzen
about.protectionLabel~Härtung aktiv
about.website~Website
lic.header~Drittanbieter- und Open-Source-Hinweise
lic.intro~Dieser Build enthält keinen Copyleft-Code. Lizenztexte verbleiben beim jeweiligen Komponenten; Eintrag anklicken, um die offizielle Seite zu öffnen.
lic.colComponent~Komponente
lic.colLicense~Lizenz
lic.colRole~Verwendung
lic.keptHeader~Im Einsatz
lic.keptIntro~Nur permissive bzw. von der Laufzeit bereitgestellte Teile. Kein Quellcode davon wurde kopiert.
lic.obligationHeader~Lizenzpflichten
lic.obligationIntro~Was beim Weitergeben von Modellen oder diesem Werkzeug erhalten bleiben muss.
lic.ourImplementation~Für dieses Projekt geschrieben
lic.clickHint~Doppelklick auf einen Eintrag öffnet die Lizenzseite im Browser.
lic.gameAssets~Spielinhalte
lic.gameAssetsNote~Men of War / World of Tanks-Dateien gehören nicht zu diesem Werkzeug. Modelle und Lacke gehören ihren Autoren; deren Erlaubnis beim Teilen beachten.
msg.noGameDir~Bitte zuerst einen Spielordner wählen.
msg.notAMowPackage~Diese Datei enthält keine .mow_quanolia-Containerkennung.
msg.packSuccess~Packen abgeschlossen
msg.packSuccessBody~Paket [{0}] wurde nach {1} geschrieben. Zum Installieren dieses Werkzeug verwenden.
msg.backupSuccessBody~Sicherung [{0}] wurde nach {1} geschrieben. Zum Wiederherstellen dieses Werkzeug verwenden.
msg.installSuccess~Installation abgeschlossen
msg.installSuccessBody~{0} Einträge nach {1} geschrieben
msg.deleteConfirm~Modell [{0}] löschen?
msg.deleteDone~Modell gelöscht
msg.compressed~Komprimiert nach {0}
msg.compressSkipped~Komprimierung übersprungen
msg.selftestTitle~Kompatibilitätstest
msg.selftestPass~Alle {0} Prüfungen bestanden. Erneutes Schreiben eines gelesenen Pakets erzeugt eine byteidentische Datei.
msg.selftestFail~{0} bestanden, {1} fehlgeschlagen. Siehe Konsolenausgabe.
msg.gameDirNotFound~Ordner nicht gefunden: {0}
msg.modNeedsEnabled~Installiert. Falls der MOD nicht erscheint, [{0}] im Spiel aktivieren.
msg.writeFailed~{0} kann nicht geschrieben werden. Rechte prüfen oder Datei im Spiel schließen.
msg.unsupportedArchive~{0} ist ein {1}-Archiv. Dieser Build enthält keinen Copyleft-Decoder: installieren oder entpacken und die .mow_quanolia darin öffnen.
msg.restartForLanguage~Sprache geändert.
msg.nothingSelected~Bitte zuerst einen Eintrag wählen.
msg.pickFile~Datei wählen
msg.confirmOverwrite~{0} existiert bereits. Überschreiben?
msg.externalZipMissing~Der lokale Header des Archivs ist nicht lesbar.
msg.protectionWarn~Achtung: {0}
msg.hotkeyRegistered~Editor-Tastenkürzel {0} registriert
msg.hotkeyFailed~Editor-Tastenkürzel {0} wird von einem anderen Programm belegt
msg.insertHint~Modell wählen und {0} drücken, während der Karteneditor den Fokus hat.
msg.binaryFile~Binärdatei. Kein bearbeitbarer Text.
msg.fileMissing~Datei nicht gefunden: {0}
msg.revertConfirm~Ungespeicherte Änderungen verwerfen?
msg.planConflicts~{0} Datei(en) existieren bereits und werden überschrieben.
msg.modToggleFailed~MOD-Status kann nicht geändert werden: {0}
msg.noOptionsFile~options.set nicht gefunden. Spiel einmal mit diesem Profil starten und erneut versuchen.
msg.toggleDone~MOD [{0}] ist jetzt {1}.
msg.packDoneDetail~{0} Dateien, {1}
msg.backupDone~Sicherung nach {0} geschrieben
msg.deleteFailed~Löschen nicht möglich: {0}
msg.paintTitle~Lack installieren
msg.paintSource~Lackordner
msg.paintTarget~Spielordner
msg.paintName~Name des Skin-Ordners
msg.paintHint~Dateien behalten ihre relativen Pfade und werden nach res_mods\<Version>\ (World of Tanks) bzw. UserSkins\<Name>\ (War Thunder) kopiert.
msg.paintDone~{0} Dateien nach {1} kopiert
msg.paintFailed~Lackinstallation fehlgeschlagen: {0}
msg.copyDone~In die Zwischenablage kopiert.
msg.readFailed~Paket nicht lesbar: {0}
msg.buildFailed~Packen fehlgeschlagen: {0}
msg.installFailed~Installation fehlgeschlagen: {0}
msg.needPackage~Bitte zuerst eine Paketdatei wählen.
msg.needModName~MOD-Ordnernamen eingeben oder wählen.
msg.noFiles~Im Quellordner wurden keine Modelldateien gefunden.
msg.overwriteTitle~Überschreiben
msg.badName~Bitte zuerst einen Namen eingeben.
msg.dragCopied~MOD nach {0} kopiert
msg.modNameEmpty~Bitte einen MOD-Namen eingeben.
msg.modNameInvalid~Der Name enthält Zeichen, die Windows in Ordnernamen nicht erlaubt.
msg.modNameReserved~Dieser Name ist von Windows reserviert.
msg.modExists~MOD [{0}] existiert bereits.
msg.modCreateTitle~Neuer MOD
msg.modNameLabel~Ordner-/MOD-Name
msg.modCreateDone~MOD [{0}] erstellt. Dateien hinzufügen, dann mod.info und Vorschau ausfüllen.
msg.modRenameTitle~MOD umbenennen
msg.modRenameDone~MOD in [{0}] umbenannt.
msg.modCopyTitle~MOD duplizieren
msg.modCopyDone~MOD nach [{0}] kopiert.
msg.modDeleteConfirm~MOD [{0}] löschen? Er wird in den Papierkorb verschoben und aus der Aktivliste entfernt.
msg.modDeleteDone~MOD gelöscht.
msg.modImportTitle~MOD-Ordner importieren
msg.modImportNeedsInfo~Dieser Ordner hat keine mod.info und ist kein MOD.
msg.modImportDone~MOD nach {0} importiert
msg.dropNoGame~Wählen Sie zuerst eine Spielversion und ziehen Sie dann das Archiv ins Fenster.
msg.dropNoMod~Wählen oder erstellen Sie zuerst einen MOD – abgelegte Dateien werden in den aktuellen MOD installiert.
msg.dropUnsupported~Ziehen Sie ein Paket .mow_quanolia / .mow_bak / .zip / .rar / .7z oder einen MOD-Ordner mit resource hierher.
msg.dropImportTitle~MOD-Ordner importieren?
msg.dropImportBody~„{0}“ als MOD in die ausgewählte Spielversion kopieren?
msg.overwriteMod~MOD „{0}“ existiert bereits. Vollständig ersetzen?
msg.zipModDone~Archiv-MOD installiert: {0} Datei(en) geschrieben, {1} gemeinsame Datei(en) behalten.
msg.modExportTitle~MOD in Ordner exportieren
msg.modExportDone~MOD nach {0} exportiert
msg.modOverwrite~MOD [{0}] existiert bereits im Ziel. Ersetzen?
msg.selectModFirst~Bitte zuerst einen MOD wählen.
msg.fileSaved~{0} gespeichert ({1}).
msg.fileReplaced~{0} ersetzt.
msg.fileSaveFailed~{0} kann nicht gespeichert werden: {1}
msg.fileReadFailed~{0} kann nicht geöffnet werden: {1}
msg.discardChanges~Ungespeicherte Änderungen an {0} verwerfen?
msg.discardInfo~Ungespeicherte mod.info-Änderungen verwerfen?
msg.infoSaved~mod.info gespeichert.
msg.infoNameEmpty~mod.info benötigt einen Namen.
msg.previewSet~Vorschau auf 0.jpg gesetzt.
msg.previewRemoved~Vorschau entfernt.
msg.previewFailed~Vorschau kann nicht gesetzt werden: {0}
msg.fixCreated~{0} erstellt und include-Zeile eingefügt.
msg.fixAdded~include-Zeile zu entity.set hinzugefügt.
msg.fixAlready~entity.set enthält bereits {0}.
msg.deleteFileConfirm~{0} löschen?
msg.deleteFileDone~Datei gelöscht.
msg.filesAdded~{0} Datei(en) hinzugefügt.
msg.externalOpenFailed~Kann nicht öffnen: {0}
msg.refreshed~Liste aktualisiert.
msg.rootSaved~Modellordner gespeichert.
msg.newFolderTitle~Neuer Ordner
msg.folderName~Ordnername
msg.folderCreated~{0} erstellt
msg.mdlMissing~Neben dieser .def liegt keine .mdl.
msg.maxMissing~Neben diesem Modell liegt keine .max.
msg.copyNameTitle~Modell kopieren als
msg.renameTitle~Modell umbenennen
msg.newBaseName~Neuer Dateiname (ohne Endung)
msg.copyNameDone~Nach {0} kopiert.
msg.renameDone~In {0} umbenannt.
msg.redefineNone~Jede .mdl in diesem Ordner hat bereits eine .def.
msg.redefineDone~{0} für {1} .mdl ohne def erstellt.
msg.selectionSaved~Aktivliste in {0} options-Datei(en) geschrieben.
msg.createInfo~Dieser MOD hat keine mod.info. Aus dem Ordnernamen erstellen?
msg.defBinary~Keine Text-def: {0}
msg.noModel2~Kein Modell gewählt
msg.propsSaved~Attribute gespeichert ({0}).
msg.propsNoChange~Keine Änderungen zu speichern.
status.ready~Bereit
status.protection~Schutz
prot.level0~Aus
prot.level1~Warnen
prot.level2~Blockieren
common.unknownVersion~(nicht erkannt)
common.none~(keine)
common.yes~Ja
common.no~Nein
common.auto~Auto
common.off~Aus
preview.unknown~Nicht erkannt
tab.models~Modelle
tab.modload~MOD laden
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
btn.createEmptyMod~Leeren MOD erstellen
btn.reload~Neu laden
btn.runGame~Spiel starten
btn.runEditor~Editor starten
btn.new~Neu
btn.rename~Umbenennen
btn.editDef~Def bearbeiten
btn.editMdl~Mdl bearbeiten
btn.max~Max
btn.locate~Finden
btn.rootDir~Wurzelordner
btn.copyName~Kopieren als…
btn.installModel~Modell installieren
btn.redefineDef~Def neu erzeugen
btn.saveSelection~Auswahl speichern
btn.saveSelectionCount~Auswahl speichern ({0})
btn.editInfo~mod.info bearbeiten
btn.modifyInfo~mod.info ändern
btn.saveInc~INC speichern
btn.saveProps~Attribute speichern
btn.detect~Erkennen
btn.open~Öffnen
btn.installPackage~Paket installieren…
btn.packModel~Modell packen…
btn.backup~Sichern…
btn.launchGame~Spiel starten
btn.launchEditor~Editor starten
btn.editMod~MOD bearbeiten…
btn.newMod~Neuer MOD…
btn.importMod~MOD importieren…
btn.exportMod~MOD exportieren…
btn.copyMod~Duplizieren…
btn.renameMod~Umbenennen…
btn.deleteMod~MOD löschen
btn.openModFolder~Ordner öffnen
btn.saveText~Speichern
btn.revert~Zurücksetzen
btn.openExternal~Extern öffnen
btn.replaceFile~Ersetzen…
btn.addFiles~Dateien hinzufügen…
btn.deleteFile~Datei löschen
btn.exportFile~Datei exportieren…
btn.saveInfo~mod.info speichern
btn.edit~Bearbeiten
btn.openIncDir~INC-Ordner öffnen
btn.openFxDir~FX-Ordner öffnen
btn.addInclude~include-Zeile anhängen
btn.setPreview~Bild setzen…
btn.remove~Entfernen
btn.fixEntity~entity.set reparieren
chk.copy~copy
chk.dev~Entwicklermodus
btn.reinforce~Verstärkung…
lbl.reinId~Unit-ID
lbl.reinSide~Seite
lbl.reinCategory~Kategorie
lbl.reinButton~Menütaste
lbl.reinLevel~Stufe
lbl.reinCost~Kosten
lbl.reinHint~Schreibt quanolia_units.set in den MOD und hängt sie an die MOD-Kopie von vehicles.set. Bots kaufen aus demselben Unitset und nutzen die Einheit automatisch.
btn.reinAdd~In MOD schreiben
btn.reinRemove~Aus MOD entfernen
rein.injected~Die Einheit ist bereits im Verstärkungsmenü dieses MOD.
rein.notInjected~Die Einheit ist noch nicht im Verstärkungsmenü dieses MOD.
rein.added~Einheit {0} wurde ins Verstärkungsmenü des MOD geschrieben.
rein.removed~Einheit {0} wurde aus dem Verstärkungsmenü des MOD entfernt.
rein.noMod~Bitte zuerst einen MOD-Ordner wählen.
rein.invalidId~Die Unit-ID {0} enthält unzulässige Zeichen.
rein.noGamePak~gamelogic.pak wurde unter {0} nicht gefunden.
rein.noVanillaUnits~Die ursprüngliche vehicles.set konnte nicht aus gamelogic.pak gelesen werden: {0}
msg.reinFailed~Verstärkungseintrag fehlgeschlagen: {0}
msg.reinInstallFailed~Modell installiert, aber der Verstärkungseintrag ist fehlgeschlagen: {0}
chk.reinforce~Nach der Installation Verstärkungsmenü und Bot-Auto-Spawn einrichten (nur MOD)
dlg.reinforceTitle~Verstärkungsmenü und Bot-Auto-Spawn
chk.reinMenu~Zum Verstärkungsmenü des MOD hinzufügen
lbl.reinGroup~Menügruppe
lbl.reinDerived~Werte stammen aus dem unitset dieser Spielversion (gamelogic.pak); Versionen werden nie vermischt.
lbl.reinOfficialFailed~Offizielles unitset konnte nicht gelesen werden: {0}
lbl.reinStateOn~Verstärkung: in diesem MOD vorhanden
lbl.reinStateOff~Verstärkung: noch nicht geschrieben
grp.bot~Bot-Auto-Spawn
chk.bot~Zur Bot-Einkaufsliste hinzufügen
lbl.botClass~Bot-Klasse
lbl.botPriority~Priorität
lbl.botPhase~Einkaufsphase
bot.allPhases~Alle Phasen
lbl.botHint~Ändert nur die MOD-Kopie des offiziellen Bot-Skripts; der Spielordner bleibt unverändert.
lbl.botStateOn~Bot-Auto-Spawn: in diesem MOD vorhanden
lbl.botStateOff~Bot-Auto-Spawn: noch nicht geschrieben
bot.noScript~Diese Spielversion hat kein Bot-Einkaufsskript (bot.data*.lua) in gamelogic.pak.
bot.sideMissing~Die Bot-Einkaufsliste hat keine Seite „{0}“.
bot.phaseMissing~Einkaufsphase {0} existiert nicht (diese Version hat {1}).
msg.botFailed~Bot-Auto-Spawn-Eintrag fehlgeschlagen: {0}
rein.addedBoth~Verstärkung und Bot-Auto-Spawn für „{0}“ geschrieben.
rein.botRemoved~Einheit „{0}“ aus dem Bot-Auto-Spawn entfernt.
btn.skip~Überspringen
col.model~DEF (Paket zuerst entpacken)

col.file~Datei
col.size~Größe
col.created~Erstellt
col.modified~Geändert
col.modDir~MOD-Ordner
col.modSize~MOD-Größe
col.enabled~Aktiviert
col.directory~Verzeichnis
col.group~Gruppe
model.total~Gesamt: {0}
chk.allGroups~Alle Ordner
subtab.weapon~Bewaffnung
subtab.ammo~Munitionsbestand
subtab.fire~Schussdaten
subtab.shell~Verknüpfte Granaten
subtab.tank~Panzerparameter
subtab.inc~INC-Konfiguration
subtab.texture~Texturparameter
subtab.speed~Geschwindigkeit
subtab.rotate~Richten / Drehgeschwindigkeit

subtab.paint~Lack
warn.multiMod~Mehrere MODs gleichzeitig zu laden verursacht meist Konflikte. Nur Lacke oder einzelne Modelle parallel aktivieren.
armor.front~Vorne
armor.side~Seite
armor.rear~Heck
armor.top~Dach
armor.skirt~Seitenschürzen aktivieren
speed.max~Max
speed.normal~Normal
speed.slow~Langsam
speed.track~Kette
speed.fuel~Tank
speed.power~Leistung
speed.paint~Lack
stuff.hint~Felder sind nur aktiv, wenn der Schlüssel in der Datei existiert. Speichern ersetzt nur Zahlen.
stuff.openAmmo~Ammo öffnen
stuff.deleteAmmo~Ammo löschen
stuff.caliber~Kaliber
stuff.speed~Mündungsgeschwindigkeit
stuff.damage~Schaden
stuff.range~Reichweite
stuff.rate~Schuss/min
stuff.reload~Nachladen
stuff.restore~Wiederherstellungszeit
stuff.gravity~Kurvengravitation
stuff.flight~Fluggeschwindigkeit
ext.find~Suchen
ext.replaceWith~Ersetzen durch
ext.findPrev~Aufwärts
ext.findNext~Abwärts
ext.replaceAll~Alle ersetzen
ext.matchCase~Groß-/Kleinschreibung beachten
ext.modify~Ändern
ext.insert~Einfügen
ext.delete~Löschen
ext.replacedCount~{0} Ersetzung(en).
inc.hint~Tipp: Wenn eine Änderung den MOD zerstört, die Datei lieber leer lassen als raten.
inc.revert~Änderungen verwerfen
fx.title~FX-Flugbahn BMP → TGA, nur AS2 3.260
fx.note~Jede .bmp wird daneben in eine unkomprimierte 32-Bit-.tga umgewandelt. Neuere .tga werden übersprungen.
fx.recursive~Unterordner einbeziehen
fx.convert~BMP → TGA
fx.folder~FX-Ordner
fx.confirm~BMP-Dateien in\n{0} umwandeln?
fx.converted~{0} Datei(en) umgewandelt.
fx.skipped~{0} Datei(en) übersprungen.
probe.title~Bericht zur Paketstruktur
btn.search~Suchen
wm.title~Waffenhalterungen
wm.type~Typ
wm.weapon~Waffe
wm.ammo~Munition
wm.magazine~Magazin
wm.muzzle~Mündung
wm.weaponRequired~Der Waffenname darf nicht leer sein.
wm.countInvalid~Die Magazingröße muss eine positive ganze Zahl sein.
wm.saved~Waffenhalterung gespeichert ({0}).
wm.place~Position
wm.filling~Füllung
wm.basic~Mit Rechtsklick wechseln

wm.direction~Richtung
wm.gunner~Schütze
wm.charger~Lader
wm.add~Hinzufügen
wm.apply~Übernehmen
wm.remove~Entfernen
wm.placeRequired~Positionsname darf nicht leer sein.
wm.confirmRemove~Position {0} entfernen?
wm.typeAA~Flugabwehr
wm.typeHull~Wanne
wm.typeCoax~Koaxial
wm.typeRear~Heck
wm.typeLeft~Links
wm.typeRight~Rechts
menu.copyDesktop~MOD auf den Desktop kopieren
menu.copyOtherVersion~MOD in andere Version kopieren…
menu.bmpToTga~Werkzeug BMP → TGA…
menu.maxDir~3ds-Max-Exportordner festlegen…
menu.openMaxDir~3ds-Max-Exportordner öffnen
menu.updateFiles~Modelldateien aktualisieren
msg.copyDesktopDone~Kopiert nach {0}
msg.copyDesktopFailed~Kopieren fehlgeschlagen: {0}
msg.copyOtherPick~Wähle den Zielspielordner (der mods enthält).
msg.copyOtherDone~MOD kopiert nach {0}
msg.copyOtherExists~Ziel enthält bereits [{0}]. Überschreiben?
msg.maxDirSet~3ds-Max-Exportordner: {0}
msg.bmpPick~Ordner mit BMP-Dateien wählen
msg.bmpDone~{0} umgewandelt, {1} übersprungen.
stuff.mass~Masse
stuff.penetration~Durchschlag
stuff.explosive~Sprengstoff
stuff.projectileDamage~Geschossschaden
stuff.weight~Gewicht
stuff.spreading~Streuung
stuff.detonation~Detonationsdicke
stuff.revert~Zurücksetzen
stuff.editorTitle~Waffen- und Munitionseditor
stuff.editHint~Die Tabelle wird aus der gewählten Datei erzeugt, daher zeigt jede Spielversion ihre eigenen Felder. Beim Speichern werden nur geänderte Werte ersetzt, alle anderen Bytes bleiben erhalten.
stuff.noParams~Keine bearbeitbaren Parameter in dieser Datei.
stuff.tab.basic~Basis
stuff.tab.numbers~Alle Zahlen
stuff.tab.text~Text
stuff.tab.flags~Schalter
stuff.kind.gun~Kanone / Waffe
stuff.kind.weapon~Waffe
stuff.kind.ammo~Munition / Granate
stuff.kind.other~Parameterdatei
stuff.pattern~Vorlage
stuff.tags~Tags
stuff.badValue~{0} muss eine Zahl oder reiner Text ohne Anführungszeichen sein.
menu.copyDesktopAll~Alle MODs auf den Desktop kopieren…
msg.copyAllConfirm~{0} MOD(s) in einen neuen Desktop-Ordner kopieren?
msg.copyAllNone~Keine MODs zum Kopieren gefunden.
msg.copyAllDone~{0} MOD(s) nach {1} kopiert
col.type~Typ
btn.add~Hinzufügen
btn.modify~Ändern
btn.mountSave~Änderungen speichern
btn.newDir~Neu
msg.newDirName~Name des neuen Modellordners (unter resource\entity):
msg.newDirDone~Modellordner [{0}] erstellt.
armor.shieldArgs~Schürzenparameter
subtab.gun~Geschützparameter
gun.title~Geschützparameter
gun.hint~Liest und schreibt die .stuff-Datei des gewählten Geschützes; alle anderen Bytes bleiben unverändert.
gun.selectHint~Wähle oben eine Waffenhalterung, um die Geschützdatei zu bearbeiten.
gun.current~Geschütz: {0}
gun.missing~Geschützdatei für [{0}] wurde in diesem MOD oder Spielordner nicht gefunden.
gun.binary~Diese Geschützdatei ist binär und kann nicht grafisch bearbeitet werden.
gun.more~Weitere Parameter…
gun.adaptive~Gekrümmte Flugbahn (adaptive)
gun.automatic~Automatisches Feuer
gun.from~von
gun.desc~Beschreibung
gun.caliber~Kaliber
gun.mag~Magazin
gun.fireSound~Schusssound
gun.reloadSound~Nachladesound
gun.recharge~Nachladen
gun.recovery~Rücklauf
gun.gravity~Schwerkraft
gun.range~Reichweite
gun.speed~Geschwindigkeit
gun.damage~Schaden
gun.accuracy~Genauigkeitstabelle
gun.penetration~Durchschlag
gun.rate~Feuerrate / Min.
gun.flight~Fluggeschwindigkeit
inv.item~Gegenstand
inv.preset~Vorlage
inv.size~Größe
inv.weight~Gewicht
inv.hint~Doppelklick auf einen Gegenstand zum Bearbeiten; Vorlagen fügen einen kompletten Inventareintrag ein.
ammo.selectHint~Wähle eine Halterung, um die zugehörigen Granaten zu sehen.
ammo.related~Zugehörige Granaten für Kaliber [{0}]
tank.turretSpeed~Turmdrehgeschwindigkeit
tank.gunSpeed~Geschützdrehgeschwindigkeit
tank.limitA~Grenze A
tank.limitB~Grenze B
inc.newBlock~Für dieses Modell gibt es noch keinen Block; beim Speichern wird er an {0} angehängt
tex.file~Datei
tex.path~Pfad
tex.hint~Von .def/.mdl referenzierte Texturen sowie lokale Bilder im Modellordner.
tex.filter~Bilder|*.dds;*.tga;*.bmp;*.png;*.jpg|Alle Dateien|*.*
dlg.optionalHint~Gemeinsame Daten sind standardmäßig angehakt: ohne sie laden die MOD-Einheiten nicht. Modelldateien werden immer installiert; nur abwählen, was das Spiel bereits hat.
paint.install~Lackierung installieren…
paint.pack~Lackierung packen…
paint.delete~Lackierung löschen
paint.noModel~Zuerst ein Modell auswählen.
paint.noFiles~In diesem Ordner sind keine Lackierungsbilder.
paint.installed~{0} Lackierungsdateien installiert nach {1}
paint.packDone~Lackierung gepackt: {0} Dateien → {1}
paint.filter~Lackierungspaket|*.zip|Alle Dateien|*.*
paint.deleteConfirm~Diese Lackierungsdatei löschen? {0}
paint.deleteDone~Lackierungsdatei gelöscht: {0}
paint.deleteBlocked~Nur Dateien im eigenen Texturordner dieses Modells dürfen gelöscht werden. Offizielle Spieltexturen bleiben unberührt.
paint.selectFile~Zuerst eine Texturdatei in der Liste auswählen.
lbl.unitName~Anzeigename
btn.deleteModel~Modell löschen…
msg.deleteModelConfirm~Nur dieses Modell löschen? {0} | Entfernt werden Modell, Wrackvarianten, eigene Texturen sowie eigene Menü-, Bot- und Namenseinträge. Gemeinsame Waffen, Munition, Sounds und andere Modelle bleiben erhalten.
msg.deleteModelDone~Modell gelöscht: {0} ({1} Elemente)
msg.deleteModelFailed~Löschen fehlgeschlagen: {0}
msg.nameFailed~Einheitenname konnte nicht geschrieben werden: {0}
delete.noFolder~Modellordner nicht gefunden: {0}
compat.title~Automatische Versionskompatibilität
compat.header~Automatische Kompatibilität ({0})
compat.applied~{0} automatische Korrektur(en), {1} Hinweis(e).
compat.noPak~Die Zielversion hat keine resource\gamelogic.pak; automatische Kompatibilität ist nicht verfügbar.
compat.noOfficial~Offizielle Daten der Zielversion konnten nicht gelesen werden: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: {1} fehlt in der Zielversion; Zeile deaktiviert
compat.removeAttr~{0}: {1} fehlt in der Zielversion; Attribut entfernt
compat.removePlace~{0}: {1} fehlt in der Zielversion; Waffenplatz deaktiviert
compat.warning~Hinweis: {0}
compat.reportSaved~Bericht gespeichert: {0}
compat.installBody~Automatische Versionskompatibilität ausgeführt: {0}
goh.title~Eroberungsverstärkung (Gates of Hell)
goh.intro~Gates of Hell verwendet kein vehicles.set. Die Einheitenzeile wird aus der Eroberungs- und Forschungsliste dieser Version geklont, damit alle Parameter nativ bleiben.
goh.side~Nation
goh.ref~Referenzeinheit (gleiche Klasse)
goh.refHint~Die offizielle Zeile der Referenzeinheit wird geklont; nur ID und Preis ändern sich.
goh.research~In der Eroberungsforschung freischalten
goh.bot~Zur KI-Kaufliste hinzufügen (conquest lua)
goh.noPak~gamelogic.pak wurde nicht gefunden; Eroberungsdaten können nicht gelesen werden.
goh.noUnits~Für diese Nation wurde keine Eroberungseinheitenliste gefunden.
goh.noResearch~Forschungsdatei nicht gefunden; die Einheit wird nur in die Eroberungsliste eingetragen.
goh.noBot~KI-Kaufskript nicht gefunden; KI-Eintrag übersprungen.
goh.done~Einheit „{0}“ wurde in die Eroberungsliste des MODs eingetragen.
goh.removed~Einheit „{0}“ wurde aus der Eroberungsliste des MODs entfernt.
goh.stateOn~Eroberungseintrag: in diesem MOD vorhanden
goh.stateOff~Eroberungseintrag: noch nicht geschrieben
goh.failed~Eroberungseintrag fehlgeschlagen: {0}
compat.groupMapped~Durch Parameter der Zielversion ersetzt ({0}):
compat.groupDropped~Von dieser Version nicht verwendet, deaktiviert ({0}):
compat.groupUnused~Von offiziellen Modellen dieser Version nicht verwendet, unverändert ({0}):
compat.unusedValue~{0}: {1} ist in dieser Version nicht vorhanden; unverändert
compat.unusedBlock~{0}: {1} wird von offiziellen Modellen dieser Version nicht verwendet; unverändert
compat.summary~{0} ersetzt, {1} deaktiviert, {2} ungenutzt.
compat.dlgTitle~Kompatibilitätsbericht
compat.dlgIntro~Ziel: {0} · offizielle DEF-Stichproben: {1}. Grün = durch Zielversionsparameter ersetzt; orange = von dieser Version nicht verwendet (deaktiviert); grau = von offiziellen Modellen nicht verwendet (unverändert).
compat.noSchema~Kein offizielles entity pak gefunden; Parameterverwendung nicht geprüft.
compat.previewTitle~Kompatibilitätsprüfung (Vorschau)
compat.previewNote~Nur Vorschau: Es wird nichts geschrieben. Modelldateien und compat_report.txt bleiben unverändert.
compat.noDiff~Keine Unterschiede gefunden: Das Modell entspricht bereits der Zielversion.
compat.notRun~Kompatibilitätsprüfung nicht ausgeführt: {0}
compat.catalogError~Offizielle Daten der Zielversion: {0}
btn.compatCheck~&Kompatibilität prüfen
compat.checkTitle~Kompatibilitätsprüfung: {0}
compat.checkDone~{0} geprüft: {1} Unterschied(e).
compat.colFile~Datei
compat.colLine~Zeile
compat.colParam~Parameter
compat.colFrom~Im Modell
compat.colResult~Ergebnis
compat.resultMap~→ {0} (ersetzt)
compat.resultComment~deaktiviert (nicht verwendet)
compat.resultRemove~Attribut entfernt
compat.resultUnused~ungenutzt (unverändert)
compat.btnSave~Bericht speichern…
compat.btnCopy~Kopieren
compat.btnClose~Schließen
compat.copied~Bericht in die Zwischenablage kopiert.
compat.saved~Bericht gespeichert: {0}
compat.param.include~include
compat.param.macro~Makro
compat.param.weapon~Waffe
compat.param.ammo~Munition
compat.param.item~Gegenstand
compat.param.pattern~Muster
compat.param.filling~Ladung
compat.param.entity~Objekt
menu.psd~Icon-PSD erstellen
dlg.psdTitle~Icon-PSD erstellen
dlg.psdHint~Die Größe wird am Zielspiel selbst gemessen: bereits exportierte Icons in dieser MOD, der ausgepackte interface-Ordner, die offizielle pak, dann die auf diesem PC gemessenen Werte. Danach sucht die Vorlagenbibliothek exakt diese Größe; eine ähnliche Größe wird nie eingesetzt, und wenn nichts zu messen ist, erklärt die Zeile den Grund.
psd.role.icon~Einheitensymbol (4 Zustände)
psd.role.small~Kleines Symbol (4 Zustände)
psd.role.portrait~Porträt (4 Zustände)
psd.role.structure~Strukturzeichnung
psd.role.vehicle~Fahrzeugansicht (body)
psd.col.use~Zweck
psd.col.size~Gemessene Größe
psd.col.group~Vorlagengruppe
psd.col.state~Status
psd.state.ready~Bereit
psd.state.readyMany~Bereit – Gruppe {0}
psd.source~Gemessen an {0}
psd.btn.generate~Erstellen und öffnen
psd.btn.copyOnly~Nur kopieren
psd.btn.openDir~Icon-Ordner öffnen
psd.wait~Warten (s)
psd.err.noRole~Unbekannter Icon-Zweck.
psd.err.noMod~Zuerst einen MOD-Ordner wählen.
psd.err.noModel~Zuerst ein Modell auswählen.
psd.err.noSize~Die echte Größe von {0} lässt sich in diesem Spiel nicht messen.
psd.err.noTemplate~Die Vorlagenbibliothek hat keine Vorlagen in {0} – nötig für {1}.
psd.err.writeFailed~Kopieren der Vorlagen fehlgeschlagen.
psd.err.noEditor~Auf diesem PC ist kein Programm für .psd-Dateien verknüpft.
psd.err.nothingWritten~Es wurde nichts geschrieben.
psd.err.nothingSelected~Mindestens eine Zeile mit „Bereit“ ankreuzen.
psd.roleAbsent~Dieses Spiel hat keine {0}-Icons.
psd.missing.vehicle~Für die Fahrzeugansicht fehlen body/turret.ebm und die damage-Dateien; die wurden noch nicht extrahiert.
psd.library~Vorlagenbibliothek: {0} Gruppen, {1} Dateien
psd.models~Modell(e): {0}
psd.modelsMany~{0} Modelle, erstes: {1}
psd.busy~Vorlagen werden kopiert, Editor geöffnet, gewartet und aufgeräumt…
psd.done~{0} PSD erstellt, nach {2} s {1} entfernt. Fertiges Icon als gleichnamige TGA in denselben Ordner exportieren.
psd.noEditor~{0} – die {1} PSD bleiben in der MOD.
psd.keptFiles~{0} PSD kopiert, Ordner {1}
menu.showHide~Panel ein-/ausblenden
msg.panelHidden~Das rechte Parameterpanel ist ausgeblendet, die Modellliste nutzt die volle Breite.
msg.panelShown~Das rechte Parameterpanel ist wieder sichtbar.
btn.locateFile~Datei suchen
stuff.searchLabel~Parameter durchsuchen
stuff.searchHits~{0} von {1} sichtbar
btn.packAll~Alle packen…
btn.c.packAll~Alle packen
pack.batchHint~Alle {0} Modelle aus der Liste einzeln als Paket in diesen Ordner packen
busy.packing~{0} wird gepackt…
busy.writing~{0} wird geschrieben…
busy.compressing~{0} wird komprimiert…
busy.installing~Installation nach {0}…
busy.compat~Verweise werden für die Zielversion korrigiert…
busy.cancelling~Wird abgebrochen…
msg.packBatchNone~Die Liste ist leer – nichts zu packen.
msg.packBatchDone~{0} Modell(e) gepackt, {1} fehlgeschlagen. Ordner: {2}
msg.packBatchDoneShort~Stapelpackung: {0} ok, {1} fehlgeschlagen
msg.packBatchCancelled~Abgebrochen nach {0} von {1} Modell(en).
menu.testMissionA~Testmission A (map\1\0.mi)
menu.testMissionB~Testmission B (map\1\99.mi)
msg.testMissionDone~{0} wurde in {1} geschrieben.\nStarte im Spiel die Karte »1«, um sie zu fahren.
msg.testMissionBackedUp~Die vorige Datei wurde als {0} gesichert
msg.testMissionShort~Testmission aktualisiert: {0} -> {1}
menu.installBatch~Pakete sammelt installieren…
msg.installBatchPick~Ordner wählen, in dem die .mow_quanolia-Pakete liegen
msg.installBatchNone~In diesem Ordner liegt kein Paket (.mow_quanolia / .mow_bak / zip / 7z / rar).
msg.installBatchNeedGroup~Bitte zuerst auf der Modellseite das „Modellinstallationsverzeichnis“ wählen – die Sammelinstallation legt alle Einheiten in diesen einen Ordner.
msg.installBatchAsk~{0} Paket(e) in MOD {1} installieren, Modellordner \\{2}? Gemeinsame Waffen/Munition/Sounds werden übernommen (fehlen sie, laden die Einheiten nicht).
msg.installBatchDone~{0} Paket(e) installiert, {1} fehlgeschlagen. MOD: {2}
msg.installBatchDoneShort~Sammelinstallation: {0} ok, {1} fehlgeschlagen
msg.installBatchCancelled~Nach {0} von {1} Paket(en) abgebrochen.
msg.installBatchNoteSuffix~ Pfadkorrekturen
menu.systemInfo~Systeminformationen…
dlg.systemInfoTitle~Systeminformationen
sysinfo.none~keine
sysinfo.app~Programm
sysinfo.env~Umgebung
sysinfo.paths~Pfade
sysinfo.games~Spieleinstallationen
sysinfo.settings~Aktuelle Einstellungen
sysinfo.protection~Schutz
sysinfo.selftest~Kompatibilitätstest
sysinfo.verified~Was wirklich geprüft wurde
sysinfo.verifiedBody~An echten Daten kalibriert: Installieren -> erneutes Packen bei 34 Originalpaketen Byte für Byte verglichen, Installationslayout gegen das echte mods-Verzeichnis geprüft, Icongrößen aus AS2/CTA-Paks und MODs gemessen, Testmissions-Syntax aus der eigenen 1.mi des Spiels und einer offiziellen Mission aus map.pak.\nNur mit Kunstproben abgedeckt: einige Mapping-Zweige zwischen Versionen, Abbruch- und Weiterlauf-Pfade der Sammelinstallation / des Sammelnpackens.\nNicht im Spiel geprüft: ob eine installierte Einheit anzeigt und feuert — auf der Entwicklungsmaschine startet kein GPU-Kontext, dieser Schritt liegt bei Ihnen.
btn.copyAll~Alles kopieren
msg.sysInfoCopied~in die Zwischenablage kopiert
msg.gameDirMissing~Der Spielordner in den Einstellungen existiert nicht: {0}  — suche auf diesem Rechner nach anderen Installationen…
dlg.preflightTitle~MOD-Prüfung vor dem Start
menu.preflight~MOD-Prüfung vor dem Start…
preflight.mod~MOD-Ordner
preflight.game~Spielordner
preflight.scanned~Geprüfte Textdateien
preflight.clean~Sauber — nichts hindert das Spiel am Start.
preflight.found~{0} Problem(e); {1} automatisch behebbar.
preflight.repair~Behebbares reparieren
preflight.repairConfirm~Es werden {0} Datei(en) im MOD überschrieben. Von jedem Original bleibt daneben eine .bak-Kopie. Fortfahren?
preflight.running~MOD wird geprüft…
preflight.allFixed~Alle behebbaren Probleme sind behoben; die Nachprüfung ist sauber.
preflight.remaining~Noch {0} Problem(e) — diese Dateien müssen Sie selbst ergänzen.
preflight.repairFailed~Die Reparatur lief nicht.
sysinfo.gamelog~Eigenes Spielprotokoll (game.log)
armor.title~Panzerung
msg.modelReadFailed~Dieses Modell konnte nicht gelesen werden: {0} — {1} (Details im Ordner logs)
sysinfo.slowui~Oberflächenzeiten dieser Sitzung
sysinfo.slowHint~Aktionen über {0}ms landen im Protokoll; die Zahlen unten sind diese Sitzung.
dlg.auditTitle~Lese-Prüfung
menu.auditRead~Lese-Prüfung (alle Modelle)…
audit.progress~Modell {0} / {1} wird gelesen…
audit.clean~Alle {0} Modelle wurden fehlerfrei gelesen.
audit.found~{0} von {1} Modellen konnten nicht gelesen werden:\r\n
audit.slow~Langsame (über 800ms):\r\n{0}
speed.wheel~Räder
armor.args~Panzerungsfaktor
compat.param.block~Parameter
btn.settings~Einstellungen…
ask.packCompress~Paket komprimieren?\n„Ja“ behält nur eine .zip (leichter weiterzugeben, dieses Tool installiert sie direkt).\n„Nein“ behält das normale .mow_quanolia-Paket.
armor.none~Dieser def enthält keine Panzerzeilen (Gebäude haben nur ein Panzer-Kennzahl; Werte können in include / pattern stehen).
stuff.tab.sem~Optionen
stuff.tab.curve~Kurven
stuff.tab.preset~Schnelländerung
stuff.sem.pattern~Munitionstyp
stuff.sem.keep~(keine Änderung)
stuff.sem.trace~Leuchtspur-Effekt
stuff.sem.tags~Markierungen
stuff.flag.cannonCursor~Kanonenvisier
stuff.flag.curveGun~Gewehrtschuss (ballistisch)
stuff.flag.lockRange~Reichweite fixieren
stuff.flag.aimTolerance~Zieltoleranz
stuff.flag.noView~Unsichtbares Geschoss
stuff.flag.fireEffect~Brandeffect
stuff.curve.damage~Schaden a–e
stuff.curve.projectileDamageTable~Geschossschaden über Entfernung
stuff.curve.radiusTable~Streuung über Entfernung
stuff.curve.speedTable~Geschwindigkeitstabelle
stuff.curve.spreadTable~Streuungstabelle
stuff.curve.damageTable~Schadens Tabelle
stuff.curve.add~+ Punkt hinzufügen
stuff.curve.none~Diese Datei enthält keine bearbeitbare Kurve.
fx.group.particles~Fx-Partikel (Effektcode)
fx.group.textures~Fx-Texturen (Effekt- und Leuchtspur Bilder)
fx.source~Quelle
fx.source.game~Spiel-pak
fx.copyToMod~In MOD kopieren
fx.note2~Offizielle Einträge liegen in den Pak des Spiels und sind schreibgeschützt: zum Bearbeiten erst in den MOD kopieren. Gespeichert wird immer nur im MOD-Ordner.
fx.existsInMod~Diese Datei ist im MOD schon vorhanden:\n{0}\nÜberschreiben?
fx.copied~In MOD kopiert: {0}
fx.savedFx~Gespeichert: {0}
tex.toLens~Reflektierend machen (envmap)
tex.fromLens~Zurück zu normal (bump/simple)
tex.lensNeedMtl~Bitte zuerst eine .mtl-Datei in der Liste auswählen.
tex.lensConfirm~Material von {0}\n{1} → {2}\n\nDer bump-Eintrag wird in mask umbenannt (und zurück). Texturpfade, Kommentare und Kodierung bleiben unverändert. Anwenden?
tex.lensDone~{0}: Material {1} → {2}
tex.lensNoChange~{0} hat bereits diesen Materialtyp.
stuff.preset.pick~Vorgabe
stuff.preset.name~Name der Vorgabe
stuff.preset.body~Parameter
stuff.preset.apply~Auf Datei anwenden
stuff.preset.capture~Aus aktueller Datei übernehmen
stuff.preset.save~Vorgabe speichern
stuff.preset.delete~Vorgabe löschen
stuff.preset.hint~Ein Parameter pro Zeile: Schlüssel Wert… (Schlüssel=Wert funktioniert ebenfalls, ; beginnt einen Kommentar). Vorgaben werden in conn.ini im Abschnitt [快捷修改] gespeichert.
stuff.preset.empty~Die Vorgabe enthält keine Parameterzeile.
stuff.preset.nothing~Nichts zu ändern ({0} Schlüssel stimmen bereits überein).
stuff.preset.applied~Vorgabe angewendet: {0} Schlüssel in {1} ({2})
stuff.preset.noKeys~Diese Datei enthält keine der üblichen Schlüssel zum Übernehmen.
stuff.preset.captured~{0} Schlüssel aus der aktuellen Datei übernommen.
stuff.preset.needName~Bitte zuerst einen Namen für die Vorgabe eingeben.
stuff.preset.saved~Vorgabe „{0}“ gespeichert.
stuff.preset.confirmDelete~Vorgabe „{0}“ löschen?
btn.invert~Umkehren
btn.notNeeded~Nicht benötigt
btn.selectAll~Alle auswählen
dlg.optionalTitle~Optionale Ausgabedateien
label.installGroup~Modell-Installationsordner (z. B. tank)
lbl.optionalCount~{0} optional
lbl.optionalNone~(keine)
lbl.optionalPack~Ressourcen-Pak (Sounds / FX)
lbl.optionalShared~Gemeinsame Daten (Geschütze / Munition / Sounds)
msg.badModelGroup~Der Modell-Installationsordner muss ein einzelner Ordnername unter resource\entity sein (ohne Laufwerk oder Pfadtrennzeichen).
msg.gameSelected~{0} — {1}
msg.needModelGroup~Bitte den Modell-Installationsordner angeben (z. B. tank). Keinen vollständigen Pfad einfügen.
msg.noGamesFound~Keine installierte Spiel gefunden — Spiel installieren oder über „Durchsuchen“ den Ordner wählen.
msg.notAGameDir~Dieser Ordner ist kein erkanntes Spiel der Men-of-War-Reihe.
msg.packModelFailed~Packen fehlgeschlagen: {0}
msg.packModelSummary~Gepackt: {0} Geschütze, {1} Granaten, {2} Munitionsdateien, {3} Sounds, {4} Modell-/Texturdateien.
msg.packModelTitle~Ausgewähltes Modell packen
msg.packNoSelection~Bitte zuerst ein Modell in der Liste auswählen.
pack.modelFilter~MOW-Paket|*.mow_quanolia|Alle Dateien|*.*
paint.active~Lackierung
paint.bCreate~Erstellen
paint.bDelete~Löschen
paint.bExport~Export
paint.bImport~Import
paint.bOpen~Öffnen
paint.createPrompt~Nummer eingeben, z. B. #1, #2, #winter — das # selbst muss nicht eingegeben werden.
paint.createTitle~Lackierung erstellen
paint.created~Lackierung erstellt: {0} ({1} Dateien)
paint.deleteConfirmVariant~Lackierungsvariante #{0} löschen? Die Standardlackierung wird nie gelöscht.
paint.deleteDefault~Die Standardlackierung kann nicht gelöscht werden.
paint.deleted~Lackierung gelöscht: {0} ({1} Dateien)
paint.exported~{0} Lackierungsdateien nach {1} exportiert
paint.hint~Tipp: Das Vorschaubild kann direkt hierher gezogen werden.
paint.importTitle~Lackierungsordner wählen
paint.imported~Lackierung importiert: {0} ({1} Dateien)
paint.noBase~Im Texturordner des Modells wurden keine Basistexturen gefunden; eine neue Lackierung kann nicht kopiert werden.
paint.noTextureDir~Dieses Modell hat keinen Texturordner: \n{0}
paint.previewDropped~Vorschaubild aktualisiert: {0}
paint.previewFailed~Vorschaubild nicht übernommen: {0}
paint.selectVariant~Bitte zuerst eine Lackierung in der Liste auswählen.
paint.variantDefault~Standard
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~Finden
btn.c.rootDir~Wurzel
btn.c.copyName~Kopieren
btn.c.rename~Umben.
btn.c.pack~Packen
btn.c.install~Install.
btn.c.redefineDef~Def neu
btn.c.reinforce~Verstärkung
btn.c.compatCheck~Kompat.
btn.c.deleteModel~Löschen
btn.c.settings~Einstellungen
label.c.modelRoot~Modellordner:
chk.c.allGroups~Alle
dlg.settingsIcons~Modell-Symbole in der Liste anzeigen
dlg.settingsIconsHint~Die Symbole kommen aus 0.jpg / 0.png des Modells; nur sichtbare Zeilen werden dekodiert, daher bleibt auch eine Liste mit zehntausend Modellen schnell. Abstellen macht die Zeilen niedriger.
msg.renameBadName~Nur lateinische Buchstaben, Ziffern, - und _ sind erlaubt; keine chinesischen Zeichen, Leerzeichen oder Punkte.
msg.renameVariant~Der Name darf nicht auf _x oder _xx enden - das sind die Suffixe für Lackierungs- und zerstörte Varianten.
msg.renameSame~Der neue Name entspricht dem aktuellen, es gibt nichts zu ändern.
msg.renameExists~Ziel existiert bereits: {0}
msg.renameOfficial~Ein offizielles Modell verwendet bereits [{0}]. Fortfahren ersetzt das offizielle Modell. Fortfahren?
msg.renameSummary~{0}: {1} Pfad-Eintrag/-Einträge werden verschoben, {2} Textdatei/-Dateien werden umgeschrieben. Fortfahren?
msg.handoffDone~[{0}] an Mow_Player übergeben – im Editor mit Strg+V den Tank samt Besatzung einfügen.
msg.handoffMissing~Übergabeinformationen geschrieben, aber Mow_Player.exe nicht gefunden: {0}
dlg.settingsFont~Oberflächenschrift
dlg.settingsFontSize~Schriftgröße
dlg.settingsFontHint~Gilt für das gesamte Programm; einige Felder mit fester Breite brauchen einen Neustart, bis sie perfekt sitzen.
compat.precheckAsk~{0} Verweis(e) sind in der Zielversion nicht vorhanden und werden nach der Installation deaktiviert. Trotzdem installieren?
stuff.tab.official~Offizielles Muster
stuff.official.append~An diese Datei anhängen
stuff.official.none~Keine offizielle {0}-Liste verfügbar (kein Spiel gewählt oder pak fehlt)
stuff.official.hint~Dies ist die offizielle Datei der Zielversion {0}/{1}; Anhängen überschreibt keinen vorhandenen Text.
stuff.official.appended~Offizielle {0} an {1} angehängt
msg.maxDirMissing~3ds-Max-Exportordner ist nicht gesetzt oder fehlt: {0}
msg.syncDone~Aktualisierung fertig: {0} Datei(en) aus {1} Exportordner(n) kopiert
");
            // Returns the same dictionary that New created, after Load has filled it. Entries are
            // only as complete as Load parsed them from the block above.
            return d;
        }
    }
}
