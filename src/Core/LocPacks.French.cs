/*
 * Builds the French interface texts as a string-to-string dictionary for the partial LocPacks
 * class, keyed by dotted message ids such as menu.file or msg.installFailed. Fr gets an empty
 * dictionary from New, passes it to Load together with one verbatim text block, and returns that
 * same dictionary. The block holds one entry per line: the key, a tilde, then the text shown to
 * the user. Many texts contain numbered .NET composite-format placeholders such as {0} or {2},
 * which are filled with values when the text is formatted.
 */
using System.Collections.Generic;

namespace TortaNor.Core
{
    internal static partial class LocPacks
    {
        /// <summary>
        /// Each call asks New for a dictionary, fills it from the block below and returns it, so
        /// the French table is built inside this method on every call. To add or change a text,
        /// edit its key~text line in the block. When rewording a text, keep every placeholder index
        /// it already uses. For example, msg.packBatchDone needs {0}, {1} and {2}, which must stay
        /// together in one text.
        /// </summary>
        private static Dictionary<string, string> Fr()
        {
            // D is the only dictionary Fr works on. Load writes into it and the same reference is
            // returned at the end. The steps must therefore run in this order: New, then Load,
            // then return. Returning before Load would hand back only what New produced.
            Dictionary<string, string> D = New();
            // Because the literal is verbatim, backslashes in the texts are kept as typed. For
            // example, <MOD>\resource\… needs no escaping, and a written \n stays a backslash
            // followed by n. A double quote inside the block would have to be doubled, or it ends
            // the literal. The block begins with a line break right after @", and blank lines
            // appear between some entries. In menu captions, & marks the Windows Forms access key,
            // so &Fichier underlines F. The tex.filter, paint.filter and pack.modelFilter texts
            // use the FileDialog.Filter form of pipe-separated pairs, a display name followed by
            // its pattern.
            Load(D, @"
app.title~Mow — empaqueter et installer des modèles
app.subtitle~Outil MOD pour Men of War / World of Tanks
menu.file~&Fichier
menu.importPackage~&Lire un paquet…
menu.exportPackage~&Empaqueter le modèle sélectionné…
menu.openModDir~Ouvrir le dossier &MOD
menu.exit~&Quitter
menu.tools~&Outils
menu.packModel~&Empaqueter le modèle
menu.installModel~&Installer le modèle
menu.deleteModel~&Supprimer le modèle
menu.backupModel~&Sauvegarder le modèle (.mow_bak)
menu.readInc~Lire &INC
menu.launchGame~Lancer le &jeu
menu.launchEditor~Lancer l’&éditeur de cartes
menu.wotPaint~Installer la peinture dans &World of Tanks
menu.wtPaint~Installer la peinture dans War &Thunder
menu.refreshList~&Actualiser la liste
menu.modManager~&Gestion des MOD
menu.editMod~&Modifier le MOD…
menu.view~&Affichage
menu.language~Langue
menu.languageAuto~Auto (langue du système)
menu.settings~Paramètres…
menu.help~Ai&de
menu.about~À propos…
menu.licenses~Licences open source…
menu.openLogs~Ouvrir le dossier des journaux
menu.runSelfTest~Auto-test de compatibilité
menu.compatCheck~&Vérifier la compatibilité (MOD actuel)
list.col.model~Modèle
list.col.file~Fichier
list.col.entries~Entrées
list.col.size~Taille
list.col.status~État
list.col.type~Type
list.col.path~Chemin
status.enabled~Activé
status.disabled~Désactivé
status.installed~Installé
status.unknown~Inconnu
status.gameMod~MOD du jeu
status.package~Paquet
btn.ok~OK
btn.cancel~Annuler
btn.close~Fermer
btn.browse~Parcourir…
btn.pack~Empaqueter
btn.install~Installer
btn.delete~Supprimer
btn.refresh~Actualiser
btn.save~Enregistrer
btn.apply~Appliquer
btn.copyLicense~Copier la mention
btn.openLink~Ouvrir le lien
btn.openFolder~Ouvrir le dossier
group.game~Jeu
group.models~Modèles / paquets
group.mods~MOD de ce jeu
label.gameDir~Dossier du jeu
label.gameVersion~Version détectée
label.modTargetDir~Dossier MOD d’installation
label.exportDir~Dossier d’export / source
label.selectedPackage~Paquet sélectionné
label.entries~Contenu
label.progress~Traitement…
label.hotkey~Raccourci de l’éditeur
label.version~Version
label.quickRepair~Réparation rapide
label.mod~MOD
label.gameExe~Dossier du jeu (exe) :
label.allProfiles~(tous les profils)
label.gameUser~Joueur :
label.modelParams~Paramètres du modèle
label.modelRoot~Dossier du modèle (ex. tank) :
label.detected~Détecté
label.modInfo~Détails du MOD
label.path~Chemin
label.size~Taille
label.source~Dossier source
label.preview~Image d’aperçu (facultatif)
label.package~Paquet
label.installPlan~Fichiers à écrire
label.contents~Contenu
label.entriesCount~{0} entrées, {1}
label.name~Nom
label.modelFolder~Nom du dossier de modèle
label.displayName~Nom affiché
label.enabled~Activé
label.modName~Nom du MOD
label.description~Description
label.minVersion~Version min. du jeu
label.maxVersion~Version max. du jeu
label.fileId~ID du fichier
hint.pasteModHere~Glissez un dossier MOD ici pour le copier dans ce jeu
hint.compressShare~La compression sert au partage ; le .mow_quanolia lui-même reste non compressé
hint.modelRoot~Relatif au dossier MOD sélectionné. Vide = tout le MOD. « Enregistrer » mémorise le dossier.
hint.modRootForModel~Dossier du modèle
dlg.packTitle~Empaqueter le modèle
dlg.packName~Nom du paquet
dlg.packNameHint~Nom du modèle, utilisé comme nom de fichier et en-tête
dlg.packCompress~Compresser aussi pour le partage
dlg.packBackup~Enregistrer comme sauvegarde (.mow_bak)
dlg.packOutDir~Dossier de sortie
dlg.installTitle~Installer le modèle
dlg.installPickFile~Fichier de paquet
dlg.installPickFileHint~.mow_quanolia, .mow_bak, ou zip/7z/rar de l’ancien outil
dlg.installGameHint~Choisissez la version du jeu et le dossier MOD cible
dlg.installTargetHint~Les fichiers vont sous <MOD>\resource\… ; une ligne include est ajoutée à entity.set
dlg.settingsTitle~Paramètres
dlg.settingsLanguage~Langue
dlg.settingsTheme~Apparence
theme.system~Suivre Windows
theme.light~Clair
theme.dark~Sombre
theme.steel~Bleu acier
theme.warm~Sable chaud
dlg.settingsThemeRestart~Apparence enregistrée. Redémarrez l'outil pour l'appliquer.
dlg.settingsProtection~Protection
dlg.settingsOnline~Mise à jour en ligne / vérification d’activation
dlg.settingsOnlineHint~Désactivé par défaut. L’ancien serveur (legacy-update.example) peut ne plus répondre.
dlg.settingsExportDir~Dossier d’export par défaut
dlg.settingsEditorExe~Éditeur de texte externe
dlg.licensesTitle~Licences open source et tierces
dlg.aboutTitle~À propos
dlg.modEditor~Éditeur de MOD
dlg.textEditor~Éditeur de texte
dlg.previewTitle~Choisir l’image d’aperçu
dlg.backupTitle~Sauvegarder le modèle
dlg.backupHint~Enregistre le MOD sélectionné en .mow_bak dans le dossier d’export. Utilisez « Installer un paquet » pour le restaurer.
dlg.settingsHotkey~Raccourci d’insertion de l’éditeur
dlg.settingsCompress~Enregistrer aussi un zip partageable
dlg.settingsBackup~Écrire des sauvegardes .mow_bak
dlg.settingsProtectHint~Le niveau de protection s’appliquera au prochain démarrage.
dlg.modInfoTitle~Modifier mod.info
editor.modLabel~MOD
editor.filter~Filtre
editor.filterHint~Filtrer les fichiers par nom ou extension
editor.tabText~Texte
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~Aperçu
editor.binary~Fichier binaire. Double-cliquez pour l’ouvrir avec le programme système ; l’enregistrement texte est désactivé.
editor.noMod~Aucun MOD dans ce jeu. Créez-en ou importez-en un d’abord.
editor.modMissing~mod.info manquant
editor.incHint~Fichiers include de ce MOD. Le jeu ne les charge qu’après include dans entity.set ; double-cliquez pour modifier.
editor.noPreview~(aucune image d’aperçu)
editor.find~Rechercher
editor.findPrev~Chercher en haut
editor.findNext~Chercher en bas
editor.replace~Remplacer
editor.replaceAll~Tout remplacer
editor.replaceWith~Remplacer par
editor.lines~{0} lignes
type.text~Texte
type.image~Image
type.model~Modèle
type.inc~INC
type.binary~Binaire
type.preview~Aperçu
about.version~Version
about.author~Auteur
about.build~Build
about.description~Conditionne les modèles de véhicules Men of War en .mow_quanolia et les réinstalle dans le jeu ou un dossier MOD. Le format reste compatible octet par octet avec l’outil EPL d’origine.
about.compatibility~Format du paquet
about.compatBody~Lit et écrit les .mow_quanolia / .mow_bak produits par l’outil d’origine.
about.thanksTitle~Remerciements
about.thanks~Merci à tous ceux qui partagent modèles de chars et peintures, ainsi qu’aux communautés des jeux.
about.licenseButton~Licences open source
about.protectionLabel~Protection active
about.website~Site web
lic.header~Mentions tierces et open source
lic.intro~Cette version n’embarque aucun code copyleft. Les textes de licence restent chez leurs composants ; cliquez sur une entrée pour ouvrir la page officielle.
lic.colComponent~Composant
lic.colLicense~Licence
lic.colRole~Utilisation
lic.keptHeader~Utilisé
lic.keptIntro~Uniquement des éléments permissifs ou fournis par l’exécution. Aucun de leurs sources n’est copié ici.
lic.obligationHeader~Obligations de licence
lic.obligationIntro~Ce qu’il faut conserver en redistribuant des modèles ou cet outil.
lic.ourImplementation~Écrit pour ce projet
lic.clickHint~Double-cliquez sur une entrée pour ouvrir sa page de licence dans le navigateur.
lic.gameAssets~Ressources du jeu
lic.gameAssetsNote~Les fichiers Men of War / World of Tanks ne font pas partie de cet outil. Les modèles et peintures appartiennent à leurs auteurs ; respectez leurs autorisations lors du partage.
msg.noGameDir~Choisissez d’abord un dossier de jeu.
msg.notAMowPackage~Ce fichier ne contient pas les marqueurs de conteneur .mow_quanolia.
msg.packSuccess~Empaquetage terminé
msg.packSuccessBody~Le paquet [{0}] est écrit dans {1}. Utilisez cet outil pour l’installer.
msg.backupSuccessBody~La sauvegarde [{0}] est écrite dans {1}. Utilisez cet outil pour la restaurer.
msg.installSuccess~Installation terminée
msg.installSuccessBody~{0} entrées écrites dans {1}
msg.deleteConfirm~Supprimer le modèle [{0}] ?
msg.deleteDone~Modèle supprimé
msg.compressed~Compressé dans {0}
msg.compressSkipped~Compression ignorée
msg.selftestTitle~Auto-test de compatibilité
msg.selftestPass~Les {0} vérifications ont réussi. Réécrire un paquet lu produit un fichier identique octet par octet.
msg.selftestFail~{0} réussies, {1} échouées. Voir la sortie console.
msg.gameDirNotFound~Dossier introuvable : {0}
msg.modNeedsEnabled~Installé. Si le MOD n’apparaît pas, activez [{0}] dans le jeu.
msg.writeFailed~Impossible d’écrire {0}. Vérifiez les droits ou fermez le fichier dans le jeu.
msg.unsupportedArchive~{0} est une archive {1}. Cette version n’inclut pas de décodeur copyleft : installez-le, ou décompressez et ouvrez le .mow_quanolia à l’intérieur.
msg.restartForLanguage~Langue de l’interface changée.
msg.nothingSelected~Sélectionnez d’abord une entrée.
msg.pickFile~Choisir un fichier
msg.confirmOverwrite~{0} existe déjà. Remplacer ?
msg.externalZipMissing~L’en-tête local de l’archive est illisible.
msg.protectionWarn~Attention : {0}
msg.hotkeyRegistered~Raccourci d’éditeur {0} enregistré
msg.hotkeyFailed~Le raccourci d’éditeur {0} est utilisé par un autre programme
msg.insertHint~Sélectionnez le modèle, puis appuyez sur {0} quand l’éditeur de cartes a le focus.
msg.binaryFile~Fichier binaire. Aucun texte à modifier.
msg.fileMissing~Fichier introuvable : {0}
msg.revertConfirm~Abandonner les modifications non enregistrées ?
msg.planConflicts~{0} fichier(s) existent déjà et seront écrasés.
msg.modToggleFailed~Impossible de changer l’état du MOD : {0}
msg.noOptionsFile~options.set introuvable. Lancez le jeu une fois avec ce profil, puis réessayez.
msg.toggleDone~Le MOD [{0}] est maintenant {1}.
msg.packDoneDetail~{0} fichiers, {1}
msg.backupDone~Sauvegarde écrite dans {0}
msg.deleteFailed~Suppression impossible : {0}
msg.paintTitle~Installer la peinture
msg.paintSource~Dossier de peinture
msg.paintTarget~Dossier du jeu
msg.paintName~Nom du dossier de skin
msg.paintHint~Les fichiers gardent leurs chemins relatifs et vont dans res_mods\<version>\ (World of Tanks) ou UserSkins\<nom>\ (War Thunder).
msg.paintDone~{0} fichiers copiés dans {1}
msg.paintFailed~Échec de l’installation de la peinture : {0}
msg.copyDone~Copié dans le presse-papiers.
msg.readFailed~Impossible de lire le paquet : {0}
msg.buildFailed~Échec de l’empaquetage : {0}
msg.installFailed~Échec de l’installation : {0}
msg.needPackage~Choisissez d’abord un fichier de paquet.
msg.needModName~Saisissez ou choisissez un nom de dossier MOD.
msg.noFiles~Aucun fichier de modèle dans le dossier source.
msg.overwriteTitle~Écraser
msg.badName~Saisissez d’abord un nom.
msg.dragCopied~MOD copié dans {0}
msg.modNameEmpty~Saisissez un nom de MOD.
msg.modNameInvalid~Le nom contient des caractères interdits par Windows dans un dossier.
msg.modNameReserved~Ce nom est réservé par Windows.
msg.modExists~Le MOD [{0}] existe déjà.
msg.modCreateTitle~Nouveau MOD
msg.modNameLabel~Nom du dossier / MOD
msg.modCreateDone~MOD [{0}] créé. Ajoutez des fichiers, puis remplissez mod.info et l’aperçu.
msg.modRenameTitle~Renommer le MOD
msg.modRenameDone~MOD renommé en [{0}].
msg.modCopyTitle~Dupliquer le MOD
msg.modCopyDone~MOD copié en [{0}].
msg.modDeleteConfirm~Supprimer le MOD [{0}] ? Il ira à la corbeille et sera retiré de la liste activée.
msg.modDeleteDone~MOD supprimé.
msg.modImportTitle~Importer un dossier MOD
msg.modImportNeedsInfo~Ce dossier n’a pas de mod.info et n’est pas un MOD.
msg.modImportDone~MOD importé dans {0}
msg.dropNoGame~Sélectionnez d’abord une version du jeu, puis déposez l’archive dans la fenêtre.
msg.dropNoMod~Sélectionnez ou créez d’abord un MOD — les fichiers déposés sont installés dans le MOD actuel.
msg.dropUnsupported~Déposez un paquet .mow_quanolia / .mow_bak / .zip / .rar / .7z ou un dossier MOD contenant resource.
msg.dropImportTitle~Importer le dossier MOD ?
msg.dropImportBody~Copier « {0} » dans la version du jeu sélectionnée comme MOD ?
msg.overwriteMod~Le MOD « {0} » existe déjà. Le remplacer entièrement ?
msg.zipModDone~MOD d’archive installé : {0} fichier(s) écrit(s), {1} fichier(s) partagé(s) conservé(s).
msg.modExportTitle~Exporter le MOD vers un dossier
msg.modExportDone~MOD exporté dans {0}
msg.modOverwrite~Le MOD [{0}] existe déjà à destination. Le remplacer ?
msg.selectModFirst~Sélectionnez d’abord un MOD.
msg.fileSaved~{0} enregistré ({1}).
msg.fileReplaced~{0} remplacé.
msg.fileSaveFailed~Impossible d’enregistrer {0} : {1}
msg.fileReadFailed~Impossible d’ouvrir {0} : {1}
msg.discardChanges~Abandonner les modifications non enregistrées de {0} ?
msg.discardInfo~Abandonner les modifications non enregistrées de mod.info ?
msg.infoSaved~mod.info enregistré.
msg.infoNameEmpty~mod.info nécessite un nom.
msg.previewSet~Aperçu défini sur 0.jpg.
msg.previewRemoved~Aperçu supprimé.
msg.previewFailed~Impossible de définir l’aperçu : {0}
msg.fixCreated~{0} créé et sa ligne include insérée.
msg.fixAdded~Ligne include ajoutée à entity.set.
msg.fixAlready~entity.set contient déjà {0}.
msg.deleteFileConfirm~Supprimer {0} ?
msg.deleteFileDone~Fichier supprimé.
msg.filesAdded~{0} fichier(s) ajouté(s).
msg.externalOpenFailed~Impossible d’ouvrir : {0}
msg.refreshed~Liste actualisée.
msg.indexLoading~Lecture de la liste des modèles…
msg.rootSaved~Dossier de modèle enregistré.
msg.newFolderTitle~Nouveau dossier
msg.folderName~Nom du dossier
msg.folderCreated~{0} créé
msg.mdlMissing~Aucun .mdl à côté de ce .def.
msg.maxMissing~Aucun .max à côté de ce modèle.
msg.copyNameTitle~Copier le modèle sous
msg.renameTitle~Renommer le modèle
msg.newBaseName~Nouveau nom de fichier (sans extension)
msg.copyNameDone~Copié en {0}.
msg.renameDone~Renommé en {0}.
msg.redefineNone~Tous les .mdl de ce dossier ont déjà un .def.
msg.redefineDone~{0} créé pour {1} .mdl sans def.
msg.selectionSaved~Liste d’activation écrite dans {0} fichier(s) options.
msg.createInfo~Ce MOD n’a pas de mod.info. Le créer à partir du nom du dossier ?
msg.defBinary~Ce n’est pas un def texte : {0}
msg.noModel2~Aucun modèle sélectionné
msg.propsSaved~Attributs enregistrés ({0}).
msg.propsNoChange~Aucune modification à enregistrer.
status.ready~Prêt
status.protection~Protection
prot.level0~Désactivée
prot.level1~Avertir
prot.level2~Bloquer
common.unknownVersion~(non détectée)
common.none~(aucun)
common.yes~Oui
common.no~Non
common.auto~Auto
common.off~Désactivé
preview.unknown~Non reconnu
tab.models~Modèles
tab.modload~Chargement MOD
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
btn.createEmptyMod~Créer un MOD vide
btn.reload~Recharger
btn.runGame~Lancer le jeu
btn.runEditor~Lancer l’éditeur
btn.new~Nouveau
btn.rename~Renommer
btn.editDef~Modifier Def
btn.editMdl~Modifier Mdl
btn.max~Max
btn.locate~Localiser
btn.rootDir~Dossier racine
btn.copyName~Copier comme…
btn.installModel~Installer le modèle
btn.redefineDef~Régénérer def
btn.saveSelection~Enregistrer la sélection
btn.saveSelectionCount~Enregistrer la sélection ({0})
btn.editInfo~Modifier mod.info
btn.modifyInfo~Modifier mod.info
btn.saveInc~Enregistrer INC
btn.saveProps~Enregistrer les attributs
btn.detect~Détecter
btn.open~Ouvrir
btn.installPackage~Installer un paquet…
btn.packModel~Empaqueter le modèle…
btn.backup~Sauvegarder…
btn.launchGame~Lancer le jeu
btn.launchEditor~Lancer l’éditeur
btn.editMod~Modifier le MOD…
btn.newMod~Nouveau MOD…
btn.importMod~Importer un MOD…
btn.exportMod~Exporter le MOD…
btn.copyMod~Dupliquer…
btn.renameMod~Renommer…
btn.deleteMod~Supprimer le MOD
btn.openModFolder~Ouvrir le dossier
btn.saveText~Enregistrer
btn.revert~Rétablir
btn.openExternal~Ouvrir en externe
btn.replaceFile~Remplacer…
btn.addFiles~Ajouter des fichiers…
btn.deleteFile~Supprimer le fichier
btn.exportFile~Exporter le fichier…
btn.saveInfo~Enregistrer mod.info
btn.edit~Modifier
btn.openIncDir~Ouvrir le dossier INC
btn.openFxDir~Ouvrir le dossier FX
btn.addInclude~Ajouter la ligne include
btn.setPreview~Définir l’image…
btn.remove~Retirer
btn.fixEntity~Réparer entity.set
chk.copy~copy
chk.dev~Mode développeur
btn.reinforce~Renfort…
lbl.reinId~ID d'unité
lbl.reinSide~Camp
lbl.reinCategory~Catégorie
lbl.reinButton~Bouton du menu
lbl.reinLevel~Niveau
lbl.reinCost~Coût
lbl.reinHint~Écrit quanolia_units.set dans le MOD et le rattache à la copie MOD de vehicles.set. Les bots achètent dans le même ensemble d'unités et l'utiliseront automatiquement.
btn.reinAdd~Écrire dans le MOD
btn.reinRemove~Retirer du MOD
rein.injected~L'unité figure déjà dans le menu de renfort de ce MOD.
rein.notInjected~L'unité n'est pas encore dans le menu de renfort de ce MOD.
rein.added~Unité {0} écrite dans le menu de renfort du MOD.
rein.removed~Unité {0} retirée du menu de renfort du MOD.
rein.noMod~Sélectionnez d'abord un dossier MOD.
rein.invalidId~L'ID d'unité {0} contient des caractères interdits.
rein.noGamePak~gamelogic.pak introuvable sous {0}.
rein.noVanillaUnits~Impossible de lire le vehicles.set d'origine depuis gamelogic.pak : {0}
msg.reinFailed~Échec de l'entrée de renfort : {0}
msg.reinInstallFailed~Modèle installé, mais l'entrée de renfort a échoué : {0}
chk.reinforce~Configurer le menu de renfort et l'apparition auto des bots après l'installation (MOD seulement)
dlg.reinforceTitle~Menu de renfort et apparition auto des bots
chk.reinMenu~Ajouter au menu de renfort du MOD
lbl.reinGroup~Groupe de menu
lbl.reinDerived~Les valeurs viennent de l'unitset de cette version du jeu (gamelogic.pak) ; les versions ne sont jamais mélangées.
lbl.reinOfficialFailed~Impossible de lire l'unitset officiel : {0}
lbl.reinStateOn~Renfort : présent dans ce MOD
lbl.reinStateOff~Renfort : pas encore écrit
grp.bot~Apparition auto des bots
chk.bot~Ajouter à la liste d'achat des bots
lbl.botClass~Classe de bot
lbl.botPriority~Priorité
lbl.botPhase~Phase d'achat
bot.allPhases~Toutes les phases
lbl.botHint~Ne modifie que la copie MOD du script de bots officiel ; le dossier du jeu n'est jamais touché.
lbl.botStateOn~Apparition auto : présente dans ce MOD
lbl.botStateOff~Apparition auto : pas encore écrite
bot.noScript~Cette version du jeu n'a pas de script d'achat de bots (bot.data*.lua) dans gamelogic.pak.
bot.sideMissing~La liste d'achat des bots n'a pas de camp « {0} ».
bot.phaseMissing~La phase d'achat {0} n'existe pas (cette version en a {1}).
msg.botFailed~Échec de l'entrée d'apparition auto : {0}
rein.addedBoth~Renfort et apparition auto écrits pour « {0} ».
rein.botRemoved~Unité « {0} » retirée de l'apparition auto.
btn.skip~Ignorer
col.model~DEF (d'abord depaqueter le paquet)

col.file~Fichier
col.size~Taille
col.created~Créé
col.modified~Modifié
col.modDir~Dossier MOD
col.modSize~Taille du MOD
col.enabled~Activé
col.directory~Dossier
col.group~Groupe
model.total~Total : {0}
chk.allGroups~Tous les dossiers
subtab.weapon~Armement
subtab.ammo~Stock de munitions
subtab.fire~Données de tir
subtab.shell~Obus liés
subtab.tank~Paramètres du char
subtab.inc~Configuration INC
subtab.texture~Paramètres de texture
subtab.speed~Vitesse
subtab.rotate~Pointage / vitesse de rotation

subtab.paint~Peinture
warn.multiMod~Charger plusieurs MOD à la fois crée souvent des conflits. N’activez plusieurs MOD que s’il s’agit de peintures ou de modèles isolés.
armor.front~Avant
armor.side~Côté
armor.rear~Arrière
armor.top~Toit
armor.skirt~Activer les jupes
speed.max~Max
speed.normal~Normal
speed.slow~Lent
speed.track~Chenille
speed.fuel~Réservoir
speed.power~Puissance
speed.paint~Peinture
stuff.hint~Les champs ne sont actifs que si la clé existe dans le fichier choisi. L’enregistrement ne remplace que les nombres.
stuff.openAmmo~Ouvrir ammo
stuff.deleteAmmo~Supprimer ammo
stuff.caliber~Calibre
stuff.speed~Vitesse initiale
stuff.damage~Dégâts
stuff.range~Portée
stuff.rate~Tirs/min
stuff.reload~Rechargement
stuff.restore~Temps de restauration
stuff.gravity~Gravité de courbe
stuff.flight~Vitesse de vol
ext.find~Rechercher
ext.replaceWith~Remplacer par
ext.findPrev~Chercher en haut
ext.findNext~Chercher en bas
ext.replaceAll~Tout remplacer
ext.matchCase~Respecter la casse
ext.modify~Modifier
ext.insert~Insérer
ext.delete~Supprimer
ext.replacedCount~{0} remplacement(s).
inc.hint~Conseil : si une modification casse le MOD, laissez le fichier vide plutôt que de deviner.
inc.revert~Abandonner les modifications
fx.title~FX trajectoire BMP → TGA, AS2 3.260 uniquement
fx.note~Chaque .bmp devient un .tga 32 bits non compressé à côté. Les .tga plus récents sont ignorés.
fx.recursive~Inclure les sous-dossiers
fx.convert~BMP → TGA
fx.folder~Dossier FX
fx.confirm~Convertir les BMP de\n{0} ?
fx.converted~{0} fichier(s) converti(s).
fx.skipped~{0} fichier(s) ignoré(s).
probe.title~Rapport de structure du paquet
btn.search~Rechercher
wm.title~Supports d'arme
wm.type~Type
wm.weapon~Arme
wm.ammo~Munition
wm.magazine~Chargeur
wm.muzzle~Bouche
wm.weaponRequired~Le nom de l'arme ne peut pas être vide.
wm.countInvalid~La taille du chargeur doit être un entier positif.
wm.saved~Support d'arme enregistré ({0}).
wm.place~Emplacement
wm.filling~Chargement
wm.basic~Changer par clic droit

wm.direction~Direction
wm.gunner~Tireur
wm.charger~Chargeur
wm.add~Ajouter
wm.apply~Appliquer
wm.remove~Supprimer
wm.placeRequired~Le nom de l'emplacement ne peut pas être vide.
wm.confirmRemove~Supprimer l'emplacement {0} ?
wm.typeAA~Antiaérien
wm.typeHull~Caisse
wm.typeCoax~Coaxial
wm.typeRear~Arrière
wm.typeLeft~Gauche
wm.typeRight~Droite
menu.copyDesktop~Copier le MOD sur le bureau
menu.copyOtherVersion~Copier le MOD vers une autre version…
menu.bmpToTga~Outil BMP → TGA…
menu.maxDir~Dossier d'export 3ds Max…
menu.openMaxDir~Ouvrir le dossier d'export 3ds Max
menu.updateFiles~Actualiser les fichiers de modèle
msg.copyDesktopDone~Copié vers {0}
msg.copyDesktopFailed~Échec de la copie : {0}
msg.copyOtherPick~Choisissez le dossier du jeu (contenant mods).
msg.copyOtherDone~MOD copié vers {0}
msg.copyOtherExists~La cible contient déjà [{0}]. Remplacer ?
msg.maxDirSet~Dossier d'export 3ds Max : {0}
msg.bmpPick~Choisir un dossier contenant des BMP
msg.bmpDone~{0} converti(s), {1} ignoré(s).
stuff.mass~Masse
stuff.penetration~Perforation
stuff.explosive~Explosif
stuff.projectileDamage~Dégâts du projectile
stuff.weight~Poids
stuff.spreading~Dispersion
stuff.detonation~Épaisseur de détonation
stuff.revert~Rétablir
stuff.editorTitle~Éditeur d'armes et munitions
stuff.editHint~Le tableau est généré à partir du fichier sélectionné : chaque version du jeu affiche ses propres champs. L'enregistrement ne remplace que les valeurs modifiées, les autres octets restent intacts.
stuff.noParams~Aucun paramètre modifiable dans ce fichier.
stuff.tab.basic~Bases
stuff.tab.numbers~Tous les nombres
stuff.tab.text~Texte
stuff.tab.flags~Options
stuff.kind.gun~Canon / arme
stuff.kind.weapon~Arme
stuff.kind.ammo~Munitions / obus
stuff.kind.other~Fichier de paramètres
stuff.pattern~Modèle
stuff.tags~Balises
stuff.badValue~{0} doit être un nombre ou du texte simple sans guillemets.
menu.copyDesktopAll~Copier tous les MOD sur le bureau…
msg.copyAllConfirm~Copier {0} MOD vers un nouveau dossier sur le bureau ?
msg.copyAllNone~Aucun MOD à copier.
msg.copyAllDone~{0} MOD copié(s) vers {1}
col.type~Type
btn.add~Ajouter
btn.modify~Modifier
btn.mountSave~Enregistrer
btn.newDir~Nouveau
msg.newDirName~Nom du nouveau dossier de modèle (sous resource\entity) :
msg.newDirDone~Dossier de modèle [{0}] créé.
armor.shieldArgs~Paramètres de jupe
subtab.gun~Paramètres du canon
gun.title~Paramètres du canon
gun.hint~Lit et écrit le fichier .stuff du canon de l'affût sélectionné ; les autres octets restent intacts.
gun.selectHint~Sélectionnez un affût d'arme ci-dessus pour modifier son fichier canon.
gun.current~Canon : {0}
gun.missing~Fichier canon de [{0}] introuvable dans ce MOD ou le dossier du jeu.
gun.binary~Ce fichier canon est binaire et ne peut pas être modifié graphiquement.
gun.more~Autres paramètres…
gun.adaptive~Trajectoire courbe (adaptive)
gun.automatic~Tir automatique
gun.from~source (from)
gun.desc~Description
gun.caliber~Calibre
gun.mag~Chargeur
gun.fireSound~Son de tir
gun.reloadSound~Son de rechargement
gun.recharge~Rechargement
gun.recovery~Retour
gun.gravity~Gravité
gun.range~Portée
gun.speed~Vitesse
gun.damage~Dégâts
gun.accuracy~Table de précision
gun.penetration~Pénétration
gun.rate~Cadence / min
gun.flight~Vitesse de vol
inv.item~Objet
inv.preset~Préréglage
inv.size~Taille
inv.weight~Poids
inv.hint~Double-cliquez sur un objet pour le modifier ; les préréglages insèrent une entrée d'inventaire complète.
ammo.selectHint~Sélectionnez un affût pour lister ses obus liés.
ammo.related~Obus liés au calibre [{0}]
tank.turretSpeed~Vitesse de tourelle
tank.gunSpeed~Vitesse du canon
tank.limitA~Limite A
tank.limitB~Limite B
inc.newBlock~Aucun bloc pour ce modèle ; l'enregistrement l'ajoutera à {0}
tex.file~Fichier
tex.path~Chemin
tex.hint~Textures référencées par .def/.mdl et images locales du dossier du modèle.
tex.filter~Images|*.dds;*.tga;*.bmp;*.png;*.jpg|Tous les fichiers|*.*
dlg.optionalHint~Les données partagées sont cochées par défaut : sans elles, les unités du MOD ne se chargent pas. Les fichiers du modèle sont toujours installés ; décochez seulement ce que le jeu possède déjà.
paint.install~Installer une peinture…
paint.pack~Empaqueter la peinture…
paint.delete~Supprimer la peinture
paint.noModel~Sélectionnez d'abord un modèle.
paint.noFiles~Aucune image de peinture dans ce dossier.
paint.installed~{0} fichiers de peinture installés dans {1}
paint.packDone~Peinture empaquetée : {0} fichiers → {1}
paint.filter~Paquet de peinture|*.zip|Tous les fichiers|*.*
paint.deleteConfirm~Supprimer ce fichier de peinture ? {0}
paint.deleteDone~Fichier de peinture supprimé : {0}
paint.deleteBlocked~Seuls les fichiers du dossier de textures de ce modèle peuvent être supprimés. Les textures officielles du jeu ne sont jamais touchées.
paint.selectFile~Sélectionnez d'abord un fichier de texture dans la liste.
lbl.unitName~Nom affiché
btn.deleteModel~Supprimer le modèle…
msg.deleteModelConfirm~Supprimer uniquement ce modèle ? {0} | Le modèle, ses variantes détruites, ses textures et ses entrées de menu, bot et nom sont retirés. Les armes, munitions, sons et autres modèles partagés sont conservés.
msg.deleteModelDone~Modèle supprimé : {0} ({1} éléments)
msg.deleteModelFailed~Échec de la suppression : {0}
msg.nameFailed~Impossible d'écrire le nom de l'unité : {0}
delete.noFolder~Dossier du modèle introuvable : {0}
compat.title~Compatibilité automatique entre versions
compat.header~Compatibilité automatique ({0})
compat.applied~{0} correction(s) automatique(s), {1} avertissement(s).
compat.noPak~La version cible n'a pas de resource\gamelogic.pak ; la compatibilité automatique est indisponible.
compat.noOfficial~Impossible de lire les données officielles de la version cible : {0}
compat.mapName~{0} : {1} → {2}
compat.comment~{0} : {1} absent de la version cible ; ligne désactivée
compat.removeAttr~{0} : {1} absent de la version cible ; attribut supprimé
compat.removePlace~{0} : {1} absent de la version cible ; emplacement d'arme désactivé
compat.warning~avertissement : {0}
compat.reportSaved~Rapport enregistré : {0}
compat.installBody~Compatibilité automatique appliquée : {0}
goh.title~Renfort de conquête (Gates of Hell)
goh.intro~Gates of Hell n'utilise pas vehicles.set. La ligne d'unité est clonée depuis la liste de conquête et de recherche de cette version, tous les paramètres restent donc natifs.
goh.side~Nation
goh.ref~Unité de référence (même classe)
goh.refHint~La ligne officielle de l'unité de référence est clonée ; seuls l'id et le coût changent.
goh.research~Débloquer dans la recherche de conquête
goh.bot~Ajouter à la liste d'achat de l'IA (conquest lua)
goh.noPak~gamelogic.pak introuvable ; les données de conquête ne peuvent pas être lues.
goh.noUnits~Aucune liste d'unités de conquête trouvée pour cette nation.
goh.noResearch~Fichier de recherche introuvable ; l'unité est seulement ajoutée à la liste de conquête.
goh.noBot~Script d'achat de l'IA introuvable ; entrée IA ignorée.
goh.done~Unité « {0} » ajoutée à la liste de conquête du MOD.
goh.removed~Unité « {0} » retirée de la liste de conquête du MOD.
goh.stateOn~Entrée de conquête : présente dans ce MOD
goh.stateOff~Entrée de conquête : pas encore écrite
goh.failed~Échec de l'entrée de conquête : {0}
compat.groupMapped~Remplacés par les paramètres de la version cible ({0}) :
compat.groupDropped~Non utilisés par cette version, désactivés ({0}) :
compat.groupUnused~Non utilisés par les modèles officiels de cette version, conservés ({0}) :
compat.unusedValue~{0} : {1} absent de cette version ; conservé tel quel
compat.unusedBlock~{0} : {1} non utilisé par les modèles officiels de cette version ; conservé tel quel
compat.summary~{0} remplacé(s), {1} désactivé(s), {2} non utilisé(s).
compat.dlgTitle~Rapport de compatibilité
compat.dlgIntro~Cible : {0} · échantillons DEF officiels : {1}. Vert = remplacé par les paramètres de la version cible ; orange = non utilisé par cette version (désactivé) ; gris = non utilisé par les modèles officiels (conservé).
compat.noSchema~Aucun entity pak officiel trouvé ; l'usage des paramètres n'a pas été vérifié.
compat.previewTitle~Vérification de compatibilité (aperçu)
compat.previewNote~Aperçu uniquement : rien n'est écrit. Les fichiers du modèle et compat_report.txt restent inchangés.
compat.noDiff~Aucune différence : le modèle correspond déjà à la version cible.
compat.notRun~La vérification de compatibilité n'a pas été exécutée : {0}
compat.catalogError~Données officielles de la version cible : {0}
btn.compatCheck~&Vérifier la compatibilité
compat.checkTitle~Vérification de compatibilité : {0}
compat.checkDone~{0} vérifié : {1} différence(s).
compat.colFile~Fichier
compat.colLine~Ligne
compat.colParam~Paramètre
compat.colFrom~Dans le modèle
compat.colResult~Résultat
compat.resultMap~→ {0} (remplacé)
compat.resultComment~désactivé (non utilisé)
compat.resultRemove~attribut supprimé
compat.resultUnused~non utilisé (conservé)
compat.btnSave~Enregistrer le rapport…
compat.btnCopy~Copier
compat.btnClose~Fermer
compat.copied~Rapport copié dans le presse-papiers.
compat.saved~Rapport enregistré : {0}
compat.param.include~include
compat.param.macro~macro
compat.param.weapon~arme
compat.param.ammo~munitions
compat.param.item~objet
compat.param.pattern~schéma
compat.param.filling~chargement
compat.param.entity~entité
menu.psd~Générer les PSD d'icônes
dlg.psdTitle~Générer les PSD d'icônes
dlg.psdHint~La taille est mesurée sur le jeu cible lui-même : icônes déjà exportées dans le MOD, dossier interface dépaqueté, pak officiel, puis les valeurs mesurées sur ce PC. La bibliothèque de modèles cherche ensuite cette taille exacte ; une taille proche n'est jamais substituée, et si rien n'est mesurable, la ligne explique pourquoi.
psd.role.icon~Icône d'unité (4 états)
psd.role.small~Petite icône (4 états)
psd.role.portrait~Portrait (4 états)
psd.role.structure~Schéma de structure
psd.role.vehicle~Vue du véhicule (body)
psd.col.use~Usage
psd.col.size~Taille mesurée
psd.col.group~Groupe de modèles
psd.col.state~État
psd.state.ready~Prêt
psd.state.readyMany~Prêt — groupe {0}
psd.source~Mesuré sur {0}
psd.btn.generate~Générer et ouvrir
psd.btn.copyOnly~Copier seulement
psd.btn.openDir~Ouvrir le dossier d'icônes
psd.wait~Attente (s)
psd.err.noRole~Usage d'icône inconnu.
psd.err.noMod~Choisissez d'abord un dossier MOD.
psd.err.noModel~Choisissez d'abord un modèle.
psd.err.noSize~Impossible de mesurer la taille réelle de {0} dans ce jeu.
psd.err.noTemplate~La bibliothèque n'a pas de modèle en {0} — nécessaire pour {1}.
psd.err.writeFailed~Échec de la copie des modèles.
psd.err.noEditor~Aucun programme n'est associé aux fichiers .psd sur ce PC.
psd.err.nothingWritten~Rien n'a été écrit.
psd.err.nothingSelected~Cochez au moins une ligne indiquant « Prêt ».
psd.roleAbsent~Ce jeu n'a pas d'icônes {0}.
psd.missing.vehicle~La vue du véhicule exige aussi body/turret.ebm et les fichiers damage, qui n'ont pas été extraits.
psd.library~Bibliothèque de modèles : {0} groupe(s), {1} fichier(s)
psd.models~Modèle(s) : {0}
psd.modelsMany~{0} modèles, premier : {1}
psd.busy~Copie des modèles, ouverture de l'éditeur, attente puis nettoyage…
psd.done~{0} PSD créés, {1} supprimés après {2} s. Exportez l'icône finie en TGA du même nom dans ce dossier.
psd.noEditor~{0} — les {1} PSD restent dans le MOD.
psd.keptFiles~{0} PSD copiés, dossier {1}
menu.showHide~Afficher / masquer le panneau
msg.panelHidden~Panneau de droite masqué, la liste des modèles occupe toute la largeur.
msg.panelShown~Panneau de droite de nouveau affiché.
btn.locateFile~Localiser le fichier
stuff.searchLabel~Rechercher les paramètres
stuff.searchHits~{0} sur {1} affichés
btn.packAll~Tout empaqueter…
btn.c.packAll~Tout empaqueter
pack.batchHint~Empaqueter les {0} modèles de la liste, un paquet chacun, dans ce dossier
busy.packing~Empaquetage de {0}…
busy.writing~Écriture de {0}…
busy.compressing~Compression de {0}…
busy.installing~Installation dans {0}…
busy.compat~Correction des références pour la version cible…
busy.cancelling~Annulation…
msg.packBatchNone~La liste est vide : rien à empaqueter.
msg.packBatchDone~{0} modèle(s) empaqueté(s), {1} échec(s). Dossier : {2}
msg.packBatchDoneShort~Empaquetage par lot : {0} OK, {1} échoué(s)
msg.packBatchCancelled~Annulé après {0} sur {1} modèle(s).
menu.testMissionA~Mission test A (map\1\0.mi)
menu.testMissionB~Mission test B (map\1\99.mi)
msg.testMissionDone~{0} écrit dans {1}\nLancez la carte «1» en jeu pour l'essayer.
msg.testMissionBackedUp~L'ancien fichier a été conservé en {0}
msg.testMissionShort~Mission test mise à jour : {0} -> {1}
menu.installBatch~Installer plusieurs paquets…
msg.installBatchPick~Choisis le dossier contenant les paquets .mow_quanolia
msg.installBatchNone~Aucun paquet (.mow_quanolia / .mow_bak / zip / 7z / rar) dans ce dossier.
msg.installBatchNeedGroup~Choisis d'abord le « dossier d'installation des modèles » sur la page modèles : l'installation par lot met toutes les unités dans ce seul dossier.
msg.installBatchAsk~Installer {0} paquet(s) dans le MOD {1}, dossier modèles \\{2} ? Le matériel partagé (armes/munitions/sons) est inclus ; sans lui les unités ne se chargent pas.
msg.installBatchDone~{0} paquet(s) installé(s), {1} échec(s). MOD : {2}
msg.installBatchDoneShort~Installation par lot : {0} OK, {1} échoué(s)
msg.installBatchCancelled~Annulé après {0} sur {1} paquet(s).
msg.installBatchNoteSuffix~ chemins corrigés
menu.systemInfo~Informations système…
dlg.systemInfoTitle~Informations système
sysinfo.none~aucune
sysinfo.app~Programme
sysinfo.env~Environnement
sysinfo.paths~Chemins
sysinfo.games~Jeux installés
sysinfo.settings~Réglages actuels
sysinfo.protection~Protection
sysinfo.selftest~Test de compatibilité
sysinfo.verified~Ce qui a vraiment été vérifié
sysinfo.verifiedBody~Calé sur des données réelles : installation -> rempaquetage comparé octet par octet sur 34 paquets d'origine, disposition d'installation contrôlée contre le vrai dossier mods, tailles d'icônes mesurées dans les paks et MOD de AS2/CTA, syntaxe de mission test reprise du 1.mi du jeu et d'une mission officielle lue dans map.pak.\nCouvert seulement par des échantillons synthétiques : quelques branches de correspondance entre versions, les chemins d'annulation et de continuation de l'installation et de l'empaquetage par lot.\nNon vérifié en jeu : qu'une unité installée s'affiche et tire bien — la machine de développement ne lance pas de contexte GPU, cette dernière étape vous revient.
btn.copyAll~Tout copier
msg.sysInfoCopied~copié dans le presse-papiers
msg.gameDirMissing~Le dossier du jeu indiqué dans les réglages n'existe pas : {0}  — recherche d'autres installations sur cette machine…
dlg.preflightTitle~Contrôle du MOD avant de jouer
menu.preflight~Contrôle du MOD avant de jouer…
preflight.mod~Dossier du MOD
preflight.game~Dossier du jeu
preflight.scanned~Fichiers texte contrôlés
preflight.clean~Rien à signaler : rien n'empêche le jeu de démarrer.
preflight.found~{0} problème(s) ; {1} corrigeable(s) automatiquement.
preflight.repair~Corriger le réparable
preflight.repairConfirm~{0} fichier(s) du MOD seront réécrits. Une copie .bak reste à côté de chaque original. Continuer ?
preflight.running~Contrôle du MOD…
preflight.allFixed~Les problèmes réparables sont corrigés ; le nouveau contrôle est propre.
preflight.remaining~Il reste {0} problème(s) : ces fichiers doivent être ajoutés à la main.
preflight.repairFailed~La réparation n'a pas été exécutée.
sysinfo.gamelog~Journal du jeu (game.log)
armor.title~Blindage
msg.modelReadFailed~Impossible de lire ce modèle : {0} — {1} (détails dans le dossier logs)
sysinfo.slowui~Temps d'interface de cette session
sysinfo.slowHint~Les actions de plus de {0}ms vont dans le journal ; les chiffres ci-dessous sont cette session.
dlg.auditTitle~Test de lecture
menu.auditRead~Test de lecture (tous les modèles)…
audit.progress~Lecture du modèle {0} / {1}…
audit.clean~Les {0} modèles se sont lus sans erreur.
audit.found~{0} modèle(s) sur {1} n'ont pas pu être lus :\r\n
audit.slow~Lents (plus de 800ms) :\r\n{0}
speed.wheel~Roues
armor.args~Facteur de blindage
compat.param.block~paramètre
btn.settings~Paramètres…
ask.packCompress~Compresser le paquet ?\n« Oui » ne garde qu'un .zip (plus simple à partager, ce logiciel l'installe directement).\n« Non » garde le paquet .mow_quanolia normal.
armor.none~Ce def ne contient aucune ligne de blindage (les bâtiments n'ont qu'un coefficient ; les valeurs peuvent être dans un include / pattern).
stuff.tab.sem~Options
stuff.tab.curve~Courbes
stuff.tab.preset~Modification rapide
stuff.sem.pattern~Type de munition
stuff.sem.keep~(aucun changement)
stuff.sem.trace~Effet de traceur
stuff.sem.tags~Marqueurs
stuff.flag.cannonCursor~Curseur de canon
stuff.flag.curveGun~Tir courbe
stuff.flag.lockRange~Portée verrouillée
stuff.flag.aimTolerance~Tolérance de visée
stuff.flag.noView~Obus invisible
stuff.flag.fireEffect~Effet d'incendie
stuff.curve.damage~Dégâts a–e
stuff.curve.projectileDamageTable~Dégâts de projectile selon la distance
stuff.curve.radiusTable~Dispersion selon la distance
stuff.curve.speedTable~Table de vitesse
stuff.curve.spreadTable~Table de dispersion
stuff.curve.damageTable~Table de dégâts
stuff.curve.add~+ Ajouter un point
stuff.curve.none~Ce fichier ne contient aucune courbe modifiable.
fx.group.particles~Fx particules (code d'effet)
fx.group.textures~Fx textures (effets et traceurs)
fx.source~Source
fx.source.game~pak du jeu
fx.copyToMod~Copier dans le MOD
fx.note2~Les entrées officielles sont dans les pak du jeu et sont en lecture seule : copiez-les dans le MOD pour les modifier. L'enregistrement se fait toujours dans le dossier MOD uniquement.
fx.existsInMod~Ce fichier existe déjà dans le MOD :\n{0}\nÉcraser ?
fx.copied~Copié dans le MOD : {0}
fx.savedFx~Enregistré : {0}
tex.toLens~Rendre réfléchissant (envmap)
tex.fromLens~Revenir au normal (bump/simple)
tex.lensNeedMtl~Choisissez d'abord un fichier .mtl dans la liste.
tex.lensConfirm~Matériau de {0}\n{1} → {2}\n\nL'entrée bump est renommée en mask (et inversement). Les chemins de textures, les commentaires et l'encodage restent intacts. Appliquer ?
tex.lensDone~{0} : matériau {1} → {2}
tex.lensNoChange~{0} a déjà ce type de matériau.
stuff.preset.pick~Préréglage
stuff.preset.name~Nom du préréglage
stuff.preset.body~Paramètres
stuff.preset.apply~Appliquer au fichier
stuff.preset.capture~Reprendre depuis le fichier actuel
stuff.preset.save~Enregistrer le préréglage
stuff.preset.delete~Supprimer le préréglage
stuff.preset.hint~Un paramètre par ligne : clé valeur… (clé=valeur fonctionne aussi, ; commence un commentaire). Les préréglages sont stockés dans conn.ini, section [快捷修改].
stuff.preset.empty~Le préréglage ne contient aucune ligne de paramètre.
stuff.preset.nothing~Rien à modifier ({0} clé(s) déjà identique(s)).
stuff.preset.applied~Préréglage appliqué : {0} clé(s) dans {1} ({2})
stuff.preset.noKeys~Ce fichier ne contient aucune des clés courantes à reprendre.
stuff.preset.captured~{0} clé(s) reprise(s) depuis le fichier actuel.
stuff.preset.needName~Saisissez d'abord un nom de préréglage.
stuff.preset.saved~Préréglage « {0} » enregistré.
stuff.preset.confirmDelete~Supprimer le préréglage « {0} » ?
btn.invert~Inverser
btn.notNeeded~Non nécessaire
btn.selectAll~Tout sélectionner
dlg.optionalTitle~Fichiers de sortie optionnels
label.installGroup~Dossier d'installation du modèle (ex. tank)
lbl.optionalCount~{0} optionnel(s)
lbl.optionalNone~(aucun)
lbl.optionalPack~Paquet de ressources (sons / FX)
lbl.optionalShared~Données communes (canons / munitions / sons)
msg.badModelGroup~Le dossier d'installation du modèle doit être un seul nom de dossier sous resource\entity (sans lecteur ni séparateur de chemin).
msg.gameSelected~{0} — {1}
msg.needModelGroup~Indiquez le dossier d'installation du modèle (ex. tank). Ne collez pas un chemin complet.
msg.noGamesFound~Aucun jeu installé trouvé — installez un jeu ou cliquez sur Parcourir pour choisir son dossier.
msg.notAGameDir~Ce dossier n'est pas un jeu reconnu de la série Men of War.
msg.packModelFailed~Échec de l'emballage : {0}
msg.packModelSummary~Emballé : {0} canon(s), {1} obus, {2} fichier(s) de munition, {3} son(s), {4} fichier(s) modèle/textures.
msg.packModelTitle~Emballer le modèle sélectionné
msg.packNoSelection~Choisissez d'abord un modèle dans la liste.
pack.modelFilter~Paquet MOW|*.mow_quanolia|Tous les fichiers|*.*
paint.active~Peinture
paint.bCreate~Créer
paint.bDelete~Supprimer
paint.bExport~Exporter
paint.bImport~Importer
paint.bOpen~Ouvrir
paint.createPrompt~Saisissez un numéro, par ex. #1, #2, #winter — le # n'est pas nécessaire.
paint.createTitle~Créer une peinture
paint.created~Peinture créée : {0} ({1} fichiers)
paint.deleteConfirmVariant~Supprimer la variante de peinture #{0} ? La peinture par défaut n'est jamais supprimée.
paint.deleteDefault~La peinture par défaut ne peut pas être supprimée.
paint.deleted~Peinture supprimée : {0} ({1} fichiers)
paint.exported~{0} fichier(s) de peinture exportés vers {1}
paint.hint~Astuce : l'image d'aperçu peut être glissée directement.
paint.importTitle~Choisir le dossier de peinture
paint.imported~Peinture importée : {0} ({1} fichiers)
paint.noBase~Aucune texture de base trouvée dans le dossier de textures du modèle ; impossible de copier une nouvelle peinture.
paint.noTextureDir~Ce modèle n'a pas de dossier de textures : \n{0}
paint.previewDropped~Aperçu mis à jour : {0}
paint.previewFailed~Image d'aperçu non acceptée : {0}
paint.selectVariant~Choisissez d'abord une peinture dans la liste.
paint.variantDefault~Par défaut
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~Localiser
btn.c.rootDir~Racine
btn.c.copyName~Copier
btn.c.rename~Renommer
btn.c.pack~Empaq.
btn.c.install~Installer
btn.c.redefineDef~Régén. def
btn.c.reinforce~Renfort
btn.c.compatCheck~Compat.
btn.c.deleteModel~Supprimer
btn.c.settings~Paramètres
label.c.modelRoot~Dossier modèle :
chk.c.allGroups~Tous
dlg.settingsIcons~Afficher les icônes des modèles dans la liste
dlg.settingsIconsHint~Les icônes proviennent du 0.jpg / 0.png du modèle ; seules les lignes visibles sont décodées, une liste de dizaines de milliers de modèles reste fluide. Désactivez pour des lignes plus basses.
msg.renameBadName~Seuls les lettres latines, chiffres, - et _ sont autorisés ; pas de caractères chinois, d'espaces ni de points.
msg.renameVariant~Le nom ne doit pas finir par _x ou _xx : ce sont les suffixes des variantes de camouflage et de destruction.
msg.renameSame~Le nouveau nom est identique à l'actuel, rien à modifier.
msg.renameExists~La cible existe déjà : {0}
msg.renameOfficial~Un modèle officiel utilise déjà [{0}]. Continuer remplacera le modèle officiel. Continuer ?
msg.renameSummary~{0} : {1} élément(s) de chemin seront déplacés et {2} fichier(s) texte réécrits. Continuer ?
msg.handoffDone~[{0}] transmis à Mow_Player - appuyez sur ctrl+V dans l'éditeur pour coller le char avec son équipage.
msg.handoffMissing~Informations de transmission écrites, mais Mow_Player.exe est introuvable : {0}
dlg.settingsFont~Police de l'interface
dlg.settingsFontSize~Taille de police
dlg.settingsFontHint~S'applique à tout le programme ; certains champs de largeur fixe peuvent nécessiter un redémarrage pour s'aligner parfaitement.
compat.precheckAsk~{0} référence(s) introuvable(s) dans la version cible seront désactivées après installation. Installer quand même ?
stuff.tab.official~Modèle officiel
stuff.official.append~Ajouter à ce fichier
stuff.official.none~Aucune liste officielle {0} disponible (jeu non sélectionné ou pak manquant)
stuff.official.hint~C'est le fichier officiel de la version cible {0}/{1} ; l'ajout n'écrase pas le texte existant.
stuff.official.appended~Officiel {0} ajouté à {1}
msg.maxDirMissing~Dossier d'export 3ds Max non défini ou absent : {0}
msg.syncDone~Mise à jour terminée : {0} fichier(s) copié(s) depuis {1} dossier(s) d'export
");
            // Returns the dictionary Load was given. Fr itself adds and removes no entries, so
            // every French text comes from the block above.
            return D;
        }
    }
}
