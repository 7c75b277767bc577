/*
 * Supplies the Italian user-interface text for the partial LocPacks class as a dictionary from
 * lookup key to display string. The It method gets a dictionary from New, passes it to Load
 * together with one large verbatim text block, and returns it. New and Load are members of
 * LocPacks declared in its other parts. Each line of the block pairs a dotted key, such as
 * menu.file or msg.installFailed, with its Italian text after a tilde. The keys are the names the
 * program looks up, so edits here are meant to change only the text after the tilde; renaming a
 * key leaves any lookup of the old key unanswered by this table.
 */
using System.Collections.Generic;

namespace TortaNor.Core
{
    internal static partial class LocPacks
    {
        /// <summary>
        /// Builds the Italian table on demand. Each call runs New and Load again and returns the
        /// result, and nothing here keeps it in a static field, so callers that need the table
        /// repeatedly must hold on to their own reference. Because the method is private, only code
        /// inside LocPacks can reach it.
        /// </summary>
        private static Dictionary<string, string> It()
        {
            // d is the dictionary that Load fills in place. Any value Load returns is discarded,
            // so the entries reach the caller only through this same reference, which is returned
            // at the end.
            var d = New();
            // The literal is verbatim (@""), so backslashes stay literal. Paths such as
            // resource\entity need no escaping, and \n in fx.confirm or \r\n in audit.found reach
            // Load as characters, not line breaks. A straight double quote would end the literal,
            // so the text uses « » and typographic apostrophes. Values hold numbered placeholders:
            // label.entriesCount~{0} voci, {1} with 12 and "3 MB" reads "12 voci, 3 MB". Filter
            // values like tex.filter keep description|pattern pairs for file dialogs, and the & in
            // &File, as Windows menu captions use it, marks the access letter.
            Load(d, @"
app.title~Mow — crea pacchetti e installa modelli
app.subtitle~Strumento MOD per Men of War / World of Tanks
menu.file~&File
menu.importPackage~&Leggi pacchetto…
menu.exportPackage~&Crea pacchetto del modello…
menu.openModDir~Apri cartella &MOD
menu.exit~&Esci
menu.tools~&Strumenti
menu.packModel~&Crea pacchetto modello
menu.installModel~&Installa modello
menu.deleteModel~&Elimina modello
menu.backupModel~&Copia di sicurezza (.mow_bak)
menu.readInc~Leggi &INC
menu.launchGame~Avvia &gioco
menu.launchEditor~Avvia &editor mappe
menu.wotPaint~Installa verniciatura in &World of Tanks
menu.wtPaint~Installa verniciatura in War &Thunder
menu.refreshList~&Aggiorna elenco
menu.modManager~&Gestione MOD
menu.editMod~&Modifica MOD…
menu.view~&Visualizza
menu.language~Lingua
menu.languageAuto~Automatico (lingua di sistema)
menu.settings~Impostazioni…
menu.help~&Aiuto
menu.about~Informazioni…
menu.licenses~Licenze open source…
menu.openLogs~Apri cartella log
menu.runSelfTest~Autotest di compatibilità
menu.compatCheck~&Verifica compatibilità (MOD attuale)
list.col.model~Modello
list.col.file~File
list.col.entries~Voci
list.col.size~Dimensione
list.col.status~Stato
list.col.type~Tipo
list.col.path~Percorso
status.enabled~Attivo
status.disabled~Disattivo
status.installed~Installato
status.unknown~Sconosciuto
status.gameMod~MOD del gioco
status.package~Pacchetto
btn.ok~OK
btn.cancel~Annulla
btn.close~Chiudi
btn.browse~Sfoglia…
btn.pack~Crea pacchetto
btn.install~Installa
btn.delete~Elimina
btn.refresh~Aggiorna
btn.save~Salva
btn.apply~Applica
btn.copyLicense~Copia avviso
btn.openLink~Apri link
btn.openFolder~Apri cartella
group.game~Gioco
group.models~Modelli / pacchetti
group.mods~MOD di questo gioco
label.gameDir~Cartella del gioco
label.gameVersion~Versione rilevata
label.modTargetDir~Cartella MOD di destinazione
label.exportDir~Cartella export / sorgente
label.selectedPackage~Pacchetto selezionato
label.entries~Contenuto
label.progress~Elaborazione…
label.hotkey~Scorciatoia editor
label.version~Versione
label.quickRepair~Riparazione rapida
label.mod~MOD
label.gameExe~Cartella gioco (exe):
label.allProfiles~(tutti i profili)
label.gameUser~Giocatore:
label.modelParams~Parametri del modello
label.modelRoot~Cartella modelli (es. tank):
label.detected~Rilevato
label.modInfo~Dettagli MOD
label.path~Percorso
label.size~Dimensione
label.source~Cartella sorgente
label.preview~Immagine di anteprima (facoltativa)
label.package~Pacchetto
label.installPlan~File da scrivere
label.contents~Contenuto
label.entriesCount~{0} voci, {1}
label.name~Nome
label.modelFolder~Nome cartella modello
label.displayName~Nome visualizzato
label.enabled~Attivo
label.modName~Nome MOD
label.description~Descrizione
label.minVersion~Versione minima gioco
label.maxVersion~Versione massima gioco
label.fileId~ID file
hint.pasteModHere~Trascina qui una cartella MOD per copiarla in questo gioco
hint.compressShare~La compressione serve solo alla condivisione; il .mow_quanolia resta non compresso
hint.modelRoot~Relativa alla cartella MOD selezionata. Vuota = tutto il MOD. «Salva» ricorda la cartella.
hint.modRootForModel~Cartella modello
dlg.packTitle~Crea pacchetto modello
dlg.packName~Nome pacchetto
dlg.packNameHint~Nome del modello, usato come nome file e intestazione
dlg.packCompress~Comprimi anche per la condivisione
dlg.packBackup~Salva come copia di sicurezza (.mow_bak)
dlg.packOutDir~Cartella di output
dlg.installTitle~Installa modello
dlg.installPickFile~File pacchetto
dlg.installPickFileHint~.mow_quanolia, .mow_bak o zip/7z/rar del vecchio strumento
dlg.installGameHint~Scegli la versione del gioco e la cartella MOD di destinazione
dlg.installTargetHint~I file vanno in <MOD>\resource\… ; a entity.set viene aggiunta una riga include
dlg.settingsTitle~Impostazioni
dlg.settingsLanguage~Lingua
dlg.settingsTheme~Aspetto
theme.system~Segui Windows
theme.light~Chiaro
theme.dark~Scuro
theme.steel~Blu acciaio
theme.warm~Sabbia calda
dlg.settingsThemeRestart~Aspetto salvato. Riavvia lo strumento per applicarlo.
dlg.settingsProtection~Protezione
dlg.settingsOnline~Aggiornamento online / verifica attivazione
dlg.settingsOnlineHint~Disattivato per impostazione predefinita. Il vecchio server (legacy-update.example) potrebbe non rispondere.
dlg.settingsExportDir~Cartella export predefinita
dlg.licensesTitle~Licenze open source e di terze parti
dlg.aboutTitle~Informazioni
dlg.modEditor~Editor MOD
dlg.textEditor~Editor di testo
dlg.previewTitle~Scegli immagine di anteprima
dlg.backupTitle~Copia di sicurezza modello
dlg.backupHint~Salva il MOD selezionato come .mow_bak nella cartella export. Per ripristinarlo usa «Installa pacchetto».
dlg.settingsHotkey~Scorciatoia inserimento nell’editor
dlg.settingsCompress~Salva anche uno zip condivisibile
dlg.settingsBackup~Scrivi copie .mow_bak
dlg.settingsProtectHint~Il livello di protezione sarà applicato al prossimo avvio.
dlg.modInfoTitle~Modifica mod.info
editor.modLabel~MOD
editor.filter~Filtro
editor.filterHint~Filtra i file per nome o estensione
editor.tabText~Testo
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~Anteprima
editor.binary~File binario. Doppio clic per aprirlo con il programma di sistema; il salvataggio testo è disattivato.
editor.noMod~Nessun MOD in questo gioco. Creane o importane uno prima.
editor.modMissing~mod.info mancante
editor.incHint~File include di questo MOD. Il gioco li carica solo dopo l’include in entity.set; doppio clic per modificare.
editor.noPreview~(nessuna immagine di anteprima)
editor.find~Trova
editor.findPrev~Cerca su
editor.findNext~Cerca giù
editor.replace~Sostituisci
editor.replaceAll~Sostituisci tutto
editor.replaceWith~Sostituisci con
editor.lines~{0} righe
type.text~Testo
type.image~Immagine
type.model~Modello
type.inc~INC
type.binary~Binario
type.preview~Anteprima
about.version~Versione
about.author~Autore
about.build~Build
about.description~Confeziona i modelli dei veicoli di Men of War in .mow_quanolia e li reinstalla nel gioco o in una cartella MOD. Il formato resta compatibile byte per byte con lo strumento EPL originale.
about.compatibility~Formato pacchetto
about.compatBody~Legge e scrive .mow_quanolia / .mow_bak prodotti dallo strumento originale.
about.thanksTitle~Ringraziamenti
about.thanks~Grazie a chi condivide modelli di carri e verniciature e alle community dei giochi.
about.licenseButton~Licenze open source
about.protectionLabel~Protezione attiva
about.website~Sito web
lic.header~Avvisi su terze parti e open source
lic.intro~Questa build non include codice copyleft. I testi delle licenze restano presso i componenti; fai clic su una voce per aprire la pagina ufficiale.
lic.colComponent~Componente
lic.colLicense~Licenza
lic.colRole~Utilizzo
lic.keptHeader~In uso
lic.keptIntro~Solo parti permissive o fornite dal runtime. Nessun loro sorgente è copiato qui.
lic.obligationHeader~Obblighi di licenza
lic.obligationIntro~Cosa conservare quando ridistribuisci modelli o questo strumento.
lic.ourImplementation~Scritto per questo progetto
lic.clickHint~Doppio clic su una voce per aprire la pagina della licenza nel browser.
lic.gameAssets~Risorse del gioco
lic.gameAssetsNote~I file di Men of War / World of Tanks non fanno parte di questo strumento. Modelli e verniciature appartengono ai loro autori; rispetta i permessi quando condividi.
msg.noGameDir~Scegli prima una cartella di gioco.
msg.notAMowPackage~Questo file non ha marcatori del contenitore .mow_quanolia.
msg.packSuccess~Pacchetto creato
msg.packSuccessBody~Il pacchetto [{0}] è stato scritto in {1}. Usa questo strumento per installarlo.
msg.backupSuccessBody~La copia [{0}] è stata scritta in {1}. Usa questo strumento per ripristinarla.
msg.installSuccess~Installazione completata
msg.installSuccessBody~{0} voci scritte in {1}
msg.deleteConfirm~Eliminare il modello [{0}]?
msg.deleteDone~Modello eliminato
msg.compressed~Compresso in {0}
msg.compressSkipped~Compressione saltata
msg.selftestTitle~Autotest di compatibilità
msg.selftestPass~Tutti i {0} controlli superati. Riscrivendo un pacchetto letto si ottiene un file identico byte per byte.
msg.selftestFail~{0} superati, {1} falliti. Vedi l’output della console.
msg.gameDirNotFound~Cartella non trovata: {0}
msg.modNeedsEnabled~Installato. Se il MOD non appare, attiva [{0}] nel gioco.
msg.writeFailed~Impossibile scrivere {0}. Controlla i permessi o chiudi il file nel gioco.
msg.unsupportedArchive~{0} è un archivio {1}. Questa build non include un decodificatore copyleft: installalo, oppure estrai e apri il .mow_quanolia all’interno.
msg.restartForLanguage~Lingua dell’interfaccia cambiata.
msg.nothingSelected~Seleziona prima una voce.
msg.pickFile~Scegli un file
msg.confirmOverwrite~{0} esiste già. Sovrascrivere?
msg.externalZipMissing~Impossibile leggere l’intestazione locale dell’archivio.
msg.protectionWarn~Attenzione: {0}
msg.hotkeyRegistered~Scorciatoia editor {0} registrata
msg.hotkeyFailed~La scorciatoia editor {0} è occupata da un altro programma
msg.insertHint~Seleziona il modello e premi {0} con l’editor mappe attivo.
msg.binaryFile~File binario. Nessun testo modificabile.
msg.fileMissing~File non trovato: {0}
msg.revertConfirm~Scartare le modifiche non salvate?
msg.planConflicts~{0} file esistono già e saranno sovrascritti.
msg.modToggleFailed~Impossibile cambiare lo stato del MOD: {0}
msg.noOptionsFile~options.set non trovato. Avvia il gioco una volta con questo profilo e riprova.
msg.toggleDone~Il MOD [{0}] ora è {1}.
msg.packDoneDetail~{0} file, {1}
msg.backupDone~Copia scritta in {0}
msg.deleteFailed~Impossibile eliminare: {0}
msg.paintTitle~Installa verniciatura
msg.paintSource~Cartella verniciatura
msg.paintTarget~Cartella del gioco
msg.paintName~Nome cartella skin
msg.paintHint~I file mantengono i percorsi relativi e vengono copiati in res_mods\<versione>\ per World of Tanks o UserSkins\<nome>\ per War Thunder.
msg.paintDone~{0} file copiati in {1}
msg.paintFailed~Installazione verniciatura non riuscita: {0}
msg.copyDone~Copiato negli appunti.
msg.readFailed~Impossibile leggere il pacchetto: {0}
msg.buildFailed~Creazione pacchetto non riuscita: {0}
msg.installFailed~Installazione non riuscita: {0}
msg.needPackage~Scegli prima un file pacchetto.
msg.needModName~Inserisci o scegli un nome cartella MOD.
msg.noFiles~Nessun file modello nella cartella sorgente.
msg.overwriteTitle~Sovrascrivi
msg.badName~Inserisci prima un nome.
msg.dragCopied~MOD copiato in {0}
msg.modNameEmpty~Inserisci un nome MOD.
msg.modNameInvalid~Il nome contiene caratteri non consentiti da Windows nelle cartelle.
msg.modNameReserved~Questo nome è riservato da Windows.
msg.modExists~Il MOD [{0}] esiste già.
msg.modCreateTitle~Nuovo MOD
msg.modNameLabel~Nome cartella / MOD
msg.modCreateDone~MOD [{0}] creato. Aggiungi file, poi compila mod.info e l’anteprima.
msg.modRenameTitle~Rinomina MOD
msg.modRenameDone~MOD rinominato in [{0}].
msg.modCopyTitle~Duplica MOD
msg.modCopyDone~MOD copiato in [{0}].
msg.modDeleteConfirm~Eliminare il MOD [{0}]? Sarà spostato nel cestino e rimosso dall’elenco attivo.
msg.modDeleteDone~MOD eliminato.
msg.modImportTitle~Importa cartella MOD
msg.modImportNeedsInfo~Questa cartella non ha mod.info e non è un MOD.
msg.modImportDone~MOD importato in {0}
msg.dropNoGame~Seleziona prima una versione del gioco, poi trascina l’archivio nella finestra.
msg.dropNoMod~Seleziona o crea prima un MOD: i file trascinati vengono installati nel MOD corrente.
msg.dropUnsupported~Trascina un pacchetto .mow_quanolia / .mow_bak / .zip / .rar / .7z o una cartella MOD contenente resource.
msg.dropImportTitle~Importare la cartella MOD?
msg.dropImportBody~Copiare «{0}» nella versione del gioco selezionata come MOD?
msg.overwriteMod~Il MOD «{0}» esiste già. Sostituirlo completamente?
msg.zipModDone~MOD da archivio installato: {0} file scritti, {1} file condivisi mantenuti.
msg.modExportTitle~Esporta MOD in cartella
msg.modExportDone~MOD esportato in {0}
msg.modOverwrite~Il MOD [{0}] esiste già nella destinazione. Sostituirlo?
msg.selectModFirst~Seleziona prima un MOD.
msg.fileSaved~{0} salvato ({1}).
msg.fileReplaced~{0} sostituito.
msg.fileSaveFailed~Impossibile salvare {0}: {1}
msg.fileReadFailed~Impossibile aprire {0}: {1}
msg.discardChanges~Scartare le modifiche non salvate di {0}?
msg.discardInfo~Scartare le modifiche non salvate di mod.info?
msg.infoSaved~mod.info salvato.
msg.infoNameEmpty~mod.info richiede un nome.
msg.previewSet~Anteprima impostata su 0.jpg.
msg.previewRemoved~Anteprima rimossa.
msg.previewFailed~Impossibile impostare l’anteprima: {0}
msg.fixCreated~{0} creato e riga include inserita.
msg.fixAdded~Riga include aggiunta a entity.set.
msg.fixAlready~entity.set include già {0}.
msg.deleteFileConfirm~Eliminare {0}?
msg.deleteFileDone~File eliminato.
msg.filesAdded~{0} file aggiunti.
msg.externalOpenFailed~Impossibile aprire: {0}
msg.refreshed~Elenco aggiornato.
msg.indexLoading~Lettura dell’elenco modelli…
msg.rootSaved~Cartella modelli salvata.
msg.newFolderTitle~Nuova cartella
msg.folderName~Nome cartella
msg.folderCreated~{0} creato
msg.mdlMissing~Nessun .mdl accanto a questo .def.
msg.maxMissing~Nessun .max accanto a questo modello.
msg.copyNameTitle~Copia modello come
msg.renameTitle~Rinomina modello
msg.newBaseName~Nuovo nome file (senza estensione)
msg.copyNameDone~Copiato in {0}.
msg.renameDone~Rinominato in {0}.
msg.redefineNone~Tutti i .mdl di questa cartella hanno già un .def.
msg.redefineDone~{0} creato per {1} .mdl senza def.
msg.selectionSaved~Elenco attivo scritto in {0} file options.
msg.createInfo~Questo MOD non ha mod.info. Crearlo dal nome cartella?
msg.defBinary~Non è un def di testo: {0}
msg.noModel2~Nessun modello selezionato
msg.propsSaved~Attributi salvati ({0}).
msg.propsNoChange~Nessuna modifica da salvare.
status.ready~Pronto
status.protection~Protezione
prot.level0~Off
prot.level1~Avviso
prot.level2~Blocco
common.unknownVersion~(non rilevata)
common.none~(nessuno)
common.yes~Sì
common.no~No
common.auto~Auto
common.off~Off
preview.unknown~Non riconosciuto
tab.models~Modelli
tab.modload~Carica MOD
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
btn.createEmptyMod~Crea MOD vuoto
btn.reload~Ricarica
btn.runGame~Avvia gioco
btn.runEditor~Avvia editor
btn.new~Nuovo
btn.rename~Rinomina
btn.editDef~Modifica Def
btn.editMdl~Modifica Mdl
btn.max~Max
btn.locate~Trova
btn.rootDir~Cartella radice
btn.copyName~Copia come…
btn.installModel~Installa modello
btn.redefineDef~Rigenera def
btn.saveSelection~Salva selezione
btn.saveSelectionCount~Salva selezione ({0})
btn.editInfo~Modifica mod.info
btn.modifyInfo~Modifica mod.info
btn.saveInc~Salva INC
btn.saveProps~Salva attributi
btn.detect~Rileva
btn.open~Apri
btn.installPackage~Installa pacchetto…
btn.packModel~Crea pacchetto modello…
btn.backup~Copia di sicurezza…
btn.launchGame~Avvia gioco
btn.launchEditor~Avvia editor
btn.editMod~Modifica MOD…
btn.newMod~Nuovo MOD…
btn.importMod~Importa MOD…
btn.exportMod~Esporta MOD…
btn.copyMod~Duplica…
btn.renameMod~Rinomina…
btn.deleteMod~Elimina MOD
btn.openModFolder~Apri cartella
btn.saveText~Salva
btn.revert~Ripristina
btn.openExternal~Apri esternamente
btn.replaceFile~Sostituisci…
btn.addFiles~Aggiungi file…
btn.deleteFile~Elimina file
btn.exportFile~Esporta file…
btn.saveInfo~Salva mod.info
btn.edit~Modifica
btn.openIncDir~Apri cartella INC
btn.openFxDir~Apri cartella FX
btn.addInclude~Aggiungi riga include
btn.setPreview~Imposta immagine…
btn.remove~Rimuovi
btn.fixEntity~Ripara entity.set
chk.copy~copy
chk.dev~Modalità sviluppatore
btn.reinforce~Rinforzi…
lbl.reinId~ID unità
lbl.reinSide~Fazione
lbl.reinCategory~Categoria
lbl.reinButton~Pulsante menu
lbl.reinLevel~Livello
lbl.reinCost~Costo
lbl.reinHint~Scrive quanolia_units.set nel MOD e lo collega alla copia MOD di vehicles.set. I bot acquistano dallo stesso set di unità e lo useranno automaticamente.
btn.reinAdd~Scrivi nel MOD
btn.reinRemove~Rimuovi dal MOD
rein.injected~L'unità è già nel menu rinforzi di questo MOD.
rein.notInjected~L'unità non è ancora nel menu rinforzi di questo MOD.
rein.added~Unità {0} scritta nel menu rinforzi del MOD.
rein.removed~Unità {0} rimossa dal menu rinforzi del MOD.
rein.noMod~Seleziona prima una cartella MOD.
rein.invalidId~L'ID unità {0} contiene caratteri non consentiti.
rein.noGamePak~gamelogic.pak non trovato in {0}.
rein.noVanillaUnits~Impossibile leggere il vehicles.set originale da gamelogic.pak: {0}
msg.reinFailed~Invio della voce rinforzi non riuscito: {0}
msg.reinInstallFailed~Modello installato, ma la voce rinforzi non è riuscita: {0}
chk.reinforce~Configura menu rinforzi e spawn automatico dei bot dopo l'installazione (solo MOD)
dlg.reinforceTitle~Menu rinforzi e spawn automatico dei bot
chk.reinMenu~Aggiungi al menu rinforzi del MOD
lbl.reinGroup~Gruppo menu
lbl.reinDerived~I valori provengono dall'unitset di questa versione del gioco (gamelogic.pak); le versioni non vengono mai mescolate.
lbl.reinOfficialFailed~Impossibile leggere l'unitset ufficiale: {0}
lbl.reinStateOn~Rinforzi: presente in questo MOD
lbl.reinStateOff~Rinforzi: non ancora scritto
grp.bot~Spawn automatico dei bot
chk.bot~Aggiungi alla lista acquisti dei bot
lbl.botClass~Classe bot
lbl.botPriority~Priorità
lbl.botPhase~Fase di acquisto
bot.allPhases~Tutte le fasi
lbl.botHint~Modifica solo la copia MOD dello script bot ufficiale; la cartella del gioco non viene toccata.
lbl.botStateOn~Spawn automatico: presente in questo MOD
lbl.botStateOff~Spawn automatico: non ancora scritto
bot.noScript~Questa versione del gioco non ha uno script acquisti bot (bot.data*.lua) in gamelogic.pak.
bot.sideMissing~La lista acquisti dei bot non ha la fazione «{0}».
bot.phaseMissing~La fase di acquisto {0} non esiste (questa versione ne ha {1}).
msg.botFailed~Invio spawn automatico non riuscito: {0}
rein.addedBoth~Rinforzi e spawn automatico scritti per «{0}».
rein.botRemoved~Unità «{0}» rimossa dallo spawn automatico.
btn.skip~Salta
col.model~DEF (spacchettare prima il pacchetto)

col.file~File
col.size~Dimensione
col.created~Creato
col.modified~Modificato
col.modDir~Cartella MOD
col.modSize~Dimensione MOD
col.enabled~Attivo
col.directory~Cartella
col.group~Gruppo
model.total~Totale: {0}
chk.allGroups~Tutte le cartelle
subtab.weapon~Armamento
subtab.ammo~Munizioni carro
subtab.fire~Dati di tiro
subtab.shell~Proiettili
subtab.tank~Parametri
subtab.inc~Configurazione INC
subtab.texture~Texture
subtab.speed~Velocità
subtab.rotate~Elevazione / velocità di rotazione

subtab.paint~Verniciatura
warn.multiMod~Caricare più MOD insieme di solito crea conflitti. Attiva più MOD solo se sono verniciature o modelli singoli.
armor.front~Frontale
armor.side~Laterale
armor.rear~Retro
armor.top~Tetto
armor.skirt~Attiva gonne
speed.max~Max
speed.normal~Normale
speed.slow~Lenta
speed.track~Cingoli
speed.fuel~Serbatoio
speed.power~Potenza
speed.paint~Verniciatura
stuff.hint~I campi sono attivi solo se la chiave esiste nel file scelto. Il salvataggio sostituisce solo i numeri.
stuff.openAmmo~Apri ammo
stuff.deleteAmmo~Elimina ammo
stuff.caliber~Calibro
stuff.speed~Velocità iniziale
stuff.damage~Danno
stuff.range~Gittata
stuff.rate~Colpi/min
stuff.reload~Ricarica
stuff.restore~Tempo di ripristino
stuff.gravity~Gravità curva
stuff.flight~Velocità di volo
ext.find~Trova
ext.replaceWith~Sostituisci con
ext.findPrev~Cerca su
ext.findNext~Cerca giù
ext.replaceAll~Sostituisci tutto
ext.matchCase~Distingui maiuscole
ext.modify~Modifica
ext.insert~Inserisci
ext.delete~Elimina
ext.replacedCount~{0} sostituzioni.
inc.hint~Suggerimento: se una modifica rompe il MOD, lascia il file vuoto invece di indovinare.
inc.revert~Scarta modifiche
fx.title~FX traiettoria BMP → TGA, solo AS2 3.260
fx.note~Ogni .bmp diventa un .tga 32 bit non compresso accanto. I .tga più recenti vengono saltati.
fx.recursive~Includi sottocartelle
fx.convert~BMP → TGA
fx.folder~Cartella FX
fx.confirm~Convertire i BMP in\n{0}?
fx.converted~{0} file convertiti.
fx.skipped~{0} file saltati.
probe.title~Report struttura pacchetto
btn.search~Cerca
wm.title~Supporti arma
wm.type~Tipo
wm.weapon~Arma
wm.ammo~Munizioni
wm.magazine~Caricatore
wm.muzzle~Bocca
wm.weaponRequired~Il nome dell'arma non può essere vuoto.
wm.countInvalid~La dimensione del caricatore deve essere un intero positivo.
wm.saved~Supporto arma salvato ({0}).
wm.place~Posizione
wm.filling~Caricamento
wm.basic~Cambia con tasto destro

wm.direction~Direzione
wm.gunner~Tiratore
wm.charger~Caricatore
wm.add~Aggiungi
wm.apply~Applica
wm.remove~Rimuovi
wm.placeRequired~Il nome della posizione non può essere vuoto.
wm.confirmRemove~Rimuovere la posizione {0}?
wm.typeAA~Antiaereo
wm.typeHull~Scafo
wm.typeCoax~Coassiale
wm.typeRear~Posteriore
wm.typeLeft~Sinistro
wm.typeRight~Destro
menu.copyDesktop~Copia MOD sul desktop
menu.copyOtherVersion~Copia MOD in un'altra versione…
menu.bmpToTga~Strumento BMP → TGA…
menu.maxDir~Cartella export 3ds Max…
menu.openMaxDir~Apri cartella export 3ds Max
menu.updateFiles~Aggiorna file modello
msg.copyDesktopDone~Copiato in {0}
msg.copyDesktopFailed~Copia non riuscita: {0}
msg.copyOtherPick~Scegli la cartella del gioco (quella con mods).
msg.copyOtherDone~MOD copiato in {0}
msg.copyOtherExists~La destinazione ha già [{0}]. Sovrascrivere?
msg.maxDirSet~Cartella export 3ds Max: {0}
msg.bmpPick~Scegli una cartella con file BMP
msg.bmpDone~{0} convertiti, {1} saltati.
stuff.mass~Massa
stuff.penetration~Penetrazione
stuff.explosive~Esplosivo
stuff.projectileDamage~Danno proiettile
stuff.weight~Peso
stuff.spreading~Dispersione
stuff.detonation~Spessore di detonazione
stuff.revert~Ripristina
stuff.editorTitle~Editor armi e munizioni
stuff.editHint~La tabella è generata dal file selezionato, quindi ogni versione del gioco mostra i propri campi. Il salvataggio sostituisce solo i valori modificati; gli altri byte restano intatti.
stuff.noParams~Nessun parametro modificabile in questo file.
stuff.tab.basic~Base
stuff.tab.numbers~Tutti i numeri
stuff.tab.text~Testo
stuff.tab.flags~Opzioni
stuff.kind.gun~Cannone / arma
stuff.kind.weapon~Arma
stuff.kind.ammo~Munizioni / proiettile
stuff.kind.other~File di parametri
stuff.pattern~Modello
stuff.tags~Tag
stuff.badValue~{0} deve essere un numero o testo semplice senza virgolette.
menu.copyDesktopAll~Copia tutti i MOD sul desktop…
msg.copyAllConfirm~Copiare {0} MOD in una nuova cartella sul desktop?
msg.copyAllNone~Nessun MOD da copiare.
msg.copyAllDone~{0} MOD copiati in {1}
col.type~Tipo
btn.add~Aggiungi
btn.modify~Modifica
btn.mountSave~Salva modifiche
btn.newDir~Nuovo
msg.newDirName~Nome della nuova cartella modello (in resource\entity):
msg.newDirDone~Cartella modello [{0}] creata.
armor.shieldArgs~Parametri gonna
subtab.gun~Parametri cannone
gun.title~Parametri cannone
gun.hint~Legge e scrive il file .stuff del cannone dell'affusto selezionato; gli altri byte restano invariati.
gun.selectHint~Seleziona un affusto sopra per modificare il file del cannone.
gun.current~Cannone: {0}
gun.missing~File del cannone per [{0}] non trovato in questo MOD o nella cartella del gioco.
gun.binary~Questo file del cannone è binario e non può essere modificato graficamente.
gun.more~Altri parametri…
gun.adaptive~Traiettoria curva (adaptive)
gun.automatic~Fuoco automatico
gun.from~origine (from)
gun.desc~Descrizione
gun.caliber~Calibro
gun.mag~Caricatore
gun.fireSound~Suono sparo
gun.reloadSound~Suono ricarica
gun.recharge~Ricarica
gun.recovery~Ritorno
gun.gravity~Gravità
gun.range~Gittata
gun.speed~Velocità
gun.damage~Danno
gun.accuracy~Tabella precisione
gun.penetration~Penetrazione
gun.rate~Cadenza / min
gun.flight~Velocità di volo
inv.item~Oggetto
inv.preset~Preset
inv.size~Dimensione
inv.weight~Peso
inv.hint~Doppio clic su un oggetto per modificarlo; i preset inseriscono una voce inventario completa.
ammo.selectHint~Seleziona un affusto per elencare i proiettili collegati.
ammo.related~Proiettili collegati al calibro [{0}]
tank.turretSpeed~Velocità torretta
tank.gunSpeed~Velocità cannone
tank.limitA~Limite A
tank.limitB~Limite B
inc.newBlock~Nessun blocco per questo modello; il salvataggio lo aggiungerà a {0}
tex.file~File
tex.path~Percorso
tex.hint~Texture referenziate da .def/.mdl e immagini locali nella cartella del modello.
tex.filter~Immagini|*.dds;*.tga;*.bmp;*.png;*.jpg|Tutti i file|*.*
dlg.optionalHint~I dati condivisi sono selezionati per impostazione predefinita: senza di essi le unità del MOD non si caricano. I file del modello vengono sempre installati; deseleziona solo ciò che il gioco possiede già.
paint.install~Installa livrea…
paint.pack~Crea pacchetto livrea…
paint.delete~Elimina livrea
paint.noModel~Seleziona prima un modello.
paint.noFiles~Nessuna immagine di livrea in questa cartella.
paint.installed~{0} file di livrea installati in {1}
paint.packDone~Livrea creata: {0} file → {1}
paint.filter~Pacchetto livrea|*.zip|Tutti i file|*.*
paint.deleteConfirm~Eliminare questo file di livrea? {0}
paint.deleteDone~File di livrea eliminato: {0}
paint.deleteBlocked~Si possono eliminare solo i file nella cartella texture di questo modello. Le texture ufficiali del gioco non vengono mai toccate.
paint.selectFile~Seleziona prima un file di texture nell'elenco.
lbl.unitName~Nome visualizzato
btn.deleteModel~Elimina modello…
msg.deleteModelConfirm~Eliminare solo questo modello? {0} | Vengono rimossi modello, varianti distrutte, texture e voci di menu, bot e nome. Armi, munizioni, suoni e altri modelli condivisi restano.
msg.deleteModelDone~Modello eliminato: {0} ({1} elementi)
msg.deleteModelFailed~Eliminazione non riuscita: {0}
msg.nameFailed~Impossibile scrivere il nome dell'unità: {0}
delete.noFolder~Cartella del modello non trovata: {0}
compat.title~Compatibilità automatica tra versioni
compat.header~Compatibilità automatica ({0})
compat.applied~{0} correzione(i) automatica(he), {1} avviso(i).
compat.noPak~La versione di destinazione non ha resource\gamelogic.pak; la compatibilità automatica non è disponibile.
compat.noOfficial~Impossibile leggere i dati ufficiali della versione di destinazione: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: {1} assente nella versione di destinazione; riga disattivata
compat.removeAttr~{0}: {1} assente nella versione di destinazione; attributo rimosso
compat.removePlace~{0}: {1} assente nella versione di destinazione; slot arma disattivato
compat.warning~avviso: {0}
compat.reportSaved~Report salvato: {0}
compat.installBody~Compatibilità automatica tra versioni applicata: {0}
goh.title~Rinforzi di conquista (Gates of Hell)
goh.intro~Gates of Hell non usa vehicles.set. La riga dell'unità viene clonata dall'elenco conquista e ricerca di questa versione, quindi tutti i parametri restano nativi.
goh.side~Nazione
goh.ref~Unità di riferimento (stessa classe)
goh.refHint~Viene clonata la riga ufficiale dell'unità di riferimento; cambiano solo id e costo.
goh.research~Sblocca nella ricerca conquista
goh.bot~Aggiungi all'elenco acquisti IA (conquest lua)
goh.noPak~gamelogic.pak non trovato; impossibile leggere i dati conquista.
goh.noUnits~Nessun elenco unità conquista trovato per questa nazione.
goh.noResearch~File ricerca non trovato; l'unità viene aggiunta solo all'elenco conquista.
goh.noBot~Script acquisti IA non trovato; voce IA saltata.
goh.done~Unità «{0}» aggiunta all'elenco conquista del MOD.
goh.removed~Unità «{0}» rimossa dall'elenco conquista del MOD.
goh.stateOn~Voce conquista: presente in questo MOD
goh.stateOff~Voce conquista: non ancora scritta
goh.failed~Scrittura voce conquista non riuscita: {0}
compat.groupMapped~Sostituiti con parametri della versione di destinazione ({0}):
compat.groupDropped~Non usati da questa versione, disattivati ({0}):
compat.groupUnused~Non usati dai modelli ufficiali di questa versione, conservati ({0}):
compat.unusedValue~{0}: {1} non esiste in questa versione; lasciato com'è
compat.unusedBlock~{0}: {1} non è usato dai modelli ufficiali di questa versione; lasciato com'è
compat.summary~{0} sostituiti, {1} disattivati, {2} non usati.
compat.dlgTitle~Rapporto di compatibilità
compat.dlgIntro~Destinazione: {0} · campioni DEF ufficiali: {1}. Verde = sostituito con parametri della versione di destinazione; arancione = non usato da questa versione (disattivato); grigio = non usato dai modelli ufficiali (conservato).
compat.noSchema~Nessun entity pak ufficiale trovato; uso dei parametri non verificato.
compat.previewTitle~Verifica di compatibilità (anteprima)
compat.previewNote~Solo anteprima: non viene scritto nulla. I file del modello e compat_report.txt restano invariati.
compat.noDiff~Nessuna differenza: il modello corrisponde già alla versione di destinazione.
compat.notRun~Verifica di compatibilità non eseguita: {0}
compat.catalogError~Dati ufficiali della versione di destinazione: {0}
btn.compatCheck~&Verifica compatibilità
compat.checkTitle~Verifica di compatibilità: {0}
compat.checkDone~{0} verificato: {1} differenza/e.
compat.colFile~File
compat.colLine~Riga
compat.colParam~Parametro
compat.colFrom~Nel modello
compat.colResult~Risultato
compat.resultMap~→ {0} (sostituito)
compat.resultComment~disattivato (non usato)
compat.resultRemove~attributo rimosso
compat.resultUnused~non usato (conservato)
compat.btnSave~Salva rapporto…
compat.btnCopy~Copia
compat.btnClose~Chiudi
compat.copied~Rapporto copiato negli appunti.
compat.saved~Rapporto salvato: {0}
compat.param.include~include
compat.param.macro~macro
compat.param.weapon~arma
compat.param.ammo~munizioni
compat.param.item~oggetto
compat.param.pattern~schema
compat.param.filling~caricamento
compat.param.entity~entità
menu.psd~Genera PSD delle icone
dlg.psdTitle~Genera PSD delle icone
dlg.psdHint~La dimensione viene misurata sul gioco di destinazione: icone già esportate in questo MOD, la cartella interface estratta, il pak ufficiale e poi i valori misurati su questo PC. La libreria di modelli cerca quindi quella dimensione esatta; una dimensione simile non viene mai usata in alternativa e, se non c'è nulla da misurare, la riga spiega il motivo.
psd.role.icon~Icona unità (4 stati)
psd.role.small~Icona piccola (4 stati)
psd.role.portrait~Ritratto (4 stati)
psd.role.structure~Spaccato struttura
psd.role.vehicle~Vista veicolo (body)
psd.col.use~Uso
psd.col.size~Dimensione misurata
psd.col.group~Gruppo modelli
psd.col.state~Stato
psd.state.ready~Pronto
psd.state.readyMany~Pronto — gruppo {0}
psd.source~Misurata da {0}
psd.btn.generate~Genera e apri
psd.btn.copyOnly~Solo copia
psd.btn.openDir~Apri cartella icone
psd.wait~Attesa (s)
psd.err.noRole~Uso dell'icona sconosciuto.
psd.err.noMod~Seleziona prima una cartella MOD.
psd.err.noModel~Seleziona prima un modello.
psd.err.noSize~Impossibile misurare la dimensione reale di {0} in questo gioco.
psd.err.noTemplate~La libreria non ha modelli in {0} — serve per {1}.
psd.err.writeFailed~Copia dei modelli fallita.
psd.err.noEditor~Su questo PC nessun programma è associato ai file .psd.
psd.err.nothingWritten~Nulla è stato scritto.
psd.err.nothingSelected~Seleziona almeno una riga con «Pronto».
psd.roleAbsent~Questo gioco non ha icone {0}.
psd.missing.vehicle~La vista veicolo richiede anche body/turret.ebm e i file damage, non ancora estratti.
psd.library~Libreria modelli: {0} gruppi, {1} file
psd.models~Modelli: {0}
psd.modelsMany~{0} modelli, primo: {1}
psd.busy~Copia dei modelli, apertura dell'editor, attesa e pulizia…
psd.done~Creati {0} PSD, rimossi {1} dopo {2} s. Esporta l'icona finita come TGA con lo stesso nome nella stessa cartella.
psd.noEditor~{0} — i {1} PSD restano nel MOD.
psd.keptFiles~Copiati {0} PSD, cartella {1}
menu.showHide~Mostra / nascondi pannello
msg.panelHidden~Pannello destro nascosto; l'elenco modelli usa tutta la larghezza.
msg.panelShown~Pannello destro di nuovo visibile.
btn.locateFile~Individua file
stuff.searchLabel~Cerca parametri
stuff.searchHits~{0} di {1} visualizzati
btn.packAll~Confeziona tutto…
btn.c.packAll~Confeziona tutto
pack.batchHint~Confeziona i {0} modelli nell'elenco, un pacchetto ciascuno, in questa cartella
busy.packing~Confezionamento di {0}…
busy.writing~Scrittura di {0}…
busy.compressing~Compressione di {0}…
busy.installing~Installazione in {0}…
busy.compat~Correzione dei riferimenti per la versione di destinazione…
busy.cancelling~Annullamento…
msg.packBatchNone~L'elenco è vuoto: nulla da confezionare.
msg.packBatchDone~Confezionati {0} modelli, {1} falliti. Cartella: {2}
msg.packBatchDoneShort~Confezione batch: {0} ok, {1} falliti
msg.packBatchCancelled~Annullato dopo {0} di {1} modelli.
menu.testMissionA~Missione test A (map\1\0.mi)
menu.testMissionB~Missione test B (map\1\99.mi)
msg.testMissionDone~{0} scritto in {1}\nAvvia la mappa «1» nel gioco per provarla.
msg.testMissionBackedUp~Il file precedente è stato salvato come {0}
msg.testMissionShort~Missione test aggiornata: {0} -> {1}
menu.installBatch~Installa più pacchetti…
msg.installBatchPick~Scegli la cartella con i pacchetti .mow_quanolia
msg.installBatchNone~Nessun pacchetto (.mow_quanolia / .mow_bak / zip / 7z / rar) in questa cartella.
msg.installBatchNeedGroup~Prima scegli «Cartella installazione modelli» nella pagina modelli: l'installazione batch mette tutte le unità in quell'unica cartella.
msg.installBatchAsk~Installare {0} pacchetto/i nel MOD {1}, cartella modelli \\{2}? Il materiale condiviso (armi/munizioni/sonori) viene incluso: senza, le unità non si caricano.
msg.installBatchDone~Installati {0} pacchetti, {1} falliti. MOD: {2}
msg.installBatchDoneShort~Installazione batch: {0} ok, {1} falliti
msg.installBatchCancelled~Annullato dopo {0} di {1} pacchetti.
msg.installBatchNoteSuffix~ percorsi corretti
menu.systemInfo~Informazioni di sistema…
dlg.systemInfoTitle~Informazioni di sistema
sysinfo.none~nessuno
sysinfo.app~Programma
sysinfo.env~Ambiente
sysinfo.paths~Percorsi
sysinfo.games~Giochi installati
sysinfo.settings~Impostazioni attuali
sysinfo.protection~Protezione
sysinfo.selftest~Test di compatibilità
sysinfo.verified~Cosa è stato davvero verificato
sysinfo.verifiedBody~Calibrato su dati reali: installazione -> riconfezionamento confrontato byte a byte su 34 pacchetti originali, disposizione di installazione controllata sulla cartella mods effettiva, dimensioni icone misurate dai pak e MOD di AS2/CTA, sintassi della missione test coperta dal 1.mi del gioco e da una missione ufficiale letta da map.pak.\nCoperto solo con campioni sintetici: alcuni rami di mappatura tra versioni, i percorsi di annullamento e continuazione dell'installazione e del confezionamento batch.\nNon verificato in gioco: che un'unità installata si veda e spari — sulla macchina di sviluppo non parte il contesto GPU, quest'ultimo passo spetta a te.
btn.copyAll~Copia tutto
msg.sysInfoCopied~copiato negli appunti
msg.gameDirMissing~La cartella del gioco nelle impostazioni non esiste: {0}  — ricerca di altre installazioni su questo computer…
dlg.preflightTitle~Controllo del MOD prima di giocare
menu.preflight~Controllo del MOD prima di giocare…
preflight.mod~Cartella del MOD
preflight.game~Cartella del gioco
preflight.scanned~File di testo controllati
preflight.clean~Tutto pulito: nulla impedisce l'avvio del gioco.
preflight.found~{0} problema/i; {1} risolvibili automaticamente.
preflight.repair~Ripara il riparabile
preflight.repairConfirm~Verranno riscritti {0} file nel MOD. Accanto a ogni originale resta una copia .bak. Continuare?
preflight.running~Controllo del MOD…
preflight.allFixed~Tutto il riparabile è sistemato; il nuovo controllo è pulito.
preflight.remaining~Restano {0} problemi: quei file vanno aggiunti a mano.
preflight.repairFailed~La riparazione non è stata eseguita.
sysinfo.gamelog~Log del gioco (game.log)
armor.title~Corazza
msg.modelReadFailed~Impossibile leggere questo modello: {0} — {1} (dettagli nella cartella logs)
sysinfo.slowui~Tempi dell'interfaccia di questa sessione
sysinfo.slowHint~Le azioni oltre {0}ms finiscono nel log; i numeri sotto sono questa sessione.
dlg.auditTitle~Test di lettura
menu.auditRead~Test di lettura (tutti i modelli)…
audit.progress~Lettura modello {0} / {1}…
audit.clean~Tutti i {0} modelli sono stati letti senza errori.
audit.found~{0} di {1} modelli non sono leggibili:\r\n
audit.slow~Lenti (oltre 800ms):\r\n{0}
speed.wheel~Ruote
armor.args~Fattore corazza
compat.param.block~parametro
btn.settings~Impostazioni…
ask.packCompress~Comprimere il pacchetto?\n«Sì» mantiene solo uno .zip (più comodo da condividere; questo programma lo installa direttamente).\n«No» mantiene il normale pacchetto .mow_quanolia.
armor.none~Questo def non contiene righe di corazzatura (gli edifici hanno solo un fattore; i valori possono stare in un include / pattern).
stuff.tab.sem~Opzioni
stuff.tab.curve~Curve
stuff.tab.preset~Modifica rapida
stuff.sem.pattern~Tipo di munizione
stuff.sem.keep~(nessuna modifica)
stuff.sem.trace~Effetto tracciante
stuff.sem.tags~Etichette
stuff.flag.cannonCursor~Mirino cannone
stuff.flag.curveGun~Tiro curvo
stuff.flag.lockRange~Gittata fissa
stuff.flag.aimTolerance~Tolleranza di mira
stuff.flag.noView~Proiettile invisibile
stuff.flag.fireEffect~Effetto incendio
stuff.curve.damage~Danno a–e
stuff.curve.projectileDamageTable~Danno del proiettile per distanza
stuff.curve.radiusTable~Dispersione per distanza
stuff.curve.speedTable~Tabella velocità
stuff.curve.spreadTable~Tabella dispersione
stuff.curve.damageTable~Tabella danno
stuff.curve.add~+ Aggiungi punto
stuff.curve.none~Questo file non contiene curve modificabili.
fx.group.particles~Fx particelle (codice effetti)
fx.group.textures~Fx texture (effetti e immagini traccianti)
fx.source~Origine
fx.source.game~pak del gioco
fx.copyToMod~Copia nel MOD
fx.note2~Le voci ufficiali stanno nei pak del gioco e sono in sola lettura: copiale nel MOD per modificarle. Il salvataggio scrive sempre solo nella cartella del MOD.
fx.existsInMod~Il file esiste già nel MOD:\n{0}\nSovrascrivere?
fx.copied~Copiato nel MOD: {0}
fx.savedFx~Salvato: {0}
tex.toLens~Rendi riflettente (envmap)
tex.fromLens~Riporta a normale (bump/simple)
tex.lensNeedMtl~Seleziona prima un file .mtl nell'elenco.
tex.lensConfirm~Materiale di {0}\n{1} → {2}\n\nLa voce bump viene rinominata in mask (e viceversa). Percorsi texture, commenti e codifica restano invariati. Applicare?
tex.lensDone~{0}: materiale {1} → {2}
tex.lensNoChange~{0} ha già questo tipo di materiale.
stuff.preset.pick~Preset
stuff.preset.name~Nome preset
stuff.preset.body~Parametri
stuff.preset.apply~Applica al file
stuff.preset.capture~Prendi dal file attuale
stuff.preset.save~Salva preset
stuff.preset.delete~Elimina preset
stuff.preset.hint~Un parametro per riga: chiave valore… (funziona anche chiave=valore, ; inizia un commento). I preset sono salvati in conn.ini, sezione [快捷修改].
stuff.preset.empty~Il preset non contiene righe di parametro.
stuff.preset.nothing~Niente da cambiare ({0} chiave/chiavi già corrispondono).
stuff.preset.applied~Preset applicato: {0} chiave/chiavi in {1} ({2})
stuff.preset.noKeys~Questo file non contiene nessuna delle chiavi comuni da catturare.
stuff.preset.captured~Catturate {0} chiave/chiavi dal file attuale.
stuff.preset.needName~Inserisci prima un nome per il preset.
stuff.preset.saved~Preset «{0}» salvato.
stuff.preset.confirmDelete~Eliminare il preset «{0}»?
btn.invert~Inverti
btn.notNeeded~Non necessario
btn.selectAll~Seleziona tutto
dlg.optionalTitle~File di output opzionali
label.installGroup~Cartella di installazione del modello (es. tank)
lbl.optionalCount~{0} opzionali
lbl.optionalNone~(nessuno)
lbl.optionalPack~Pacchetto risorse (audio / FX)
lbl.optionalShared~Dati condivisi (cannoni / munizioni / audio)
msg.badModelGroup~La cartella di installazione del modello deve essere un singolo nome di cartella sotto resource\entity (senza unità o separatori di percorso).
msg.gameSelected~{0} — {1}
msg.needModelGroup~Indicare la cartella di installazione del modello (es. tank). Non incollare un percorso completo.
msg.noGamesFound~Nessun gioco installato trovato: installare un gioco oppure usare Sfoglia per sceglierne la cartella.
msg.notAGameDir~Questa cartella non è un gioco riconosciuto della serie Men of War.
msg.packModelFailed~Creazione pacchetto fallita: {0}
msg.packModelSummary~Inclusi: {0} cannoni, {1} proiettili, {2} file di munizioni, {3} audio, {4} file modello/texture.
msg.packModelTitle~Creare pacchetto per il modello selezionato
msg.packNoSelection~Prima selezionare un modello nell'elenco.
pack.modelFilter~Pacchetto MOW|*.mow_quanolia|Tutti i file|*.*
paint.active~Verniciatura
paint.bCreate~Crea
paint.bDelete~Elimina
paint.bExport~Esporta
paint.bImport~Importa
paint.bOpen~Apri
paint.createPrompt~Inserire un numero, ad es. #1, #2, #winter; il # non serve.
paint.createTitle~Crea verniciatura
paint.created~Verniciatura creata: {0} ({1} file)
paint.deleteConfirmVariant~Eliminare la variante di verniciatura #{0}? Quella predefinita non viene mai eliminata.
paint.deleteDefault~La verniciatura predefinita non può essere eliminata.
paint.deleted~Verniciatura eliminata: {0} ({1} file)
paint.exported~{0} file di verniciatura esportati in {1}
paint.hint~Suggerimento: l'immagine di anteprima può essere trascinata direttamente.
paint.importTitle~Scegli la cartella della verniciatura
paint.imported~Verniciatura importata: {0} ({1} file)
paint.noBase~Nella cartella texture del modello non sono state trovate texture di base; impossibile copiare una nuova verniciatura.
paint.noTextureDir~Questo modello non ha una cartella texture: \n{0}
paint.previewDropped~Anteprima aggiornata: {0}
paint.previewFailed~Immagine di anteprima non accettata: {0}
paint.selectVariant~Prima selezionare una verniciatura nell'elenco.
paint.variantDefault~Predefinita
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~Trova
btn.c.rootDir~Radice
btn.c.copyName~Copia
btn.c.rename~Rinomina
btn.c.pack~Pacchetto
btn.c.install~Installa
btn.c.redefineDef~Rigenera
btn.c.reinforce~Rinforzi
btn.c.compatCheck~Compat.
btn.c.deleteModel~Elimina
btn.c.settings~Impost.
label.c.modelRoot~Cartella modelli:
chk.c.allGroups~Tutte
dlg.settingsIcons~Mostra le icone dei modelli nell'elenco
dlg.settingsIconsHint~Le icone vengono dallo 0.jpg / 0.png del modello; vengono decodificate solo le righe visibili, quindi un elenco di decine di migliaia di modelli resta veloce. Disattiva per righe più basse.
msg.renameBadName~Sono ammesse solo lettere latine, cifre, - e _; niente caratteri cinesi, spazi o punti.
msg.renameVariant~Il nome non deve finire in _x o _xx: sono i suffissi delle varianti mimetica e distrutta.
msg.renameSame~Il nuovo nome coincide con quello attuale, non c'è nulla da cambiare.
msg.renameExists~Destino già esistente: {0}
msg.renameOfficial~Un modello ufficiale usa già [{0}]. Continuando si sostituirà il modello ufficiale. Continuare?
msg.renameSummary~{0}: verranno spostati {1} elemento/i di percorso e riscritti {2} file di testo. Continuare?
msg.handoffDone~[{0}] passato a Mow_Player: premi ctrl+V nell'editor per incollare il carro con l'equipaggio.
msg.handoffMissing~Informazioni di passaggio scritte, ma Mow_Player.exe non trovato: {0}
dlg.settingsFont~Carattere dell'interfaccia
dlg.settingsFontSize~Dimensione carattere
dlg.settingsFontHint~Si applica a tutto il programma; alcuni campi a larghezza fissa potrebbero richiedere un riavvio per allinearsi perfettamente.
compat.precheckAsk~{0} riferimento/i non trovati nella versione di destinazione verranno disattivati dopo l'installazione. Installare comunque?
stuff.tab.official~Modello ufficiale
stuff.official.append~Aggiungi a questo file
stuff.official.none~Nessun elenco ufficiale {0} disponibile (gioco non selezionato o pak mancante)
stuff.official.hint~È il file ufficiale della versione di destinazione {0}/{1}; l'aggiunta non sovrascrive il testo esistente.
stuff.official.appended~Ufficiale {0} aggiunto a {1}
msg.maxDirMissing~Cartella di esportazione 3ds Max non impostata o mancante: {0}
msg.syncDone~Aggiornamento completato: {0} file copiati da {1} cartelle di esportazione
");
            // Returns the dictionary that Load has just filled. The caller gets whatever entries
            // Load accepted from the block, including whatever Load did with its blank lines and
            // with a key that appears more than once.
            return d;
        }
    }
}
