/*
 * Supplies one complete set of interface strings for the partial LocPacks class as a key-to-text
 * dictionary. Control passes in one short line: an empty dictionary comes from New(), Load fills
 * it from a single embedded text block, and the filled dictionary is returned. Keys are dotted
 * identifiers grouped by prefix, such as menu., btn., msg., dlg., compat. and psd., with btn.c.
 * and label.c. holding shorter captions for the same actions. This method shares no state with
 * other methods; everything it returns is built during the call.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TortaNor.Core
{
    internal static partial class LocPacks
    {
        /// <summary>
        /// Builds and returns the table without caching it, so every call runs New() and Load again
        /// and hands back the dictionary it just filled. Because the whole table sits in one
        /// literal, adding a string means adding a line inside that literal. The other method
        /// bodies are not touched. Keys must match the ones the rest of LocPacks looks up, and
        /// values whose keys share a stem (menu.launchGame, btn.launchGame) are separate entries
        /// that can be translated separately.
        /// </summary>
        private static Dictionary<string, string> Pl()
        {
            // The dictionary is created before any text is read, so Load always receives a
            // non-null target. The same local is the one returned at the end.
            Dictionary<string, string> d = New();
            // Every line in the verbatim literal pairs a key with its text around a ~. The literal
            // starts with a line break right after @" and has a few empty lines. Because the
            // string is verbatim, backslashes are literal: \n in ask.packCompress reaches Load as
            // two characters, and \\{2} stays two backslashes. An ASCII double quote would end the
            // literal, which is why the texts use „“ and «». Numbered slots such as {0}..{2} must
            // survive translation. Filter values use the FileDialog description|pattern pairing,
            // and & marks a WinForms mnemonic.
            Load(d, @"
app.title~Mow — pakowanie i instalacja modeli
app.subtitle~Narzędzie MOD do Men of War / World of Tanks
menu.file~&Plik
menu.importPackage~&Wczytaj pakiet…
menu.exportPackage~&Spakuj bieżący model…
menu.openModDir~Otwórz folder &MOD
menu.exit~&Zakończ
menu.tools~&Narzędzia
menu.packModel~&Spakuj model
menu.installModel~&Zainstaluj model
menu.deleteModel~&Usuń model
menu.backupModel~&Kopia modelu (.mow_bak)
menu.readInc~Wczytaj &INC
menu.launchGame~Uruchom &grę
menu.launchEditor~Uruchom &edytor map
menu.wotPaint~Zainstaluj malowanie w &World of Tanks
menu.wtPaint~Zainstaluj malowanie w War &Thunder
menu.refreshList~&Odśwież listę
menu.modManager~&Menedżer MOD
menu.editMod~&Edytuj MOD…
menu.view~&Widok
menu.language~Język
menu.languageAuto~Automatycznie (język systemu)
menu.settings~Ustawienia…
menu.help~Pomo&c
menu.about~O programie…
menu.licenses~Licencje open source…
menu.openLogs~Otwórz folder logów
menu.runSelfTest~Test zgodności
menu.compatCheck~Sprawdź &zgodność (bieżący MOD)
list.col.model~Model
list.col.file~Plik
list.col.entries~Pozycje
list.col.size~Rozmiar
list.col.status~Stan
list.col.type~Typ
list.col.path~Ścieżka
status.enabled~Włączony
status.disabled~Wyłączony
status.installed~Zainstalowany
status.unknown~Nieznany
status.gameMod~MOD gry
status.package~Pakiet
btn.ok~OK
btn.cancel~Anuluj
btn.close~Zamknij
btn.browse~Przeglądaj…
btn.pack~Spakuj
btn.install~Zainstaluj
btn.delete~Usuń
btn.refresh~Odśwież
btn.save~Zapisz
btn.apply~Zastosuj
btn.copyLicense~Kopiuj informację
btn.openLink~Otwórz link
btn.openFolder~Otwórz folder
group.game~Gra
group.models~Modele / pakiety
group.mods~MOD tej gry
label.gameDir~Folder gry
label.gameVersion~Wykryta wersja
label.modTargetDir~Folder MOD docelowy
label.exportDir~Folder eksportu / źródła
label.selectedPackage~Wybrany pakiet
label.entries~Zawartość
label.progress~Przetwarzanie…
label.hotkey~Skrót edytora
label.version~Wersja
label.quickRepair~Szybka naprawa
label.mod~MOD
label.gameExe~Folder gry (exe):
label.allProfiles~(wszystkie profile)
label.gameUser~Gracz:
label.modelParams~Parametry modelu
label.modelRoot~Folder modeli (np. tank):
label.detected~Wykryto
label.modInfo~Szczegóły MOD
label.path~Ścieżka
label.size~Rozmiar
label.source~Folder źródłowy
label.preview~Obraz podglądu (opcjonalnie)
label.package~Pakiet
label.installPlan~Pliki do zapisania
label.contents~Zawartość
label.entriesCount~{0} pozycji, {1}
label.name~Nazwa
label.modelFolder~Nazwa folderu modelu
label.displayName~Nazwa wyświetlana
label.enabled~Włączony
label.modName~Nazwa MOD
label.description~Opis
label.minVersion~Min. wersja gry
label.maxVersion~Maks. wersja gry
label.fileId~ID pliku
hint.pasteModHere~Przeciągnij folder MOD tutaj, aby skopiować go do tej gry
hint.compressShare~Kompresja służy tylko do udostępniania; sam .mow_quanolia pozostaje nieskompresowany
hint.modelRoot~Względem wybranego folderu MOD. Puste = cały MOD. „Zapisz” zapamięta folder.
hint.modRootForModel~Folder modelu
dlg.packTitle~Pakowanie modelu
dlg.packName~Nazwa pakietu
dlg.packNameHint~Nazwa modelu, używana jako nazwa pliku i nagłówek
dlg.packCompress~Dodatkowo skompresuj do udostępniania
dlg.packBackup~Zapisz jako kopię (.mow_bak)
dlg.packOutDir~Folder wyjściowy
dlg.installTitle~Instalacja modelu
dlg.installPickFile~Plik pakietu
dlg.installPickFileHint~.mow_quanolia, .mow_bak lub zip/7z/rar starego narzędzia
dlg.installGameHint~Wybierz wersję gry i folder MOD docelowy
dlg.installTargetHint~Pliki trafiają do <MOD>\resource\… ; do entity.set dodawany jest wiersz include
dlg.settingsTitle~Ustawienia
dlg.settingsLanguage~Język
dlg.settingsTheme~Wygląd
theme.system~Jak Windows
theme.light~Jasny
theme.dark~Ciemny
theme.steel~Stalowy błękit
theme.warm~Ciepły piasek
dlg.settingsThemeRestart~Wygląd zapisany. Uruchom narzędzie ponownie, aby go zastosować.
dlg.settingsProtection~Ochrona
dlg.settingsOnline~Aktualizacja online / weryfikacja aktywacji
dlg.settingsOnlineHint~Domyślnie wyłączone. Stary serwer (legacy-update.example) może nie odpowiadać.
dlg.settingsExportDir~Domyślny folder eksportu
dlg.settingsEditorExe~Zewnętrzny edytor tekstu
dlg.licensesTitle~Licencje open source i firm trzecich
dlg.aboutTitle~O programie
dlg.modEditor~Edytor MOD
dlg.textEditor~Edytor tekstu
dlg.previewTitle~Wybierz obraz podglądu
dlg.backupTitle~Kopia modelu
dlg.backupHint~Zapisuje wybrany MOD jako .mow_bak w folderze eksportu. Do przywrócenia użyj „Zainstaluj pakiet”.
dlg.settingsHotkey~Skrót wstawiania w edytorze
dlg.settingsCompress~Zapisuj też zip do udostępniania
dlg.settingsBackup~Zapisuj kopie .mow_bak
dlg.settingsProtectHint~Poziom ochrony zadziała przy następnym uruchomieniu.
dlg.modInfoTitle~Modyfikuj mod.info
editor.modLabel~MOD
editor.filter~Filtr
editor.filterHint~Filtruj pliki po nazwie lub rozszerzeniu
editor.tabText~Tekst
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~Podgląd
editor.binary~Plik binarny. Podwójne kliknięcie otworzy go programem systemowym; zapis tekstu jest wyłączony.
editor.noMod~Brak MOD w tej grze. Najpierw utwórz lub zaimportuj.
editor.modMissing~Brak mod.info
editor.incHint~Pliki include tego MOD. Gra wczyta je dopiero po include w entity.set; podwójne kliknięcie edytuje.
editor.noPreview~(brak obrazu podglądu)
editor.find~Znajdź
editor.findPrev~Szukaj w górę
editor.findNext~Szukaj w dół
editor.replace~Zastąp
editor.replaceAll~Zastąp wszystko
editor.replaceWith~Zastąp przez
editor.lines~{0} wierszy
type.text~Tekst
type.image~Obraz
type.model~Model
type.inc~INC
type.binary~Binarny
type.preview~Podgląd
about.version~Wersja
about.author~Autor
about.build~Kompilacja
about.description~Pakuje modele pojazdów Men of War do .mow_quanolia i instaluje je z powrotem w grze lub folderze MOD. Format jest zgodny bajt po bajcie z oryginalnym narzędziem EPL.
about.compatibility~Format pakietu
about.compatBody~Czyta i zapisuje .mow_quanolia / .mow_bak utworzone przez oryginalne narzędzie.
about.thanksTitle~Podziękowania
about.thanks~Dziękujemy wszystkim, którzy dzielą się modelami czołgów i malowaniami, oraz społecznościom gier.
about.licenseButton~Licencje open source
about.protectionLabel~Ochrona aktywna
about.website~Strona
lic.header~Informacje o stronach trzecich i open source
lic.intro~Ta kompilacja nie zawiera kodu copyleft. Teksty licencji pozostają przy komponentach; kliknij pozycję, aby otworzyć oficjalną stronę.
lic.colComponent~Komponent
lic.colLicense~Licencja
lic.colRole~Zastosowanie
lic.keptHeader~W użyciu
lic.keptIntro~Tylko części permisywne lub dostarczane przez środowisko uruchomieniowe. Ich kod nie jest tu kopiowany.
lic.obligationHeader~Obowiązki licencyjne
lic.obligationIntro~Co zachować przy redystrybucji modeli lub tego narzędzia.
lic.ourImplementation~Napisane dla tego projektu
lic.clickHint~Podwójne kliknięcie pozycji otwiera stronę licencji w przeglądarce.
lic.gameAssets~Zasoby gry
lic.gameAssetsNote~Pliki Men of War / World of Tanks nie są częścią tego narzędzia. Modele i malowania należą do ich autorów; przy udostępnianiu przestrzegaj ich zgód.
msg.noGameDir~Najpierw wybierz folder gry.
msg.notAMowPackage~Ten plik nie ma znaczników kontenera .mow_quanolia.
msg.packSuccess~Pakowanie zakończone
msg.packSuccessBody~Pakiet [{0}] zapisano w {1}. Do instalacji użyj tego narzędzia.
msg.backupSuccessBody~Kopię [{0}] zapisano w {1}. Do przywrócenia użyj tego narzędzia.
msg.installSuccess~Instalacja zakończona
msg.installSuccessBody~Zapisano {0} pozycji w {1}
msg.deleteConfirm~Usunąć model [{0}]?
msg.deleteDone~Model usunięty
msg.compressed~Skompresowano do {0}
msg.compressSkipped~Kompresja pominięta
msg.selftestTitle~Test zgodności
msg.selftestPass~Wszystkie testy ({0}) przeszły. Ponowny zapis wczytanego pakietu daje plik identyczny bajt po bajcie.
msg.selftestFail~{0} przeszło, {1} nie. Zobacz konsolę.
msg.gameDirNotFound~Nie znaleziono folderu: {0}
msg.modNeedsEnabled~Zainstalowano. Jeśli MOD się nie pojawi, włącz [{0}] w grze.
msg.writeFailed~Nie można zapisać {0}. Sprawdź uprawnienia lub zamknij plik w grze.
msg.unsupportedArchive~{0} to archiwum {1}. Ta kompilacja nie zawiera dekodera copyleft: zainstaluj go albo rozpakuj i otwórz .mow_quanolia w środku.
msg.restartForLanguage~Zmieniono język interfejsu.
msg.nothingSelected~Najpierw wybierz pozycję.
msg.pickFile~Wybierz plik
msg.confirmOverwrite~{0} już istnieje. Nadpisać?
msg.externalZipMissing~Nie można odczytać lokalnego nagłówka archiwum.
msg.protectionWarn~Uwaga: {0}
msg.hotkeyRegistered~Zarejestrowano skrót edytora {0}
msg.hotkeyFailed~Skrót edytora {0} jest zajęty przez inny program
msg.insertHint~Wybierz model i naciśnij {0}, gdy edytor map ma fokus.
msg.binaryFile~Plik binarny. Brak tekstu do edycji.
msg.fileMissing~Nie znaleziono pliku: {0}
msg.revertConfirm~Odrzucić niezapisane zmiany?
msg.planConflicts~{0} plik(ów) już istnieje i zostanie nadpisanych.
msg.modToggleFailed~Nie można zmienić stanu MOD: {0}
msg.noOptionsFile~Nie znaleziono options.set. Uruchom grę raz z tym profilem i spróbuj ponownie.
msg.toggleDone~MOD [{0}] jest teraz {1}.
msg.packDoneDetail~{0} plików, {1}
msg.backupDone~Kopię zapisano w {0}
msg.deleteFailed~Nie można usunąć: {0}
msg.paintTitle~Instalacja malowania
msg.paintSource~Folder malowania
msg.paintTarget~Folder gry
msg.paintName~Nazwa folderu skina
msg.paintHint~Pliki zachowują ścieżki względne i trafiają do res_mods\<wersja>\ dla World of Tanks lub UserSkins\<nazwa>\ dla War Thunder.
msg.paintDone~Skopiowano {0} plików do {1}
msg.paintFailed~Błąd instalacji malowania: {0}
msg.copyDone~Skopiowano do schowka.
msg.readFailed~Nie można odczytać pakietu: {0}
msg.buildFailed~Błąd pakowania: {0}
msg.installFailed~Błąd instalacji: {0}
msg.needPackage~Najpierw wybierz plik pakietu.
msg.needModName~Wpisz lub wybierz nazwę folderu MOD.
msg.noFiles~W folderze źródłowym nie ma plików modelu.
msg.overwriteTitle~Nadpisanie
msg.badName~Najpierw wpisz nazwę.
msg.dragCopied~MOD skopiowany do {0}
msg.modNameEmpty~Wpisz nazwę MOD.
msg.modNameInvalid~Nazwa zawiera znaki niedozwolone przez Windows w nazwie folderu.
msg.modNameReserved~Ta nazwa jest zarezerwowana przez Windows.
msg.modExists~MOD [{0}] już istnieje.
msg.modCreateTitle~Nowy MOD
msg.modNameLabel~Nazwa folderu / MOD
msg.modCreateDone~Utworzono MOD [{0}]. Dodaj pliki, potem wypełnij mod.info i podgląd.
msg.modRenameTitle~Zmień nazwę MOD
msg.modRenameDone~Zmieniono nazwę MOD na [{0}].
msg.modCopyTitle~Duplikuj MOD
msg.modCopyDone~Skopiowano MOD do [{0}].
msg.modDeleteConfirm~Usunąć MOD [{0}]? Zostanie przeniesiony do kosza i usunięty z listy włączonych.
msg.modDeleteDone~MOD usunięty.
msg.modImportTitle~Import folderu MOD
msg.modImportNeedsInfo~Ten folder nie ma mod.info i nie jest MOD.
msg.modImportDone~Zaimportowano MOD do {0}
msg.dropNoGame~Najpierw wybierz wersję gry, a następnie przeciągnij archiwum do okna.
msg.dropNoMod~Najpierw wybierz lub utwórz MOD — przeciągnięte pliki zostaną zainstalowane w bieżącym MOD.
msg.dropUnsupported~Przeciągnij pakiet .mow_quanolia / .mow_bak / .zip / .rar / .7z lub folder MOD zawierający resource.
msg.dropImportTitle~Zaimportować folder MOD?
msg.dropImportBody~Skopiować „{0}“ do wybranej wersji gry jako MOD?
msg.overwriteMod~MOD „{0}“ już istnieje. Zastąpić go całkowicie?
msg.zipModDone~Zainstalowano MOD z archiwum: zapisano {0} plików, zachowano {1} wspólnych plików.
msg.modExportTitle~Eksport MOD do folderu
msg.modExportDone~Wyeksportowano MOD do {0}
msg.modOverwrite~MOD [{0}] już istnieje w miejscu docelowym. Zastąpić?
msg.selectModFirst~Najpierw wybierz MOD.
msg.fileSaved~Zapisano {0} ({1}).
msg.fileReplaced~Zastąpiono {0}.
msg.fileSaveFailed~Nie można zapisać {0}: {1}
msg.fileReadFailed~Nie można otworzyć {0}: {1}
msg.discardChanges~Odrzucić niezapisane zmiany {0}?
msg.discardInfo~Odrzucić niezapisane zmiany mod.info?
msg.infoSaved~Zapisano mod.info.
msg.infoNameEmpty~mod.info wymaga nazwy.
msg.previewSet~Ustawiono podgląd na 0.jpg.
msg.previewRemoved~Usunięto podgląd.
msg.previewFailed~Nie można ustawić podglądu: {0}
msg.fixCreated~Utworzono {0} i dodano wiersz include.
msg.fixAdded~Dodano wiersz include do entity.set.
msg.fixAlready~entity.set już zawiera {0}.
msg.deleteFileConfirm~Usunąć {0}?
msg.deleteFileDone~Plik usunięty.
msg.filesAdded~Dodano {0} plik(ów).
msg.externalOpenFailed~Nie można otworzyć: {0}
msg.refreshed~Lista odświeżona.
msg.indexLoading~Wczytywanie listy modeli…
msg.rootSaved~Zapisano folder modeli.
msg.newFolderTitle~Nowy folder
msg.folderName~Nazwa folderu
msg.folderCreated~Utworzono {0}
msg.mdlMissing~Obok tego .def nie ma .mdl.
msg.maxMissing~Obok tego modelu nie ma .max.
msg.copyNameTitle~Kopiuj model jako
msg.renameTitle~Zmień nazwę modelu
msg.newBaseName~Nowa nazwa pliku (bez rozszerzenia)
msg.copyNameDone~Skopiowano do {0}.
msg.renameDone~Zmieniono nazwę na {0}.
msg.redefineNone~Każdy .mdl w tym folderze ma już .def.
msg.redefineDone~Utworzono {0} dla {1} .mdl bez def.
msg.selectionSaved~Listę włączonych zapisano w {0} plik(ach) options.
msg.createInfo~Ten MOD nie ma mod.info. Utworzyć z nazwy folderu?
msg.defBinary~To nie jest tekstowy def: {0}
msg.noModel2~Nie wybrano modelu
msg.propsSaved~Zapisano atrybuty ({0}).
msg.propsNoChange~Brak zmian do zapisania.
status.ready~Gotowe
status.protection~Ochrona
prot.level0~Wyłączona
prot.level1~Ostrzeżenie
prot.level2~Blokada
common.unknownVersion~(nie wykryto)
common.none~(brak)
common.yes~Tak
common.no~Nie
common.auto~Auto
common.off~Wył.
preview.unknown~Nierozpoznane
tab.models~Modele
tab.modload~Wczytywanie MOD
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
btn.createEmptyMod~Utwórz pusty MOD
btn.reload~Wczytaj ponownie
btn.runGame~Uruchom grę
btn.runEditor~Uruchom edytor
btn.new~Nowy
btn.rename~Zmień nazwę
btn.editDef~Edytuj Def
btn.editMdl~Edytuj Mdl
btn.max~Max
btn.locate~Zlokalizuj
btn.rootDir~Folder główny
btn.copyName~Kopiuj jako…
btn.installModel~Zainstaluj model
btn.redefineDef~Odtwórz def
btn.saveSelection~Zapisz wybór
btn.saveSelectionCount~Zapisz wybór ({0})
btn.editInfo~Edytuj mod.info
btn.modifyInfo~Zmodyfikuj mod.info
btn.saveInc~Zapisz INC
btn.saveProps~Zapisz atrybuty
btn.detect~Wykryj
btn.open~Otwórz
btn.installPackage~Zainstaluj pakiet…
btn.packModel~Spakuj model…
btn.backup~Kopia zapasowa…
btn.launchGame~Uruchom grę
btn.launchEditor~Uruchom edytor
btn.editMod~Edytuj MOD…
btn.newMod~Nowy MOD…
btn.importMod~Importuj MOD…
btn.exportMod~Eksportuj MOD…
btn.copyMod~Duplikuj…
btn.renameMod~Zmień nazwę…
btn.deleteMod~Usuń MOD
btn.openModFolder~Otwórz folder
btn.saveText~Zapisz
btn.revert~Przywróć
btn.openExternal~Otwórz zewnętrznie
btn.replaceFile~Zastąp…
btn.addFiles~Dodaj pliki…
btn.deleteFile~Usuń plik
btn.exportFile~Eksportuj plik…
btn.saveInfo~Zapisz mod.info
btn.edit~Edytuj
btn.openIncDir~Otwórz folder INC
btn.openFxDir~Otwórz folder FX
btn.addInclude~Dodaj wiersz include
btn.setPreview~Ustaw obraz…
btn.remove~Usuń
btn.fixEntity~Napraw entity.set
chk.copy~copy
chk.dev~Tryb dewelopera
btn.reinforce~Wzmocnienia…
lbl.reinId~ID jednostki
lbl.reinSide~Strona
lbl.reinCategory~Kategoria
lbl.reinButton~Przycisk menu
lbl.reinLevel~Poziom
lbl.reinCost~Koszt
lbl.reinHint~Zapisuje quanolia_units.set w MOD i podłącza go do kopii vehicles.set w MOD. Boty kupują z tego samego zestawu jednostek i użyją jej automatycznie.
btn.reinAdd~Zapisz w MOD
btn.reinRemove~Usuń z MOD
rein.injected~Jednostka jest już w menu wzmocnień tego MOD.
rein.notInjected~Jednostki nie ma jeszcze w menu wzmocnień tego MOD.
rein.added~Jednostka {0} zapisana w menu wzmocnień MOD.
rein.removed~Jednostka {0} usunięta z menu wzmocnień MOD.
rein.noMod~Najpierw wybierz folder MOD.
rein.invalidId~ID jednostki {0} zawiera niedozwolone znaki.
rein.noGamePak~Nie znaleziono gamelogic.pak w {0}.
rein.noVanillaUnits~Nie można odczytać oryginalnego vehicles.set z gamelogic.pak: {0}
msg.reinFailed~Zapis wpisu wzmocnienia nie powiódł się: {0}
msg.reinInstallFailed~Model zainstalowany, ale wpis wzmocnienia nie powiódł się: {0}
chk.reinforce~Po instalacji skonfiguruj menu wzmocnień i automatyczne boty (tylko MOD)
dlg.reinforceTitle~Menu wzmocnień i automatyczne boty
chk.reinMenu~Dodaj do menu wzmocnień MOD
lbl.reinGroup~Grupa menu
lbl.reinDerived~Wartości pochodzą z unitset tej wersji gry (gamelogic.pak); wersje nigdy nie są mieszane.
lbl.reinOfficialFailed~Nie można odczytać oficjalnego unitset: {0}
lbl.reinStateOn~Wzmocnienia: obecne w tym MOD
lbl.reinStateOff~Wzmocnienia: jeszcze niezapisane
grp.bot~Automatyczne boty
chk.bot~Dodaj do listy zakupów botów
lbl.botClass~Klasa bota
lbl.botPriority~Priorytet
lbl.botPhase~Faza zakupu
bot.allPhases~Wszystkie fazy
lbl.botHint~Zmienia tylko kopię oficjalnego skryptu botów w MOD; folder gry pozostaje nietknięty.
lbl.botStateOn~Automatyczne boty: obecne w tym MOD
lbl.botStateOff~Automatyczne boty: jeszcze niezapisane
bot.noScript~Ta wersja gry nie ma skryptu zakupów botów (bot.data*.lua) w gamelogic.pak.
bot.sideMissing~Lista zakupów botów nie ma strony „{0}”.
bot.phaseMissing~Faza zakupu {0} nie istnieje (ta wersja ma {1}).
msg.botFailed~Nie udało się dodać automatu botów: {0}
rein.addedBoth~Dla „{0}” zapisano wzmocnienia i automatyczne boty.
rein.botRemoved~Jednostka „{0}” usunięta z automatycznych botów.
btn.skip~Pomiń
col.model~DEF (najpierw rozpakuj paczkę)

col.file~Plik
col.size~Rozmiar
col.created~Utworzono
col.modified~Zmieniono
col.modDir~Folder MOD
col.modSize~Rozmiar MOD
col.enabled~Włączony
col.directory~Katalog
col.group~Grupa
model.total~Razem: {0}
chk.allGroups~Wszystkie foldery
subtab.weapon~Uzbrojenie
subtab.ammo~Amunicja czołgu
subtab.fire~Dane strzału
subtab.shell~Pociski
subtab.tank~Parametry
subtab.inc~Konfiguracja INC
subtab.texture~Tekstury
subtab.speed~Prędkość
subtab.rotate~Podniesienie / prędkość obrotu

subtab.paint~Malowanie
warn.multiMod~Wczytywanie kilku MOD naraz zwykle powoduje konflikty. Włączaj kilka tylko, gdy to malowania lub pojedyncze modele.
armor.front~Przód
armor.side~Bok
armor.rear~Tył
armor.top~Dach
armor.skirt~Włącz ekrany
speed.max~Maks.
speed.normal~Normalna
speed.slow~Wolna
speed.track~Gąsienice
speed.fuel~Zbiornik
speed.power~Moc
speed.paint~Malowanie
stuff.hint~Pola są aktywne tylko, gdy klucz istnieje w wybranym pliku. Zapis zastępuje wyłącznie liczby.
stuff.openAmmo~Otwórz ammo
stuff.deleteAmmo~Usuń ammo
stuff.caliber~Kaliber
stuff.speed~Prędkość początkowa
stuff.damage~Obrażenia
stuff.range~Zasięg
stuff.rate~Strzały/min
stuff.reload~Przeładowanie
stuff.restore~Czas przywracania
stuff.gravity~Grawitacja krzywej
stuff.flight~Prędkość lotu
ext.find~Znajdź
ext.replaceWith~Zastąp przez
ext.findPrev~Szukaj w górę
ext.findNext~Szukaj w dół
ext.replaceAll~Zastąp wszystko
ext.matchCase~Rozróżniaj wielkość liter
ext.modify~Modyfikuj
ext.insert~Wstaw
ext.delete~Usuń
ext.replacedCount~Zastąpiono {0}.
inc.hint~Wskazówka: jeśli edycja psuje MOD, lepiej zostawić plik pusty niż zgadywać.
inc.revert~Odrzuć zmiany
fx.title~FX trajektoria BMP → TGA, tylko AS2 3.260
fx.note~Każdy .bmp staje się nieskompresowanym 32-bitowym .tga obok. Nowsze .tga są pomijane.
fx.recursive~Uwzględnij podfoldery
fx.convert~BMP → TGA
fx.folder~Folder FX
fx.confirm~Przekonwertować BMP w\n{0}?
fx.converted~Przekonwertowano {0} plik(ów).
fx.skipped~Pominięto {0} plik(ów).
probe.title~Raport struktury pakietu
btn.search~Szukaj
wm.title~Mocowania broni
wm.type~Typ
wm.weapon~Broń
wm.ammo~Amunicja
wm.magazine~Magazynek
wm.muzzle~Wylot
wm.weaponRequired~Nazwa broni nie może być pusta.
wm.countInvalid~Rozmiar magazynka musi być dodatnią liczbą całkowitą.
wm.saved~Zapisano mocowanie broni ({0}).
wm.place~Pozycja
wm.filling~Ładowanie
wm.basic~Przełącz prawym przyciskiem

wm.direction~Kierunek
wm.gunner~Strzelec
wm.charger~Ładowniczy
wm.add~Dodaj
wm.apply~Zastosuj
wm.remove~Usuń
wm.placeRequired~Nazwa pozycji nie może być pusta.
wm.confirmRemove~Usunąć pozycję {0}?
wm.typeAA~Przeciwlotniczy
wm.typeHull~Kadłub
wm.typeCoax~Współosiowy
wm.typeRear~Tylny
wm.typeLeft~Lewy
wm.typeRight~Prawy
menu.copyDesktop~Kopiuj MOD na pulpit
menu.copyOtherVersion~Kopiuj MOD do innej wersji…
menu.bmpToTga~Narzędzie BMP → TGA…
menu.maxDir~Folder eksportu 3ds Max…
menu.openMaxDir~Otwórz folder eksportu 3ds Max
menu.updateFiles~Odśwież pliki modeli
msg.copyDesktopDone~Skopiowano do {0}
msg.copyDesktopFailed~Kopiowanie nie powiodło się: {0}
msg.copyOtherPick~Wybierz folder gry (ten z mods).
msg.copyOtherDone~MOD skopiowany do {0}
msg.copyOtherExists~Cel zawiera już [{0}]. Nadpisać?
msg.maxDirSet~Folder eksportu 3ds Max: {0}
msg.bmpPick~Wybierz folder z plikami BMP
msg.bmpDone~Przekonwertowano: {0}, pominięto: {1}.
stuff.mass~Masa
stuff.penetration~Przebicie
stuff.explosive~Materiał wybuchowy
stuff.projectileDamage~Obrażenia pocisku
stuff.weight~Waga
stuff.spreading~Rozrzut
stuff.detonation~Grubość detonacji
stuff.revert~Przywróć
stuff.editorTitle~Edytor broni i amunicji
stuff.editHint~Tabela jest tworzona z wybranego pliku, więc każda wersja gry pokazuje własne pola. Zapis zastępuje tylko zmienione wartości, pozostałe bajty pozostają bez zmian.
stuff.noParams~Brak edytowalnych parametrów w tym pliku.
stuff.tab.basic~Podstawowe
stuff.tab.numbers~Wszystkie liczby
stuff.tab.text~Tekst
stuff.tab.flags~Przełączniki
stuff.kind.gun~Armata / broń
stuff.kind.weapon~Broń
stuff.kind.ammo~Amunicja / pocisk
stuff.kind.other~Plik parametrów
stuff.pattern~Szablon
stuff.tags~Tagi
stuff.badValue~{0} musi być liczbą lub zwykłym tekstem bez cudzysłowów.
menu.copyDesktopAll~Kopiuj wszystkie MOD na pulpit…
msg.copyAllConfirm~Skopiować {0} MOD do nowego folderu na pulpicie?
msg.copyAllNone~Brak MOD do skopiowania.
msg.copyAllDone~Skopiowano {0} MOD do {1}
col.type~Typ
btn.add~Dodaj
btn.modify~Zmień
btn.mountSave~Zapisz zmiany
btn.newDir~Nowy
msg.newDirName~Nazwa nowego folderu modelu (w resource\entity):
msg.newDirDone~Utworzono folder modelu [{0}].
armor.shieldArgs~Parametry fartucha
subtab.gun~Parametry działa
gun.title~Parametry działa
gun.hint~Odczytuje i zapisuje plik .stuff działa wybranego stanowiska; pozostałe bajty pozostają bez zmian.
gun.selectHint~Wybierz stanowisko uzbrojenia powyżej, aby edytować plik działa.
gun.current~Działo: {0}
gun.missing~Nie znaleziono pliku działa dla [{0}] w tym MOD ani w folderze gry.
gun.binary~Plik działa jest binarny i nie można go edytować graficznie.
gun.more~Więcej parametrów…
gun.adaptive~Tor krzywoliniowy (adaptive)
gun.automatic~Ogień ciągły
gun.from~źródło (from)
gun.desc~Opis
gun.caliber~Kaliber
gun.mag~Magazynek
gun.fireSound~Dźwięk strzału
gun.reloadSound~Dźwięk przeładowania
gun.recharge~Przeładowanie
gun.recovery~Powrót
gun.gravity~Grawitacja
gun.range~Zasięg
gun.speed~Prędkość pocisku
gun.damage~Obrażenia
gun.accuracy~Tabela celności
gun.penetration~Przebicie
gun.rate~Szybkostrzelność / min
gun.flight~Prędkość lotu
inv.item~Przedmiot
inv.preset~Szablon
inv.size~Rozmiar
inv.weight~Waga
inv.hint~Kliknij dwukrotnie przedmiot, aby edytować; szablony wstawiają pełny wpis ekwipunku.
ammo.selectHint~Wybierz stanowisko, aby zobaczyć powiązane pociski.
ammo.related~Powiązane pociski kalibru [{0}]
tank.turretSpeed~Prędkość wieży
tank.gunSpeed~Prędkość działa
tank.limitA~Limit A
tank.limitB~Limit B
inc.newBlock~Ten model nie ma jeszcze bloku; zapis doda go do {0}
tex.file~Plik
tex.path~Ścieżka
tex.hint~Tekstury wskazywane przez .def/.mdl oraz lokalne obrazy w folderze modelu.
tex.filter~Obrazy|*.dds;*.tga;*.bmp;*.png;*.jpg|Wszystkie pliki|*.*
dlg.optionalHint~Wspólne dane są domyślnie zaznaczone: bez nich jednostki MOD się nie wczytają. Pliki modelu instalują się zawsze; odznacz tylko to, co gra już ma.
paint.install~Zainstaluj malowanie…
paint.pack~Spakuj malowanie…
paint.delete~Usuń malowanie
paint.noModel~Najpierw wybierz model.
paint.noFiles~W tym folderze nie ma obrazów malowania.
paint.installed~Zainstalowano pliki malowania: {0} → {1}
paint.packDone~Malowanie spakowane: {0} plików → {1}
paint.filter~Pakiet malowania|*.zip|Wszystkie pliki|*.*
paint.deleteConfirm~Usunąć ten plik malowania? {0}
paint.deleteDone~Usunięto plik malowania: {0}
paint.deleteBlocked~Można usuwać tylko pliki z folderu tekstur tego modelu. Oficjalne tekstury gry pozostają nietknięte.
paint.selectFile~Najpierw wybierz plik tekstury na liście.
lbl.unitName~Nazwa wyświetlana
btn.deleteModel~Usuń model…
msg.deleteModelConfirm~Usunąć tylko ten model? {0} | Usuwany jest model, warianty zniszczone, jego tekstury oraz wpisy menu, bota i nazwy. Wspólna broń, amunicja, dźwięki i inne modele zostają.
msg.deleteModelDone~Usunięto model: {0} ({1} elementów)
msg.deleteModelFailed~Usuwanie nie powiodło się: {0}
msg.nameFailed~Nie udało się zapisać nazwy jednostki: {0}
delete.noFolder~Nie znaleziono folderu modelu: {0}
compat.title~Automatyczna zgodność między wersjami
compat.header~Automatyczna zgodność ({0})
compat.applied~Automatyczne poprawki: {0}, ostrzeżenia: {1}.
compat.noPak~Wersja docelowa nie ma resource\gamelogic.pak; automatyczna zgodność jest niedostępna.
compat.noOfficial~Nie można odczytać oficjalnych danych wersji docelowej: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: {1} nie występuje w wersji docelowej; wiersz wyłączony
compat.removeAttr~{0}: {1} nie występuje w wersji docelowej; atrybut usunięty
compat.removePlace~{0}: {1} nie występuje w wersji docelowej; slot broni wyłączony
compat.warning~ostrzeżenie: {0}
compat.reportSaved~Raport zapisany: {0}
compat.installBody~Zastosowano automatyczną zgodność między wersjami: {0}
goh.title~Wzmocnienia podboju (Gates of Hell)
goh.intro~Gates of Hell nie używa vehicles.set. Wiersz jednostki jest kopiowany z oficjalnej listy podboju i badań tej wersji, więc wszystkie parametry pozostają natywne.
goh.side~Nacja
goh.ref~Jednostka referencyjna (ta sama klasa)
goh.refHint~Kopiowany jest oficjalny wiersz jednostki referencyjnej; zmieniają się tylko id i koszt.
goh.research~Odblokuj w badaniach podboju
goh.bot~Dodaj do listy zakupów AI (conquest lua)
goh.noPak~Nie znaleziono gamelogic.pak; nie można odczytać danych podboju.
goh.noUnits~Nie znaleziono listy jednostek podboju dla tej nacji.
goh.noResearch~Nie znaleziono pliku badań; jednostka trafi tylko na listę podboju.
goh.noBot~Nie znaleziono skryptu zakupów AI; wpis AI pominięty.
goh.done~Jednostka „{0}” dodana do listy podboju MOD-a.
goh.removed~Jednostka „{0}” usunięta z listy podboju MOD-a.
goh.stateOn~Wpis podboju: obecny w tym MOD-zie
goh.stateOff~Wpis podboju: jeszcze nie zapisany
goh.failed~Zapis wpisu podboju nie powiódł się: {0}
compat.groupMapped~Zastąpiono parametrami wersji docelowej ({0}):
compat.groupDropped~Nie używane przez tę wersję, wyłączone ({0}):
compat.groupUnused~Nie używane przez oficjalne modele tej wersji, zachowane ({0}):
compat.unusedValue~{0}: {1} nie występuje w tej wersji; pozostawiono bez zmian
compat.unusedBlock~{0}: {1} nie jest używane przez oficjalne modele tej wersji; pozostawiono bez zmian
compat.summary~Zastąpiono: {0}, wyłączono: {1}, nieużywane: {2}.
compat.dlgTitle~Raport zgodności
compat.dlgIntro~Cel: {0} · próbki oficjalnych DEF: {1}. Zielony = zastąpiono parametrami wersji docelowej; pomarańczowy = nieużywane przez tę wersję (wyłączone); szary = nieużywane przez oficjalne modele (zachowane).
compat.noSchema~Nie znaleziono oficjalnego entity pak; nie sprawdzono użycia parametrów.
compat.previewTitle~Sprawdzanie zgodności (podgląd)
compat.previewNote~Tylko podgląd: nic nie jest zapisywane. Pliki modelu i compat_report.txt pozostają bez zmian.
compat.noDiff~Nie znaleziono różnic: model już odpowiada wersji docelowej.
compat.notRun~Nie uruchomiono sprawdzania zgodności: {0}
compat.catalogError~Oficjalne dane wersji docelowej: {0}
btn.compatCheck~Sprawdź &zgodność
compat.checkTitle~Sprawdzanie zgodności: {0}
compat.checkDone~Sprawdzono {0}: {1} różnic.
compat.colFile~Plik
compat.colLine~Wiersz
compat.colParam~Parametr
compat.colFrom~W modelu
compat.colResult~Wynik
compat.resultMap~→ {0} (zastąpiono)
compat.resultComment~wyłączone (nieużywane)
compat.resultRemove~usunięto atrybut
compat.resultUnused~nieużywane (zachowano)
compat.btnSave~Zapisz raport…
compat.btnCopy~Kopiuj
compat.btnClose~Zamknij
compat.copied~Raport skopiowano do schowka.
compat.saved~Zapisano raport: {0}
compat.param.include~include
compat.param.macro~macro
compat.param.weapon~broń
compat.param.ammo~amunicja
compat.param.item~przedmiot
compat.param.pattern~wzorzec
compat.param.filling~ładowanie
compat.param.entity~encja
menu.psd~Utwórz PSD ikon
dlg.psdTitle~Utwórz PSD ikon
dlg.psdHint~Rozmiar jest mierzony na docelowej grze: ikony już wyeksportowane w MOD, rozpakowany folder interface, oficjalny pak, a na końcu wartości zmierzone na tym komputerze. Biblioteka szablonów szuka dokładnie tego rozmiaru; zbliżony rozmiar nigdy nie jest podstawiany, a jeśli nie da się zmierzyć, wiersz wyjaśnia dlaczego.
psd.role.icon~Ikona jednostki (4 stany)
psd.role.small~Mała ikona (4 stany)
psd.role.portrait~Portret (4 stany)
psd.role.structure~Schemat konstrukcji
psd.role.vehicle~Widok pojazdu (body)
psd.col.use~Zastosowanie
psd.col.size~Zmierzone rozmiary
psd.col.group~Grupa szablonów
psd.col.state~Status
psd.state.ready~Gotowe
psd.state.readyMany~Gotowe — grupa {0}
psd.source~Zmierzone z {0}
psd.btn.generate~Utwórz i otwórz
psd.btn.copyOnly~Tylko skopiuj
psd.btn.openDir~Otwórz folder ikon
psd.wait~Czekaj (s)
psd.err.noRole~Nieznane zastosowanie ikony.
psd.err.noMod~Najpierw wybierz folder MOD.
psd.err.noModel~Najpierw wybierz model.
psd.err.noSize~Nie udało się zmierzyć rzeczywistych rozmiarów {0} w tej grze.
psd.err.noTemplate~Biblioteka nie ma szablonów {0} — wymagane dla {1}.
psd.err.writeFailed~Kopiowanie szablonów nie powiodło się.
psd.err.noEditor~Na tym komputerze żaden program nie jest skojarzony z plikami .psd.
psd.err.nothingWritten~Nic nie zapisano.
psd.err.nothingSelected~Zaznacz co najmniej jeden wiersz ze statusem „Gotowe”.
psd.roleAbsent~Ta gra nie ma ikon {0}.
psd.missing.vehicle~Widok pojazdu wymaga też body/turret.ebm i plików damage, które nie zostały wydobyte.
psd.library~Biblioteka szablonów: grup {0}, plików {1}
psd.models~Model(e): {0}
psd.modelsMany~Modele: {0}, pierwszy: {1}
psd.busy~Kopiowanie szablonów, otwieranie edytora, czekanie i porządki…
psd.done~Utworzono {0} PSD, usunięto {1} po {2} s. Gotową ikonę wyeksportuj jako TGA o tej samej nazwie do tego folderu.
psd.noEditor~{0} — {1} PSD zostanie w MOD.
psd.keptFiles~Skopiowano {0} PSD, folder {1}
menu.showHide~Pokaż / ukryj panel
msg.panelHidden~Panel po prawej ukryty, lista modeli zajmuje pełną szerokość.
msg.panelShown~Panel po prawej znowu widoczny.
btn.locateFile~Znajdź plik
stuff.searchLabel~Szukaj parametrów
stuff.searchHits~Widoczne {0} z {1}
btn.packAll~Pakuj wszystko…
btn.c.packAll~Pakuj wszystko
pack.batchHint~Spakuj {0} modeli z listy, każdy jako osobny pakiet, do tego folderu
busy.packing~Pakuję {0}…
busy.writing~Zapisuję {0}…
busy.compressing~Kompresuję {0}…
busy.installing~Instaluję do {0}…
busy.compat~Poprawiam odwołania dla wersji docelowej…
busy.cancelling~Anuluję…
msg.packBatchNone~Lista jest pusta – nie ma czego pakować.
msg.packBatchDone~Spakowano {0} modeli, {1} nieudanych. Folder: {2}
msg.packBatchDoneShort~Pakowanie wsadowe: {0} OK, {1} nieudanych
msg.packBatchCancelled~Anulowano po {0} z {1} modeli.
menu.testMissionA~Misja testowa A (map\1\0.mi)
menu.testMissionB~Misja testowa B (map\1\99.mi)
msg.testMissionDone~Zapisano {0} w {1}\nUruchom na mapie „1”, żeby to zobaczyć.
msg.testMissionBackedUp~Poprzedni plik zachowano jako {0}
msg.testMissionShort~Misja testowa zaktualizowana: {0} -> {1}
menu.installBatch~Instaluj partię pakietów…
msg.installBatchPick~Wybierz folder z pakietami .mow_quanolia
msg.installBatchNone~W tym folderze nie ma żadnego pakietu (.mow_quanolia / .mow_bak / zip / 7z / rar).
msg.installBatchNeedGroup~Najpierw wybierz „Folder instalacji modeli” na stronie modeli – instalacja wsadowa wrzuca wszystkie jednostki do tego jednego folderu.
msg.installBatchAsk~Zainstalować {0} pakietów do MODA {1}, folder modeli \\{2}? Wspólne bronie/amunicja/dźwięki są dołączane (bez nich jednostki się nie wczytają).
msg.installBatchDone~Zainstalowano {0} pakietów, {1} nieudanych. MOD: {2}
msg.installBatchDoneShort~Instalacja wsadowa: {0} OK, {1} nieudanych
msg.installBatchCancelled~Anulowano po {0} z {1} pakietów.
msg.installBatchNoteSuffix~ poprawionych ścieżek
menu.systemInfo~Informacje o systemie…
dlg.systemInfoTitle~Informacje o systemie
sysinfo.none~brak
sysinfo.app~Program
sysinfo.env~Środowisko
sysinfo.paths~Ścieżki
sysinfo.games~Zainstalowane gry
sysinfo.settings~Bieżące ustawienia
sysinfo.protection~Ochrona
sysinfo.selftest~Test zgodności
sysinfo.verified~Co naprawdę zostało sprawdzone
sysinfo.verifiedBody~Kalibrowane na prawdziwych danych: instalacja -> przepakowanie porównane bajt po bajcie na 34 oryginalnych pakietach, układ instalacji sprawdzony na faktycznym katalogu mods, rozmiary ikon zmierzone z paków i MOD-ów AS2/CTA, składnia misji testowej przepisana z własnego 1.mi gry i oficjalnej misji odczytanej z map.pak.\nObjęte tylko próbkami syntetycznymi: niektóre gałęzie mapowania między wersjami, ścieżki przerwania i kontynuacji przy instalacji i pakowaniu wsadowym.\nNiesprawdzone w grze: czy zainstalowana jednostka wyświetla się i strzela — na maszynie deweloperskiej nie startuje kontekst GPU, ten krok pozostaje po Twojej stronie.
btn.copyAll~Kopiuj wszystko
msg.sysInfoCopied~skopiowano do schowka
msg.gameDirMissing~Folder gry wskazany w ustawieniach nie istnieje: {0}  — szukam innych instalacji na tym komputerze…
dlg.preflightTitle~Kontrola MOD-a przed startem
menu.preflight~Kontrola MOD-a przed startem…
preflight.mod~Folder MOD-a
preflight.game~Folder gry
preflight.scanned~Sprawdzone pliki tekstowe
preflight.clean~Czysto — nic nie przeszkodzi w uruchomieniu gry.
preflight.found~Problemów: {0}; automatycznie naprawialne: {1}
preflight.repair~Napraw to, co się da
preflight.repairConfirm~Nadpisze {0} plików w MOD-zie. Obok każdego oryginału zostanie kopia .bak. Kontynuować?
preflight.running~Sprawdzam MOD-a…
preflight.allFixed~Wszystko naprawialne jest poprawione; ponowna kontrola jest czysta.
preflight.remaining~Zostaje {0} problemów — te pliki trzeba dodać ręcznie.
preflight.repairFailed~Naprawa nie została wykonana.
sysinfo.gamelog~Własny dziennik gry (game.log)
armor.title~Pancerz
msg.modelReadFailed~Nie udało się odczytać tego modelu: {0} — {1} (szczegóły w folderze logs)
sysinfo.slowui~Czasy interfejsu w tej sesji
sysinfo.slowHint~Czynności dłuższe niż {0}ms trafiają do logu; liczby poniżej to ta sesja.
dlg.auditTitle~Test odczytu
menu.auditRead~Test odczytu (wszystkie modele)…
audit.progress~Odczyt modelu {0} / {1}…
audit.clean~Wszystkie {0} modele odczytane bez błędu.
audit.found~{0} z {1} modeli nie dało się odczytać:\r\n
audit.slow~Wolne (powyżej 800ms):\r\n{0}
speed.wheel~Koła
armor.args~Współczynnik pancerza
compat.param.block~parametr
btn.settings~Ustawienia…
ask.packCompress~Spakować paczkę?\n«Tak» zostawia tylko .zip (łatwiej się podzielić; ten program instaluje ją bezpośrednio).\n«Nie» zostawia zwykłą paczkę .mow_quanolia.
armor.none~Ten def nie zawiera wierszy pancerza (budynki mają tylko współczynnik; wartości mogą być w include / pattern).
stuff.tab.sem~Opcje
stuff.tab.curve~Krzywe
stuff.tab.preset~Szybka edycja
stuff.sem.pattern~Typ amunicji
stuff.sem.keep~(bez zmian)
stuff.sem.trace~Efekt smugi
stuff.sem.tags~Znaczniki
stuff.flag.cannonCursor~Celownik działa
stuff.flag.curveGun~Ostrzał pośredni
stuff.flag.lockRange~Zablokowany zasięg
stuff.flag.aimTolerance~Tolerancja celowania
stuff.flag.noView~Niewidoczny pocisk
stuff.flag.fireEffect~Efekt podpalenia
stuff.curve.damage~Obrażenia a–e
stuff.curve.projectileDamageTable~Obrażenia pocisku wg dystansu
stuff.curve.radiusTable~Rozrzut wg dystansu
stuff.curve.speedTable~Tabela prędkości
stuff.curve.spreadTable~Tabela rozrzutu
stuff.curve.damageTable~Tabela obrażeń
stuff.curve.add~+ Dodaj punkt
stuff.curve.none~Ten plik nie zawiera edytowalnych krzywych.
fx.group.particles~Fx cząstki (kod efektów)
fx.group.textures~Fx tekstury (efekty i smugi)
fx.source~Źródło
fx.source.game~pak gry
fx.copyToMod~Kopiuj do MOD
fx.note2~Oficjalne pliki znajdują się w pakach gry i są tylko do odczytu: aby je edytować, skopiuj je do MOD. Zapis zawsze trafia tylko do folderu MOD.
fx.existsInMod~Ten plik jest już w MOD:\n{0}\nNadpisać?
fx.copied~Skopiowano do MOD: {0}
fx.savedFx~Zapisano: {0}
tex.toLens~Uczyń odbijającym (envmap)
tex.fromLens~Przywróć zwykły (bump/simple)
tex.lensNeedMtl~Najpierw zaznacz na liście plik .mtl.
tex.lensConfirm~Materiał {0}\n{1} → {2}\n\nWpis bump zostanie przemianowany na mask (i odwrotnie). Ścieżki tekstur, komentarze i kodowanie pozostają bez zmian. Zastosować?
tex.lensDone~{0}: materiał {1} → {2}
tex.lensNoChange~{0} ma już ten typ materiału.
stuff.preset.pick~Zestaw
stuff.preset.name~Nazwa zestawu
stuff.preset.body~Parametry
stuff.preset.apply~Zastosuj do pliku
stuff.preset.capture~Pobierz z bieżącego pliku
stuff.preset.save~Zapisz zestaw
stuff.preset.delete~Usuń zestaw
stuff.preset.hint~Jeden parametr w linii: klucz wartość… (działa też klucz=wartość, ; zaczyna komentarz). Zestawy są zapisywane w conn.ini, sekcja [快捷修改].
stuff.preset.empty~Zestaw nie zawiera żadnej linii parametru.
stuff.preset.nothing~Nie ma czego zmieniać ({0} klucz(y) już pasują).
stuff.preset.applied~Zestaw zastosowany: {0} klucz(y) do {1} ({2})
stuff.preset.noKeys~Ten plik nie zawiera żadnego z popularnych kluczy do pobrania.
stuff.preset.captured~Pobrano {0} klucz(y) z bieżącego pliku.
stuff.preset.needName~Najpierw wpisz nazwę zestawu.
stuff.preset.saved~Zestaw „{0}” zapisany.
stuff.preset.confirmDelete~Usunąć zestaw „{0}”?
btn.invert~Odwróć zaznaczenie
btn.notNeeded~Niepotrzebne
btn.selectAll~Zaznacz wszystko
dlg.optionalTitle~Opcjonalne pliki wyjściowe
label.installGroup~Katalog instalacji modelu (np. tank)
lbl.optionalCount~{0} opcjonalnych
lbl.optionalNone~(brak)
lbl.optionalPack~Pak zasobów (dźwięki / efekty)
lbl.optionalShared~Dane wspólne (działa / amunicja / dźwięki)
msg.badModelGroup~Katalog instalacji modelu musi być jedną nazwą folderu w resource\entity (bez dysku i separatorów ścieżki).
msg.gameSelected~{0} — {1}
msg.needModelGroup~Podaj katalog instalacji modelu (np. tank). Nie wklejaj pełnej ścieżki.
msg.noGamesFound~Nie znaleziono zainstalowanej gry — zainstaluj grę albo wskaż jej folder przyciskiem Przeglądaj.
msg.notAGameDir~Ten folder nie jest rozpoznaną grą z serii Men of War.
msg.packModelFailed~Pakowanie nie powiodło się: {0}
msg.packModelSummary~Spakowano: dział {0}, pocisków {1}, plików amunicji {2}, dźwięków {3}, plików modelu/tekstur {4}.
msg.packModelTitle~Spakuj wybrany model
msg.packNoSelection~Najpierw wybierz model z listy.
pack.modelFilter~Pakiet MOW|*.mow_quanolia|Wszystkie pliki|*.*
paint.active~Malowanie
paint.bCreate~Utwórz
paint.bDelete~Usuń
paint.bExport~Eksportuj
paint.bImport~Importuj
paint.bOpen~Otwórz
paint.createPrompt~Wpisz numer, np. #1, #2, #winter — samego # nie trzeba pisać.
paint.createTitle~Utwórz malowanie
paint.created~Utworzono malowanie: {0} (plików: {1})
paint.deleteConfirmVariant~Usunąć wariant malowania #{0}? Domyślne malowanie nigdy nie jest usuwane.
paint.deleteDefault~Domyślnego malowania nie można usunąć.
paint.deleted~Usunięto malowanie: {0} (plików: {1})
paint.exported~Wyeksportowano {0} plików malowania do {1}
paint.hint~Wskazówka: podgląd można po prostu przeciągnąć.
paint.importTitle~Wybierz folder malowania
paint.imported~Zaimportowano malowanie: {0} (plików: {1})
paint.noBase~W folderze tekstur modelu nie znaleziono tekstur bazowych, więc nie można skopiować nowego malowania.
paint.noTextureDir~Ten model nie ma folderu tekstur: \n{0}
paint.previewDropped~Podgląd zaktualizowany: {0}
paint.previewFailed~Nie przyjęto obrazu podglądu: {0}
paint.selectVariant~Najpierw wybierz malowanie z listy.
paint.variantDefault~Domyślne
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~Znajdź
btn.c.rootDir~Główny
btn.c.copyName~Kopiuj
btn.c.rename~Zmień
btn.c.pack~Spakuj
btn.c.install~Instal.
btn.c.redefineDef~Odtwórz
btn.c.reinforce~Wzmoc.
btn.c.compatCheck~Zgodność
btn.c.deleteModel~Usuń
btn.c.settings~Ustawienia
label.c.modelRoot~Folder modeli:
chk.c.allGroups~Wszystkie
dlg.settingsIcons~Pokaż ikony modeli na liście
dlg.settingsIconsHint~Ikony pobierane są z 0.jpg / 0.png samego modelu; dekodowane są tylko widoczne wiersze, więc lista dziesiątek tysięcy modeli nadal działa płynnie. Wyłącz, aby wiersze były niższe.
msg.renameBadName~Dozwolone są tylko litery łacińskie, cyfry, - i _; bez znaków chińskich, spacji i kropek.
msg.renameVariant~Nazwa nie może kończyć się na _x ani _xx: to przyrostki wariantów maskowania i zniszczenia.
msg.renameSame~Nowa nazwa jest taka sama jak obecna, nie ma czego zmieniać.
msg.renameExists~Cel już istnieje: {0}
msg.renameOfficial~Oficjalny model używa już [{0}]. Kontynuowanie zastąpi oficjalny model. Kontynuować?
msg.renameSummary~{0}: zostanie przeniesionych {1} element(ów) ścieżki i przepisanych {2} plik(ów) tekstowych. Kontynuować?
msg.handoffDone~[{0}] przekazano do Mow_Player — w edytorze wciśnij ctrl+V, aby wkleić czołg z załogą.
msg.handoffMissing~Dane przekazania zapisane, ale nie znaleziono Mow_Player.exe: {0}
dlg.settingsFont~Czcionka interfejsu
dlg.settingsFontSize~Rozmiar czcionki
dlg.settingsFontHint~Dotyczy całego programu; niektóre pola o stałej szerokości mogą wymagać restartu, żeby dobrze się ułożyły.
compat.precheckAsk~{0} odwołań nie znaleziono w wersji docelowej; zostaną wyłączone po instalacji. Instalować mimo to?
stuff.tab.official~Wzór oficjalny
stuff.official.append~Dołącz do tego pliku
stuff.official.none~Brak oficjalnej listy {0} (gra niewybrana lub brak pak)
stuff.official.hint~To oficjalny plik wersji docelowej {0}/{1}; dołączanie nie nadpisuje istniejącego tekstu.
stuff.official.appended~Dołączono oficjalny {0} do {1}
msg.maxDirMissing~Katalog eksportu 3ds Max nie jest ustawiony lub go brakuje: {0}
msg.syncDone~Aktualizacja zakończona: skopiowano {0} plików z {1} katalogów eksportu
");
            // Returns the filled dictionary to the caller. The caller owns it from here, and this
            // method keeps no reference to it.
            return d;
        }
    }
}
