/*
 * Builds the Spanish lookup table as one method of the static partial class LocPacks. Es asks New
 * for a dictionary, passes it to Load together with one large verbatim text block, and returns the
 * same dictionary once Load has filled it. All of the data sits in that block, one entry per line
 * in the form key~text, so adding or changing a text means editing a line inside the literal
 * rather than writing code. The three calls must stay in this order, because Load works on the
 * dictionary that New returned and the return hands back that same object.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TortaNor.Core
{
	internal static partial class LocPacks
	{
		/// <summary>
		/// Takes no arguments and works in three steps, so its result depends only on the text
		/// block below and on what New and Load do. A second call runs New and Load again rather
		/// than reusing an earlier table. Because it is private, only members of LocPacks can call
		/// it, including members declared in its other partial parts. Several texts carry numbered
		/// placeholders, up to {4} in msg.packModelSummary. Menu texts put &amp; before the letter
		/// that Windows Forms underlines as the access key, as in &amp;Archivo. Keep both kinds of
		/// marker when editing a line.
		/// </summary>
		private static Dictionary<string, string> Es()
		{
			// The dictionary comes from New rather than from a direct constructor call, so any
			// setup New applies carries over into this table. Es adds nothing of its own before
			// handing it to Load.
			var d = New();
			// The verbatim literal begins with a line break right after @" and ends with one
			// before the closing quote, so its first and last lines are empty, as are a few lines
			// in the middle. Inside @"..." a backslash is an ordinary character: fx.confirm holds
			// the two characters \ and n rather than a line break, and paths such as
			// <MOD>\resource need no escaping. A double quote would end the literal unless it were
			// written twice; quoted words here use « » instead. Entry lines start at the left
			// margin, since leading tabs or spaces would become part of the key.
			Load(d, @"
app.title~Mow — empaquetar e instalar modelos
app.subtitle~Herramienta MOD para Men of War / World of Tanks
menu.file~&Archivo
menu.importPackage~&Leer paquete…
menu.exportPackage~&Empaquetar el modelo actual…
menu.openModDir~Abrir carpeta &MOD
menu.exit~&Salir
menu.tools~&Herramientas
menu.packModel~&Empaquetar modelo
menu.installModel~&Instalar modelo
menu.deleteModel~&Eliminar modelo
menu.backupModel~&Copia de seguridad (.mow_bak)
menu.readInc~Leer &INC
menu.launchGame~Iniciar &juego
menu.launchEditor~Iniciar &editor de mapas
menu.wotPaint~Instalar pintura en &World of Tanks
menu.wtPaint~Instalar pintura en War &Thunder
menu.refreshList~&Actualizar lista
menu.modManager~&Gestor de MOD
menu.editMod~&Editar MOD…
menu.view~&Ver
menu.language~Idioma
menu.languageAuto~Automático (idioma del sistema)
menu.settings~Ajustes…
menu.help~A&yuda
menu.about~Acerca de…
menu.licenses~Licencias de código abierto…
menu.openLogs~Abrir carpeta de registros
menu.runSelfTest~Autoprueba de compatibilidad
menu.compatCheck~&Comprobar compatibilidad (MOD actual)
list.col.model~Modelo
list.col.file~Archivo
list.col.entries~Entradas
list.col.size~Tamaño
list.col.status~Estado
list.col.type~Tipo
list.col.path~Ruta
status.enabled~Activado
status.disabled~Desactivado
status.installed~Instalado
status.unknown~Desconocido
status.gameMod~MOD del juego
status.package~Paquete
btn.ok~Aceptar
btn.cancel~Cancelar
btn.close~Cerrar
btn.browse~Examinar…
btn.pack~Empaquetar
btn.install~Instalar
btn.delete~Eliminar
btn.refresh~Actualizar
btn.save~Guardar
btn.apply~Aplicar
btn.copyLicense~Copiar aviso
btn.openLink~Abrir enlace
btn.openFolder~Abrir carpeta
group.game~Juego
group.models~Modelos / paquetes
group.mods~MOD de este juego
label.gameDir~Carpeta del juego
label.gameVersion~Versión detectada
label.modTargetDir~Carpeta MOD de instalación
label.exportDir~Carpeta de exportación / origen
label.selectedPackage~Paquete seleccionado
label.entries~Contenido
label.progress~Procesando…
label.hotkey~Atajo del editor
label.version~Versión
label.quickRepair~Reparación rápida
label.mod~MOD
label.gameExe~Carpeta del juego (exe):
label.allProfiles~(todos los perfiles)
label.gameUser~Jugador:
label.modelParams~Parámetros del modelo
label.modelRoot~Carpeta de modelos (p. ej. tank):
label.detected~Detectado
label.modInfo~Detalles del MOD
label.path~Ruta
label.size~Tamaño
label.source~Carpeta de origen
label.preview~Imagen de vista previa (opcional)
label.package~Paquete
label.installPlan~Archivos a escribir
label.contents~Contenido
label.entriesCount~{0} entradas, {1}
label.name~Nombre
label.modelFolder~Nombre de la carpeta del modelo
label.displayName~Nombre visible
label.enabled~Activado
label.modName~Nombre del MOD
label.description~Descripción
label.minVersion~Versión mín. del juego
label.maxVersion~Versión máx. del juego
label.fileId~ID de archivo
hint.pasteModHere~Arrastra una carpeta MOD aquí para copiarla a este juego
hint.compressShare~La compresión es solo para compartir; el .mow_quanolia sigue sin comprimir
hint.modelRoot~Relativa a la carpeta MOD seleccionada. Vacía = todo el MOD. «Guardar» recuerda la carpeta.
hint.modRootForModel~Carpeta del modelo
dlg.packTitle~Empaquetar modelo
dlg.packName~Nombre del paquete
dlg.packNameHint~Nombre del modelo; se usa como archivo y cabecera
dlg.packCompress~Comprimir también para compartir
dlg.packBackup~Guardar como copia (.mow_bak)
dlg.packOutDir~Carpeta de salida
dlg.installTitle~Instalar modelo
dlg.installPickFile~Archivo de paquete
dlg.installPickFileHint~.mow_quanolia, .mow_bak o zip/7z/rar de la herramienta antigua
dlg.installGameHint~Elige la versión del juego y la carpeta MOD de destino
dlg.installTargetHint~Los archivos van a <MOD>\resource\… ; se añade una línea include a entity.set
dlg.settingsTitle~Ajustes
dlg.settingsLanguage~Idioma
dlg.settingsTheme~Apariencia
theme.system~Seguir Windows
theme.light~Claro
theme.dark~Oscuro
theme.steel~Azul acero
theme.warm~Arena cálida
dlg.settingsThemeRestart~Apariencia guardada. Reinicia la herramienta para aplicarla.
dlg.settingsProtection~Protección
dlg.settingsOnline~Actualización en línea / comprobación de activación
dlg.settingsOnlineHint~Desactivado por defecto. El servidor antiguo (legacy-server.example) puede no responder.
dlg.settingsExportDir~Carpeta de exportación predeterminada
dlg.settingsEditorExe~Editor de texto externo
dlg.licensesTitle~Licencias de código abierto y terceros
dlg.aboutTitle~Acerca de
dlg.modEditor~Editor de MOD
dlg.textEditor~Editor de texto
dlg.previewTitle~Elegir imagen de vista previa
dlg.backupTitle~Copia de seguridad del modelo
dlg.backupHint~Guarda el MOD seleccionado como .mow_bak en la carpeta de exportación. Usa «Instalar paquete» para restaurarlo.
dlg.settingsHotkey~Atajo de inserción del editor
dlg.settingsCompress~Guardar también un zip para compartir
dlg.settingsBackup~Escribir copias .mow_bak
dlg.settingsProtectHint~El nivel de protección se aplicará en el próximo inicio.
dlg.modInfoTitle~Modificar mod.info
editor.modLabel~MOD
editor.filter~Filtro
editor.filterHint~Filtrar archivos por nombre o extensión
editor.tabText~Texto
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~Vista previa
editor.binary~Archivo binario. Haz doble clic para abrirlo con el programa del sistema; guardar texto está desactivado.
editor.noMod~Aún no hay MOD en este juego. Crea o importa uno primero.
editor.modMissing~Falta mod.info
editor.incHint~Archivos include de este MOD. El juego solo los carga tras el include en entity.set; doble clic para editar.
editor.noPreview~(sin imagen de vista previa)
editor.find~Buscar
editor.findPrev~Buscar arriba
editor.findNext~Buscar abajo
editor.replace~Reemplazar
editor.replaceAll~Reemplazar todo
editor.replaceWith~Reemplazar por
editor.lines~{0} líneas
type.text~Texto
type.image~Imagen
type.model~Modelo
type.inc~INC
type.binary~Binario
type.preview~Vista previa
about.version~Versión
about.author~Autor
about.build~Compilación
about.description~Empaqueta modelos de vehículos de Men of War en .mow_quanolia y los instala de nuevo en el juego o en una carpeta MOD. El formato es compatible byte a byte con la herramienta EPL original.
about.compatibility~Formato del paquete
about.compatBody~Lee y escribe .mow_quanolia / .mow_bak creados por la herramienta original.
about.thanksTitle~Agradecimientos
about.thanks~Gracias a quienes comparten modelos de tanques y pinturas, y a las comunidades de los juegos.
about.licenseButton~Licencias de código abierto
about.protectionLabel~Protección activa
about.website~Sitio web
lic.header~Avisos de terceros y código abierto
lic.intro~Esta compilación no incluye código copyleft. Los textos de licencia permanecen con sus componentes; haz clic en una entrada para abrir la página oficial.
lic.colComponent~Componente
lic.colLicense~Licencia
lic.colRole~Uso
lic.keptHeader~En uso
lic.keptIntro~Solo piezas permisivas o proporcionadas por el entorno de ejecución. No se copia su código fuente aquí.
lic.obligationHeader~Obligaciones de licencia
lic.obligationIntro~Qué hay que conservar al redistribuir modelos o esta herramienta.
lic.ourImplementation~Escrito para este proyecto
lic.clickHint~Doble clic en una entrada para abrir su página de licencia en el navegador.
lic.gameAssets~Recursos del juego
lic.gameAssetsNote~Los archivos de Men of War / World of Tanks no forman parte de esta herramienta. Los modelos y pinturas pertenecen a sus autores; respeta sus permisos al compartir.
msg.noGameDir~Elige primero una carpeta de juego.
msg.notAMowPackage~Este archivo no tiene marcadores de contenedor .mow_quanolia.
msg.packSuccess~Empaquetado terminado
msg.packSuccessBody~El paquete [{0}] se escribió en {1}. Usa esta herramienta para instalarlo.
msg.backupSuccessBody~La copia [{0}] se escribió en {1}. Usa esta herramienta para restaurarla.
msg.installSuccess~Instalación terminada
msg.installSuccessBody~{0} entradas escritas en {1}
msg.deleteConfirm~¿Eliminar el modelo [{0}]?
msg.deleteDone~Modelo eliminado
msg.compressed~Comprimido en {0}
msg.compressSkipped~Compresión omitida
msg.selftestTitle~Autoprueba de compatibilidad
msg.selftestPass~Las {0} comprobaciones pasaron. Reescribir un paquete leído produce un archivo idéntico byte a byte.
msg.selftestFail~{0} correctas, {1} fallidas. Consulta la consola.
msg.gameDirNotFound~Carpeta no encontrada: {0}
msg.modNeedsEnabled~Instalado. Si el MOD no aparece, activa [{0}] en el juego.
msg.writeFailed~No se puede escribir {0}. Revisa permisos o cierra el archivo en el juego.
msg.unsupportedArchive~{0} es un archivo {1}. Esta compilación no incluye decodificador copyleft: instálalo, o descomprime y abre el .mow_quanolia de dentro.
msg.restartForLanguage~Idioma de la interfaz cambiado.
msg.nothingSelected~Selecciona primero una entrada.
msg.pickFile~Elige un archivo
msg.confirmOverwrite~{0} ya existe. ¿Sobrescribir?
msg.externalZipMissing~No se puede leer la cabecera local del archivo.
msg.protectionWarn~Atención: {0}
msg.hotkeyRegistered~Atajo del editor {0} registrado
msg.hotkeyFailed~El atajo del editor {0} está ocupado por otro programa
msg.insertHint~Selecciona el modelo y pulsa {0} con el editor de mapas en foco.
msg.binaryFile~Archivo binario. No hay texto editable.
msg.fileMissing~Archivo no encontrado: {0}
msg.revertConfirm~¿Descartar los cambios sin guardar?
msg.planConflicts~Ya existen {0} archivo(s); se sobrescribirán.
msg.modToggleFailed~No se puede cambiar el estado del MOD: {0}
msg.noOptionsFile~No se encontró options.set. Inicia el juego una vez con este perfil y reintenta.
msg.toggleDone~El MOD [{0}] ahora está {1}.
msg.packDoneDetail~{0} archivos, {1}
msg.backupDone~Copia escrita en {0}
msg.deleteFailed~No se pudo eliminar: {0}
msg.paintTitle~Instalar pintura
msg.paintSource~Carpeta de pintura
msg.paintTarget~Carpeta del juego
msg.paintName~Nombre de la carpeta de skin
msg.paintHint~Los archivos conservan sus rutas relativas y se copian a res_mods\<versión>\ para World of Tanks o UserSkins\<nombre>\ para War Thunder.
msg.paintDone~{0} archivos copiados en {1}
msg.paintFailed~Error al instalar la pintura: {0}
msg.copyDone~Copiado al portapapeles.
msg.readFailed~No se puede leer el paquete: {0}
msg.buildFailed~Error al empaquetar: {0}
msg.installFailed~Error al instalar: {0}
msg.needPackage~Elige primero un archivo de paquete.
msg.needModName~Escribe o elige un nombre de carpeta MOD.
msg.noFiles~No se encontraron archivos de modelo en la carpeta de origen.
msg.overwriteTitle~Sobrescribir
msg.badName~Escribe primero un nombre.
msg.dragCopied~MOD copiado en {0}
msg.modNameEmpty~Escribe un nombre de MOD.
msg.modNameInvalid~El nombre contiene caracteres no permitidos por Windows en una carpeta.
msg.modNameReserved~Este nombre está reservado por Windows.
msg.modExists~El MOD [{0}] ya existe.
msg.modCreateTitle~Nuevo MOD
msg.modNameLabel~Nombre de carpeta / MOD
msg.modCreateDone~MOD [{0}] creado. Añade archivos, luego completa mod.info y la vista previa.
msg.modRenameTitle~Renombrar MOD
msg.modRenameDone~MOD renombrado a [{0}].
msg.modCopyTitle~Duplicar MOD
msg.modCopyDone~MOD copiado a [{0}].
msg.modDeleteConfirm~¿Eliminar el MOD [{0}]? Se enviará a la papelera y se quitará de la lista activa.
msg.modDeleteDone~MOD eliminado.
msg.modImportTitle~Importar carpeta MOD
msg.modImportNeedsInfo~Esa carpeta no tiene mod.info y no es un MOD.
msg.modImportDone~MOD importado en {0}
msg.dropNoGame~Seleccione primero una versión del juego y luego arrastre el archivo a la ventana.
msg.dropNoMod~Seleccione o cree primero un MOD: los archivos arrastrados se instalan en el MOD actual.
msg.dropUnsupported~Arrastre un paquete .mow_quanolia / .mow_bak / .zip / .rar / .7z o una carpeta MOD que contenga resource.
msg.dropImportTitle~¿Importar carpeta MOD?
msg.dropImportBody~¿Copiar «{0}» en la versión del juego seleccionada como MOD?
msg.overwriteMod~El MOD «{0}» ya existe. ¿Reemplazarlo por completo?
msg.zipModDone~MOD del archivo instalado: {0} archivo(s) escrito(s), {1} archivo(s) compartido(s) conservado(s).
msg.modExportTitle~Exportar MOD a carpeta
msg.modExportDone~MOD exportado en {0}
msg.modOverwrite~El MOD [{0}] ya existe en el destino. ¿Reemplazarlo?
msg.selectModFirst~Selecciona primero un MOD.
msg.fileSaved~{0} guardado ({1}).
msg.fileReplaced~{0} reemplazado.
msg.fileSaveFailed~No se puede guardar {0}: {1}
msg.fileReadFailed~No se puede abrir {0}: {1}
msg.discardChanges~¿Descartar los cambios sin guardar de {0}?
msg.discardInfo~¿Descartar los cambios sin guardar de mod.info?
msg.infoSaved~mod.info guardado.
msg.infoNameEmpty~mod.info necesita un nombre.
msg.previewSet~Vista previa establecida en 0.jpg.
msg.previewRemoved~Vista previa eliminada.
msg.previewFailed~No se puede establecer la vista previa: {0}
msg.fixCreated~{0} creado y su línea include insertada.
msg.fixAdded~Línea include añadida a entity.set.
msg.fixAlready~entity.set ya incluye {0}.
msg.deleteFileConfirm~¿Eliminar {0}?
msg.deleteFileDone~Archivo eliminado.
msg.filesAdded~{0} archivo(s) añadido(s).
msg.externalOpenFailed~No se puede abrir: {0}
msg.refreshed~Lista actualizada.
msg.indexLoading~Leyendo la lista de modelos…
msg.rootSaved~Carpeta de modelos guardada.
msg.newFolderTitle~Nueva carpeta
msg.folderName~Nombre de carpeta
msg.folderCreated~{0} creado
msg.mdlMissing~No hay ningún .mdl junto a este .def.
msg.maxMissing~No hay ningún .max junto a este modelo.
msg.copyNameTitle~Copiar modelo como
msg.renameTitle~Renombrar modelo
msg.newBaseName~Nuevo nombre de archivo (sin extensión)
msg.copyNameDone~Copiado en {0}.
msg.renameDone~Renombrado a {0}.
msg.redefineNone~Todos los .mdl de esta carpeta ya tienen .def.
msg.redefineDone~{0} creado para {1} .mdl sin def.
msg.selectionSaved~Lista activa escrita en {0} archivo(s) options.
msg.createInfo~Este MOD no tiene mod.info. ¿Crearlo con el nombre de la carpeta?
msg.defBinary~No es un def de texto: {0}
msg.noModel2~Ningún modelo seleccionado
msg.propsSaved~Atributos guardados ({0}).
msg.propsNoChange~No hay cambios que guardar.
status.ready~Listo
status.protection~Protección
prot.level0~Desactivada
prot.level1~Avisar
prot.level2~Bloquear
common.unknownVersion~(no detectada)
common.none~(ninguno)
common.yes~Sí
common.no~No
common.auto~Auto
common.off~Desactivado
preview.unknown~No reconocido
tab.models~Modelos
tab.modload~Carga MOD
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
btn.createEmptyMod~Crear MOD vacío
btn.reload~Recargar
btn.runGame~Iniciar juego
btn.runEditor~Iniciar editor
btn.new~Nuevo
btn.rename~Renombrar
btn.editDef~Editar Def
btn.editMdl~Editar Mdl
btn.max~Max
btn.locate~Localizar
btn.rootDir~Carpeta raíz
btn.copyName~Copiar como…
btn.installModel~Instalar modelo
btn.redefineDef~Regenerar def
btn.saveSelection~Guardar selección
btn.saveSelectionCount~Guardar selección ({0})
btn.editInfo~Editar mod.info
btn.modifyInfo~Modificar mod.info
btn.saveInc~Guardar INC
btn.saveProps~Guardar atributos
btn.detect~Detectar
btn.open~Abrir
btn.installPackage~Instalar paquete…
btn.packModel~Empaquetar modelo…
btn.backup~Copia de seguridad…
btn.launchGame~Iniciar juego
btn.launchEditor~Iniciar editor
btn.editMod~Editar MOD…
btn.newMod~Nuevo MOD…
btn.importMod~Importar MOD…
btn.exportMod~Exportar MOD…
btn.copyMod~Duplicar…
btn.renameMod~Renombrar…
btn.deleteMod~Eliminar MOD
btn.openModFolder~Abrir carpeta
btn.saveText~Guardar
btn.revert~Revertir
btn.openExternal~Abrir externamente
btn.replaceFile~Reemplazar…
btn.addFiles~Añadir archivos…
btn.deleteFile~Eliminar archivo
btn.exportFile~Exportar archivo…
btn.saveInfo~Guardar mod.info
btn.edit~Editar
btn.openIncDir~Abrir carpeta INC
btn.openFxDir~Abrir carpeta FX
btn.addInclude~Añadir línea include
btn.setPreview~Establecer imagen…
btn.remove~Quitar
btn.fixEntity~Reparar entity.set
chk.copy~copy
chk.dev~Modo desarrollador
btn.reinforce~Refuerzos…
lbl.reinId~ID de unidad
lbl.reinSide~Bando
lbl.reinCategory~Categoría
lbl.reinButton~Botón del menú
lbl.reinLevel~Nivel
lbl.reinCost~Coste
lbl.reinHint~Escribe quanolia_units.set dentro del MOD y lo enlaza con la copia del MOD de vehicles.set. Los bots compran del mismo conjunto de unidades y lo usarán automáticamente.
btn.reinAdd~Escribir en el MOD
btn.reinRemove~Quitar del MOD
rein.injected~La unidad ya está en el menú de refuerzos de este MOD.
rein.notInjected~La unidad aún no está en el menú de refuerzos de este MOD.
rein.added~Unidad {0} escrita en el menú de refuerzos del MOD.
rein.removed~Unidad {0} eliminada del menú de refuerzos del MOD.
rein.noMod~Selecciona primero una carpeta MOD.
rein.invalidId~El ID de unidad {0} contiene caracteres no permitidos.
rein.noGamePak~No se encontró gamelogic.pak en {0}.
rein.noVanillaUnits~No se pudo leer el vehicles.set original de gamelogic.pak: {0}
msg.reinFailed~Falló la entrada de refuerzo: {0}
msg.reinInstallFailed~Modelo instalado, pero la entrada de refuerzo falló: {0}
chk.reinforce~Configurar el menú de refuerzos y la aparición automática de bots tras instalar (solo MOD)
dlg.reinforceTitle~Menú de refuerzos y aparición automática de bots
chk.reinMenu~Añadir al menú de refuerzos del MOD
lbl.reinGroup~Grupo del menú
lbl.reinDerived~Los valores provienen del unitset de esta versión del juego (gamelogic.pak); nunca se mezclan versiones.
lbl.reinOfficialFailed~No se pudo leer el unitset oficial: {0}
lbl.reinStateOn~Refuerzos: presente en este MOD
lbl.reinStateOff~Refuerzos: aún no escrito
grp.bot~Aparición automática de bots
chk.bot~Añadir a la lista de compras de bots
lbl.botClass~Clase de bot
lbl.botPriority~Prioridad
lbl.botPhase~Fase de compra
bot.allPhases~Todas las fases
lbl.botHint~Solo modifica la copia del script oficial de bots dentro del MOD; la carpeta del juego no se toca.
lbl.botStateOn~Aparición automática: presente en este MOD
lbl.botStateOff~Aparición automática: aún no escrita
bot.noScript~Esta versión del juego no tiene script de compras de bots (bot.data*.lua) en gamelogic.pak.
bot.sideMissing~La lista de compras de bots no tiene el bando «{0}».
bot.phaseMissing~La fase de compra {0} no existe (esta versión tiene {1}).
msg.botFailed~Falló la entrada de aparición automática: {0}
rein.addedBoth~Refuerzos y aparición automática escritos para «{0}».
rein.botRemoved~Unidad «{0}» eliminada de la aparición automática.
btn.skip~Omitir
col.model~DEF (desempaquete el pack primero)

col.file~Archivo
col.size~Tamaño
col.created~Creado
col.modified~Modificado
col.modDir~Carpeta MOD
col.modSize~Tamaño del MOD
col.enabled~Activado
col.directory~Directorio
col.group~Grupo
model.total~Total: {0}
chk.allGroups~Todas las carpetas
subtab.weapon~Armamento
subtab.ammo~Municiones
subtab.fire~Datos de disparo
subtab.shell~Proyectiles
subtab.tank~Parámetros
subtab.inc~Configuración INC
subtab.texture~Textura
subtab.speed~Velocidad
subtab.rotate~Elevacion / velocidad de giro

subtab.paint~Pintura
warn.multiMod~Cargar varios MOD a la vez suele causar conflictos. Activa varios solo si son pinturas o modelos sueltos.
armor.front~Frontal
armor.side~Lateral
armor.rear~Trasera
armor.top~Techo
armor.skirt~Activar faldones
speed.max~Máx.
speed.normal~Normal
speed.slow~Lento
speed.track~Orugas
speed.fuel~Depósito
speed.power~Potencia
speed.paint~Pintura
stuff.hint~Los campos solo se activan si la clave existe en el archivo elegido. Guardar solo reemplaza números.
stuff.openAmmo~Abrir ammo
stuff.deleteAmmo~Eliminar ammo
stuff.caliber~Calibre
stuff.speed~Velocidad inicial
stuff.damage~Daño
stuff.range~Alcance
stuff.rate~Disparos/min
stuff.reload~Recarga
stuff.restore~Tiempo de restauración
stuff.gravity~Gravedad de curva
stuff.flight~Velocidad de vuelo
ext.find~Buscar
ext.replaceWith~Reemplazar por
ext.findPrev~Buscar arriba
ext.findNext~Buscar abajo
ext.replaceAll~Reemplazar todo
ext.matchCase~Distinguir mayúsculas
ext.modify~Modificar
ext.insert~Insertar
ext.delete~Eliminar
ext.replacedCount~{0} reemplazo(s).
inc.hint~Consejo: si una edición rompe el MOD, deja el archivo vacío en vez de adivinar.
inc.revert~Descartar cambios
fx.title~FX trayectoria BMP → TGA, solo AS2 3.260
fx.note~Cada .bmp se convierte en un .tga de 32 bits sin compresión junto a él. Los .tga más nuevos se omiten.
fx.recursive~Incluir subcarpetas
fx.convert~BMP → TGA
fx.folder~Carpeta FX
fx.confirm~¿Convertir los BMP de\n{0}?
fx.converted~{0} archivo(s) convertido(s).
fx.skipped~{0} archivo(s) omitido(s).
probe.title~Informe de estructura del paquete
btn.search~Buscar
wm.title~Monturas de arma
wm.type~Tipo
wm.weapon~Arma
wm.ammo~Munición
wm.magazine~Cargador
wm.muzzle~Boca
wm.weaponRequired~El nombre del arma no puede estar vacío.
wm.countInvalid~El tamaño del cargador debe ser un entero positivo.
wm.saved~Montura de arma guardada ({0}).
wm.place~Posición
wm.filling~Carga
wm.basic~Cambiar con clic derecho

wm.direction~Dirección
wm.gunner~Artillero
wm.charger~Cargador
wm.add~Añadir
wm.apply~Aplicar
wm.remove~Eliminar
wm.placeRequired~El nombre de la posición no puede estar vacío.
wm.confirmRemove~¿Eliminar la posición {0}?
wm.typeAA~Antiaérea
wm.typeHull~Casco
wm.typeCoax~Coaxial
wm.typeRear~Trasero
wm.typeLeft~Izquierdo
wm.typeRight~Derecho
menu.copyDesktop~Copiar MOD al escritorio
menu.copyOtherVersion~Copiar MOD a otra versión…
menu.bmpToTga~Herramienta BMP → TGA…
menu.maxDir~Carpeta de exportación de 3ds Max…
menu.openMaxDir~Abrir carpeta de exportación de 3ds Max
menu.updateFiles~Actualizar archivos de modelo
msg.copyDesktopDone~Copiado a {0}
msg.copyDesktopFailed~Error al copiar: {0}
msg.copyOtherPick~Elige la carpeta del juego (la que contiene mods).
msg.copyOtherDone~MOD copiado a {0}
msg.copyOtherExists~El destino ya tiene [{0}]. ¿Sobrescribir?
msg.maxDirSet~Carpeta de exportación de 3ds Max: {0}
msg.bmpPick~Elige una carpeta con archivos BMP
msg.bmpDone~{0} convertidos, {1} omitidos.
stuff.mass~Masa
stuff.penetration~Penetración
stuff.explosive~Explosivo
stuff.projectileDamage~Daño del proyectil
stuff.weight~Peso
stuff.spreading~Dispersión
stuff.detonation~Grosor de detonación
stuff.revert~Restaurar
stuff.editorTitle~Editor de armas y munición
stuff.editHint~La tabla se genera desde el archivo seleccionado, así cada versión del juego muestra sus propios campos. Al guardar solo se sustituyen los valores modificados; el resto de bytes queda intacto.
stuff.noParams~No hay parámetros editables en este archivo.
stuff.tab.basic~Básicos
stuff.tab.numbers~Todos los números
stuff.tab.text~Texto
stuff.tab.flags~Opciones
stuff.kind.gun~Cañón / arma
stuff.kind.weapon~Arma
stuff.kind.ammo~Munición / proyectil
stuff.kind.other~Archivo de parámetros
stuff.pattern~Plantilla
stuff.tags~Etiquetas
stuff.badValue~{0} debe ser un número o texto simple sin comillas.
menu.copyDesktopAll~Copiar todos los MOD al escritorio…
msg.copyAllConfirm~¿Copiar {0} MOD a una nueva carpeta del escritorio?
msg.copyAllNone~No hay MOD para copiar.
msg.copyAllDone~{0} MOD copiados a {1}
col.type~Tipo
btn.add~Añadir
btn.modify~Modificar
btn.mountSave~Guardar cambios
btn.newDir~Nuevo
msg.newDirName~Nombre de la nueva carpeta de modelo (en resource\entity):
msg.newDirDone~Carpeta de modelo [{0}] creada.
armor.shieldArgs~Parámetros de faldón
subtab.gun~Parámetros del cañón
gun.title~Parámetros del cañón
gun.hint~Lee y escribe el archivo .stuff del cañón del montaje seleccionado; el resto de bytes no cambia.
gun.selectHint~Selecciona un montaje de arma arriba para editar el archivo del cañón.
gun.current~Cañón: {0}
gun.missing~No se encontró el archivo del cañón de [{0}] en este MOD ni en la carpeta del juego.
gun.binary~Este archivo de cañón es binario y no se puede editar gráficamente.
gun.more~Más parámetros…
gun.adaptive~Trayectoria curva (adaptive)
gun.automatic~Fuego automático
gun.from~origen (from)
gun.desc~Descripción
gun.caliber~Calibre
gun.mag~Cargador
gun.fireSound~Sonido de disparo
gun.reloadSound~Sonido de recarga
gun.recharge~Recarga
gun.recovery~Retorno
gun.gravity~Gravedad
gun.range~Alcance
gun.speed~Velocidad
gun.damage~Daño
gun.accuracy~Tabla de precisión
gun.penetration~Penetración
gun.rate~Cadencia / min
gun.flight~Velocidad de vuelo
inv.item~Objeto
inv.preset~Preajuste
inv.size~Tamaño
inv.weight~Peso
inv.hint~Haz doble clic en un objeto para editarlo; los preajustes insertan una entrada de inventario completa.
ammo.selectHint~Selecciona un montaje para listar sus proyectiles vinculados.
ammo.related~Proyectiles vinculados al calibre [{0}]
tank.turretSpeed~Velocidad de torreta
tank.gunSpeed~Velocidad del cañón
tank.limitA~Límite A
tank.limitB~Límite B
inc.newBlock~Aún no hay bloque para este modelo; al guardar se añadirá a {0}
tex.file~Archivo
tex.path~Ruta
tex.hint~Texturas referenciadas por .def/.mdl e imágenes locales de la carpeta del modelo.
tex.filter~Imágenes|*.dds;*.tga;*.bmp;*.png;*.jpg|Todos los archivos|*.*
dlg.optionalHint~Los datos compartidos vienen marcados por defecto: sin ellos las unidades del MOD no cargan. Los archivos del modelo siempre se instalan; desmarque solo lo que el juego ya tenga.
paint.install~Instalar pintura…
paint.pack~Empaquetar pintura…
paint.delete~Eliminar pintura
paint.noModel~Seleccione primero un modelo.
paint.noFiles~No hay imágenes de pintura en esa carpeta.
paint.installed~{0} archivos de pintura instalados en {1}
paint.packDone~Pintura empaquetada: {0} archivos → {1}
paint.filter~Paquete de pintura|*.zip|Todos los archivos|*.*
paint.deleteConfirm~¿Eliminar este archivo de pintura? {0}
paint.deleteDone~Archivo de pintura eliminado: {0}
paint.deleteBlocked~Solo se pueden borrar archivos de la carpeta de texturas de este modelo. Las texturas oficiales del juego nunca se tocan.
paint.selectFile~Seleccione primero un archivo de textura en la lista.
lbl.unitName~Nombre visible
btn.deleteModel~Eliminar modelo…
msg.deleteModelConfirm~¿Eliminar solo este modelo? {0} | Se quitan el modelo, sus variantes destruidas, sus texturas y sus entradas de menú, bots y nombre. Las armas, munición, sonidos y demás modelos compartidos se conservan.
msg.deleteModelDone~Modelo eliminado: {0} ({1} elementos)
msg.deleteModelFailed~Error al eliminar: {0}
msg.nameFailed~No se pudo escribir el nombre de la unidad: {0}
delete.noFolder~No se encontró la carpeta del modelo: {0}
compat.title~Compatibilidad automática entre versiones
compat.header~Compatibilidad automática ({0})
compat.applied~{0} corrección(es) automática(s), {1} aviso(s).
compat.noPak~La versión destino no tiene resource\gamelogic.pak; la compatibilidad automática no está disponible.
compat.noOfficial~No se pudieron leer los datos oficiales de la versión destino: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: {1} no existe en la versión destino; línea desactivada
compat.removeAttr~{0}: {1} no existe en la versión destino; atributo eliminado
compat.removePlace~{0}: {1} no existe en la versión destino; posición de arma desactivada
compat.warning~aviso: {0}
compat.reportSaved~Informe guardado: {0}
compat.installBody~Se aplicó la compatibilidad automática entre versiones: {0}
goh.title~Refuerzo de conquista (Gates of Hell)
goh.intro~Gates of Hell no usa vehicles.set. La línea de unidad se clona de la lista de conquista e investigación de esta versión, así que todos los parámetros siguen siendo nativos.
goh.side~Nación
goh.ref~Unidad de referencia (misma clase)
goh.refHint~Se clona la línea oficial de la unidad de referencia; solo cambian el id y el coste.
goh.research~Desbloquear en la investigación de conquista
goh.bot~Añadir a la lista de compra de la IA (conquest lua)
goh.noPak~No se encontró gamelogic.pak; no se pueden leer los datos de conquista.
goh.noUnits~No se encontró una lista de unidades de conquista para esta nación.
goh.noResearch~No se encontró el archivo de investigación; la unidad solo se añade a la lista de conquista.
goh.noBot~No se encontró el script de compra de la IA; entrada de IA omitida.
goh.done~Unidad «{0}» añadida a la lista de conquista del MOD.
goh.removed~Unidad «{0}» eliminada de la lista de conquista del MOD.
goh.stateOn~Entrada de conquista: presente en este MOD
goh.stateOff~Entrada de conquista: aún no escrita
goh.failed~Error al escribir la entrada de conquista: {0}
compat.groupMapped~Reemplazados por parámetros de la versión destino ({0}):
compat.groupDropped~No usados por esta versión, desactivados ({0}):
compat.groupUnused~No usados por los modelos oficiales de esta versión, conservados ({0}):
compat.unusedValue~{0}: {1} no existe en esta versión; se deja igual
compat.unusedBlock~{0}: {1} no lo usan los modelos oficiales de esta versión; se deja igual
compat.summary~{0} reemplazado(s), {1} desactivado(s), {2} sin usar.
compat.dlgTitle~Informe de compatibilidad
compat.dlgIntro~Destino: {0} · muestras DEF oficiales: {1}. Verde = reemplazado por parámetros de la versión destino; naranja = no usado por esta versión (desactivado); gris = no usado por los modelos oficiales (conservado).
compat.noSchema~No se encontró entity pak oficial; no se comprobó el uso de parámetros.
compat.previewTitle~Comprobación de compatibilidad (vista previa)
compat.previewNote~Solo vista previa: no se escribe nada. Los archivos del modelo y compat_report.txt no cambian.
compat.noDiff~No se encontraron diferencias: el modelo ya coincide con la versión de destino.
compat.notRun~La comprobación de compatibilidad no se ejecutó: {0}
compat.catalogError~Datos oficiales de la versión de destino: {0}
btn.compatCheck~&Comprobar compatibilidad
compat.checkTitle~Comprobación de compatibilidad: {0}
compat.checkDone~Comprobado {0}: {1} diferencia(s).
compat.colFile~Archivo
compat.colLine~Línea
compat.colParam~Parámetro
compat.colFrom~En el modelo
compat.colResult~Resultado
compat.resultMap~→ {0} (reemplazado)
compat.resultComment~desactivado (no usado)
compat.resultRemove~atributo eliminado
compat.resultUnused~sin usar (conservado)
compat.btnSave~Guardar informe…
compat.btnCopy~Copiar
compat.btnClose~Cerrar
compat.copied~Informe copiado al portapapeles.
compat.saved~Informe guardado: {0}
compat.param.include~include
compat.param.macro~macro
compat.param.weapon~arma
compat.param.ammo~municiones
compat.param.item~objeto
compat.param.pattern~patrón
compat.param.filling~carga
compat.param.entity~entidad
menu.psd~Generar PSD de iconos
dlg.psdTitle~Generar PSD de iconos
dlg.psdHint~El tamaño se mide en el propio juego de destino: iconos ya exportados en el MOD, la carpeta interface desempaquetada, el pak oficial y, si no, los valores medidos en este equipo. Después la biblioteca busca ese tamaño exacto; nunca se sustituye por uno parecido y, si no se puede medir, la fila explica el motivo.
psd.role.icon~Icono de unidad (4 estados)
psd.role.small~Icono pequeño (4 estados)
psd.role.portrait~Retrato (4 estados)
psd.role.structure~Esquema de estructura
psd.role.vehicle~Vista del vehículo (body)
psd.col.use~Uso
psd.col.size~Tamaño medido
psd.col.group~Grupo de plantillas
psd.col.state~Estado
psd.state.ready~Listo
psd.state.readyMany~Listo — grupo {0}
psd.source~Medido en {0}
psd.btn.generate~Generar y abrir
psd.btn.copyOnly~Solo copiar
psd.btn.openDir~Abrir carpeta de iconos
psd.wait~Espera (s)
psd.err.noRole~Uso de icono desconocido.
psd.err.noMod~Primero elige una carpeta de MOD.
psd.err.noModel~Primero selecciona un modelo.
psd.err.noSize~No se puede medir el tamaño real de {0} en este juego.
psd.err.noTemplate~La biblioteca no tiene plantillas de {0} — hace falta para {1}.
psd.err.writeFailed~Falló la copia de plantillas.
psd.err.noEditor~Ningún programa está asociado a .psd en este equipo.
psd.err.nothingWritten~No se escribió nada.
psd.err.nothingSelected~Marca al menos una fila en «Listo».
psd.roleAbsent~Este juego no tiene iconos {0}.
psd.missing.vehicle~La vista del vehículo necesita también body/turret.ebm y los archivos damage, que aún no se han extraído.
psd.library~Biblioteca de plantillas: {0} grupo(s), {1} archivo(s)
psd.models~Modelo(s): {0}
psd.modelsMany~{0} modelos, el primero: {1}
psd.busy~Copiando plantillas, abriendo el editor, esperando y limpiando…
psd.done~Se crearon {0} PSD y se borraron {1} tras {2} s. Exporta el icono final como TGA con el mismo nombre en esa carpeta.
psd.noEditor~{0} — los {1} PSD se quedan en el MOD.
psd.keptFiles~{0} PSD copiados, carpeta {1}
menu.showHide~Mostrar / ocultar panel
msg.panelHidden~Panel derecho oculto; la lista de modelos usa todo el ancho.
msg.panelShown~Panel derecho visible de nuevo.
btn.locateFile~Localizar archivo
stuff.searchLabel~Buscar parámetros
stuff.searchHits~{0} de {1} visibles
btn.packAll~Empaquetar todo…
btn.c.packAll~Empaquetar todo
pack.batchHint~Empaqueta los {0} modelos de la lista, uno por paquete, en esta carpeta
busy.packing~Empaquetando {0}…
busy.writing~Escribiendo {0}…
busy.compressing~Comprimiendo {0}…
busy.installing~Instalando en {0}…
busy.compat~Corrigiendo referencias para la versión de destino…
busy.cancelling~Cancelando…
msg.packBatchNone~La lista está vacía: no hay nada que empaquetar.
msg.packBatchDone~Empaquetados {0} modelos, {1} fallidos. Carpeta: {2}
msg.packBatchDoneShort~Empaquetado por lotes: {0} correctos, {1} fallidos
msg.packBatchCancelled~Cancelado tras {0} de {1} modelos.
menu.testMissionA~Misión de prueba A (map\1\0.mi)
menu.testMissionB~Misión de prueba B (map\1\99.mi)
msg.testMissionDone~{0} escrito en {1}\nInicia el mapa «1» en el juego para probarlo.
msg.testMissionBackedUp~El archivo anterior se guardó como {0}
msg.testMissionShort~Misión de prueba actualizada: {0} -> {1}
menu.installBatch~Instalar paquetes en lote…
msg.installBatchPick~Elige la carpeta con los paquetes .mow_quanolia
msg.installBatchNone~No hay ningún paquete (.mow_quanolia / .mow_bak / zip / 7z / rar) en esa carpeta.
msg.installBatchNeedGroup~Primero elige «Carpeta de modelos» en la página de modelos: la instalación por lotes pone todas las unidades en esa misma carpeta.
msg.installBatchAsk~¿Instalar {0} paquete(s) en el MOD {1}, carpeta de modelos \\{2}? El material compartido (armas/munición/sonidos) se incluye; sin él las unidades no cargan.
msg.installBatchDone~Instalados {0} paquetes, {1} fallidos. MOD: {2}
msg.installBatchDoneShort~Instalación por lotes: {0} correctos, {1} fallidos
msg.installBatchCancelled~Cancelado tras {0} de {1} paquetes.
msg.installBatchNoteSuffix~ rutas corregidas
menu.systemInfo~Información del sistema…
dlg.systemInfoTitle~Información del sistema
sysinfo.none~ninguna
sysinfo.app~Programa
sysinfo.env~Entorno
sysinfo.paths~Rutas
sysinfo.games~Juegos instalados
sysinfo.settings~Ajustes actuales
sysinfo.protection~Protección
sysinfo.selftest~Prueba de compatibilidad
sysinfo.verified~Qué se ha verificado de verdad
sysinfo.verifiedBody~Calibrado con datos reales: instalar -> reempaquetar comparado byte a byte en 34 paquetes originales, la distribución de instalación comprobada contra la carpeta mods real, tamaños de icono medidos de paks y MODs de AS2/CTA, la sintaxis de la misión de prueba copiada del 1.mi del propio juego y de una misión oficial leída de map.pak.\nCubierto solo con muestras sintéticas: algunas ramas de mapeo entre versiones, las rutas de cancelación y continuación de la instalación y el empaquetado por lotes.\nSin verificar en el juego: si una unidad instalada se ve y dispara; la máquina de desarrollo no levanta contexto GPU, ese paso te toca a ti.
btn.copyAll~Copiar todo
msg.sysInfoCopied~copiado al portapapeles
msg.gameDirMissing~La carpeta del juego en los ajustes no existe: {0}  — buscando otras instalaciones en este equipo…
dlg.preflightTitle~Comprobación del MOD antes de jugar
menu.preflight~Comprobación del MOD antes de jugar…
preflight.mod~Carpeta del MOD
preflight.game~Carpeta del juego
preflight.scanned~Archivos de texto comprobados
preflight.clean~Todo limpio: nada impide que el juego arranque.
preflight.found~{0} problema(s); {1} se pueden arreglar automáticamente.
preflight.repair~Arreglar lo reparable
preflight.repairConfirm~Se reescribirán {0} archivo(s) del MOD. De cada original queda una copia .bak al lado. ¿Continuar?
preflight.running~Comprobando el MOD…
preflight.allFixed~Lo reparable quedó arreglado; la segunda comprobación sale limpia.
preflight.remaining~Quedan {0} problema(s): esos archivos hay que añadirlos a mano.
preflight.repairFailed~No se ejecutó la reparación.
sysinfo.gamelog~Registro propio del juego (game.log)
armor.title~Blindaje
msg.modelReadFailed~No se pudo leer este modelo: {0} — {1} (detalles en la carpeta logs)
sysinfo.slowui~Tiempos de interfaz de esta sesión
sysinfo.slowHint~Las acciones de más de {0}ms se anotan en el registro; los números de abajo son esta sesión.
dlg.auditTitle~Prueba de lectura
menu.auditRead~Prueba de lectura (todos los modelos)…
audit.progress~Leyendo modelo {0} / {1}…
audit.clean~Los {0} modelos se leyeron sin errores.
audit.found~{0} de {1} modelos no se pudieron leer:\r\n
audit.slow~Lentos (más de 800ms):\r\n{0}
speed.wheel~Ruedas
armor.args~Factor de blindaje
compat.param.block~parámetro
btn.settings~Ajustes…
ask.packCompress~¿Comprimir el paquete?\n«Sí» deja solo un .zip (más fácil de compartir; este programa lo instala directamente).\n«No» deja el paquete .mow_quanolia normal.
armor.none~Este def no tiene filas de blindaje (los edificios solo llevan un factor de blindaje; los valores pueden estar en un include / pattern).
stuff.tab.sem~Opciones
stuff.tab.curve~Curvas
stuff.tab.preset~Edición rápida
stuff.sem.pattern~Tipo de munición
stuff.sem.keep~(sin cambio)
stuff.sem.trace~Efecto de trazador
stuff.sem.tags~Etiquetas
stuff.flag.cannonCursor~Cursor de cañón
stuff.flag.curveGun~Disparo curvo
stuff.flag.lockRange~Alcance fijo
stuff.flag.aimTolerance~Tolerancia de puntería
stuff.flag.noView~Proyectil invisible
stuff.flag.fireEffect~Efecto de incendio
stuff.curve.damage~Daño a–e
stuff.curve.projectileDamageTable~Daño del proyectil por distancia
stuff.curve.radiusTable~Dispersión por distancia
stuff.curve.speedTable~Tabla de velocidad
stuff.curve.spreadTable~Tabla de dispersión
stuff.curve.damageTable~Tabla de daño
stuff.curve.add~+ Añadir punto
stuff.curve.none~Este archivo no tiene curvas editables.
fx.group.particles~Fx partículas (código de efecto)
fx.group.textures~Fx texturas (efectos e imágenes de trazador)
fx.source~Origen
fx.source.game~pak del juego
fx.copyToMod~Copiar al MOD
fx.note2~Las entradas oficiales están en los pak del juego y son de solo lectura: cópielas al MOD para editarlas. Guardar siempre escribe solo en la carpeta del MOD.
fx.existsInMod~Ese archivo ya existe en el MOD:\n{0}\n¿Sobrescribir?
fx.copied~Copiado al MOD: {0}
fx.savedFx~Guardado: {0}
tex.toLens~Hacer reflectante (envmap)
tex.fromLens~Volver a normal (bump/simple)
tex.lensNeedMtl~Primero seleccione un archivo .mtl en la lista.
tex.lensConfirm~Material de {0}\n{1} → {2}\n\nLa entrada bump se renombra a mask (y viceversa). Las rutas de texturas, los comentarios y la codificación no se tocan. ¿Aplicar?
tex.lensDone~{0}: material {1} → {2}
tex.lensNoChange~{0} ya tiene ese tipo de material.
stuff.preset.pick~Preajuste
stuff.preset.name~Nombre del preajuste
stuff.preset.body~Parámetros
stuff.preset.apply~Aplicar al archivo
stuff.preset.capture~Tomar del archivo actual
stuff.preset.save~Guardar preajuste
stuff.preset.delete~Eliminar preajuste
stuff.preset.hint~Un parámetro por línea: clave valor… (clave=valor también funciona, ; inicia un comentario). Los preajustes se guardan en conn.ini, sección [快捷修改].
stuff.preset.empty~El preajuste no tiene ninguna línea de parámetro.
stuff.preset.nothing~Nada que cambiar ({0} clave(s) ya coinciden).
stuff.preset.applied~Preajuste aplicado: {0} clave(s) en {1} ({2})
stuff.preset.noKeys~Este archivo no tiene ninguna de las claves habituales que capturar.
stuff.preset.captured~Se capturaron {0} clave(s) del archivo actual.
stuff.preset.needName~Escriba primero un nombre de preajuste.
stuff.preset.saved~Preajuste «{0}» guardado.
stuff.preset.confirmDelete~¿Eliminar el preajuste «{0}»?
btn.invert~Invertir
btn.notNeeded~No necesario
btn.selectAll~Seleccionar todo
dlg.optionalTitle~Archivos de salida opcionales
label.installGroup~Carpeta de instalación del modelo (p. ej. tank)
lbl.optionalCount~{0} opcional(es)
lbl.optionalNone~(ninguno)
lbl.optionalPack~Paquete de recursos (sonidos / FX)
lbl.optionalShared~Datos compartidos (cañones / munición / sonidos)
msg.badModelGroup~La carpeta de instalación del modelo debe ser un solo nombre de carpeta dentro de resource\entity (sin unidad ni separadores de ruta).
msg.gameSelected~{0} — {1}
msg.needModelGroup~Indique la carpeta de instalación del modelo (p. ej. tank). No pegue una ruta completa.
msg.noGamesFound~No se encontró ningún juego instalado: instale uno o pulse Examinar para elegir su carpeta.
msg.notAGameDir~Esta carpeta no es un juego reconocido de la serie Men of War.
msg.packModelFailed~Error al empaquetar: {0}
msg.packModelSummary~Empaquetados: {0} cañones, {1} proyectiles, {2} archivos de munición, {3} sonidos, {4} archivos de modelo/textura.
msg.packModelTitle~Empaquetar el modelo seleccionado
msg.packNoSelection~Primero seleccione un modelo en la lista.
pack.modelFilter~Paquete MOW|*.mow_quanolia|Todos los archivos|*.*
paint.active~Pintura
paint.bCreate~Crear
paint.bDelete~Eliminar
paint.bExport~Exportar
paint.bImport~Importar
paint.bOpen~Abrir
paint.createPrompt~Escriba un número, p. ej. #1, #2, #winter; no hace falta escribir la #.
paint.createTitle~Crear pintura
paint.created~Pintura creada: {0} ({1} archivos)
paint.deleteConfirmVariant~¿Eliminar la variante de pintura #{0}? La pintura predeterminada nunca se elimina.
paint.deleteDefault~La pintura predeterminada no se puede eliminar.
paint.deleted~Pintura eliminada: {0} ({1} archivos)
paint.exported~{0} archivo(s) de pintura exportados a {1}
paint.hint~Consejo: la imagen de vista previa se puede arrastrar directamente.
paint.importTitle~Elija la carpeta de pintura
paint.imported~Pintura importada: {0} ({1} archivos)
paint.noBase~No se encontraron texturas base en la carpeta de texturas del modelo, así que no se puede copiar una pintura nueva.
paint.noTextureDir~Este modelo no tiene carpeta de texturas: \n{0}
paint.previewDropped~Vista previa actualizada: {0}
paint.previewFailed~Imagen de vista previa no aceptada: {0}
paint.selectVariant~Primero seleccione una pintura en la lista.
paint.variantDefault~Predeterminada
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~Localizar
btn.c.rootDir~Raíz
btn.c.copyName~Copiar
btn.c.rename~Renombrar
btn.c.pack~Empaqu.
btn.c.install~Instalar
btn.c.redefineDef~Regenerar
btn.c.reinforce~Refuerzos
btn.c.compatCheck~Compat.
btn.c.deleteModel~Eliminar
btn.c.settings~Ajustes
label.c.modelRoot~Carpeta de modelos:
chk.c.allGroups~Todas
dlg.settingsIcons~Mostrar iconos de modelos en la lista
dlg.settingsIconsHint~Los iconos salen del 0.jpg / 0.png del propio modelo; solo se decodifican las filas visibles, así que una lista de decenas de miles de modelos sigue siendo rápida. Desactívelo para filas más bajas.
msg.renameBadName~Solo se permiten letras latinas, dígitos, - y _; sin caracteres chinos, espacios ni puntos.
msg.renameVariant~El nombre no debe terminar en _x o _xx: son los sufijos de las variantes de camuflaje y destrucción.
msg.renameSame~El nombre nuevo es igual al actual, no hay nada que cambiar.
msg.renameExists~El destino ya existe: {0}
msg.renameOfficial~Un modelo oficial ya usa [{0}]. Continuar reemplazará el modelo oficial. ¿Continuar?
msg.renameSummary~{0}: se moverán {1} elemento(s) de ruta y se reescribirán {2} archivo(s) de texto. ¿Continuar?
msg.handoffDone~[{0}] entregado a Mow_Player: pulse ctrl+V en el editor para pegar el tanque con su tripulación.
msg.handoffMissing~Información de entrega escrita, pero no se encontró Mow_Player.exe: {0}
dlg.settingsFont~Fuente de la interfaz
dlg.settingsFontSize~Tamaño de fuente
dlg.settingsFontHint~Se aplica a todo el programa; algunos campos de ancho fijo pueden necesitar reiniciar para alinearse del todo.
compat.precheckAsk~{0} referencia(s) no encontrada(s) en la versión de destino se desactivarán tras instalar. ¿Instalar de todos modos?
stuff.tab.official~Muestra oficial
stuff.official.append~Anexar a este archivo
stuff.official.none~No hay lista oficial de {0} (juego no seleccionado o falta el pak)
stuff.official.hint~Es el archivo oficial de la versión destino {0}/{1}; anexar no sobrescribe el texto existente.
stuff.official.appended~Oficial {0} anexado a {1}
msg.maxDirMissing~La carpeta de exportación de 3ds Max no está definida o falta: {0}
msg.syncDone~Actualización terminada: {0} archivo(s) copiados de {1} carpeta(s) de exportación
");
			// Returns the very dictionary that New produced and Load filled. Es makes no check of
			// its own on the number or content of the entries before handing it back.
			return d;
		}
	}
}
