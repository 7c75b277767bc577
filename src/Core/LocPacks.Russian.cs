/*
 * Builds the Russian interface strings as a single dictionary. Ru gets an empty string-to-string
 * map from New and passes it to Load with one verbatim text block. It then returns that same map.
 * The block holds one entry per line: a dotted key such as menu.file or msg.packSuccessBody, a
 * tilde, and the Russian text. The key prefixes (menu, btn, msg, dlg, compat, psd and so on) group
 * the entries by the part of the interface that uses them.
 */
using System.Collections.Generic;

namespace TortaNor.Core {
    internal static partial class LocPacks {
        /// <summary>
        /// Ru takes no arguments, so its result is fixed by the literal below. Adding, rewording or
        /// removing a string means editing only that literal. Lookups work by exact key: if a key
        /// is renamed here, any lookup that still uses the old name will miss, while the text under
        /// the new key goes unused until something asks for it.
        /// </summary>
        static Dictionary<string, string> Ru() {
            // Ru does not build d itself; New creates it. Ru returns this same reference after
            // Load, and Load receives it by value, not by ref. So any comparer or setup that New
            // gives the dictionary carries through to the caller unchanged.
            var d = New();
            // The text is a verbatim @ literal. Backslashes stay as typed: fx.confirm holds the
            // two characters \ and n rather than a line break, audit.found holds \r\n as four
            // characters, and msg.installBatchAsk holds two backslashes before {2}. A plain double
            // quote would end the literal unless it is doubled, which is why the values use «»
            // instead. The block opens with a line break after @" and has a few blank lines
            // between entries. An ampersand in menu and button text, as in &Файл, marks the
            // following letter as the Windows Forms access key.
            Load(d, @"
app.title~Mow — упаковка и установка моделей
app.subtitle~Инструмент MOD для Men of War / World of Tanks
menu.file~&Файл
menu.importPackage~&Открыть пакет…
menu.exportPackage~&Упаковать выбранную модель…
menu.openModDir~Открыть папку &MOD
menu.exit~В&ыход
menu.tools~&Инструменты
menu.packModel~&Упаковать модель
menu.installModel~&Установить модель
menu.deleteModel~&Удалить модель
menu.backupModel~&Резервная копия модели (.mow_bak)
menu.readInc~Прочитать &INC
menu.launchGame~Запустить &игру
menu.launchEditor~Запустить &редактор карт
menu.wotPaint~Установить окрас в &World of Tanks
menu.wtPaint~Установить окрас в War &Thunder
menu.refreshList~&Обновить список
menu.modManager~&Менеджер MOD
menu.editMod~&Редактировать MOD…
menu.view~&Вид
menu.language~Язык
menu.languageAuto~Авто (язык системы)
menu.settings~Настройки…
menu.help~&Справка
menu.about~О программе…
menu.licenses~Лицензии открытого кода…
menu.openLogs~Открыть папку журналов
menu.runSelfTest~Самопроверка совместимости
menu.compatCheck~Проверить &совместимость (текущий MOD)
list.col.model~Модель
list.col.file~Файл
list.col.entries~Записей
list.col.size~Размер
list.col.status~Состояние
list.col.type~Тип
list.col.path~Путь
status.enabled~Включён
status.disabled~Отключён
status.installed~Установлен
status.unknown~Неизвестно
status.gameMod~MOD игры
status.package~Пакет
btn.ok~ОК
btn.cancel~Отмена
btn.close~Закрыть
btn.browse~Обзор…
btn.pack~Упаковать
btn.install~Установить
btn.delete~Удалить
btn.refresh~Обновить
btn.save~Сохранить
btn.apply~Применить
btn.copyLicense~Копировать уведомление
btn.openLink~Открыть ссылку
btn.openFolder~Открыть папку
group.game~Игра
group.models~Модели / пакеты
group.mods~MOD этой игры
label.gameDir~Папка игры
label.gameVersion~Определённая версия
label.modTargetDir~Папка MOD для установки
label.exportDir~Папка экспорта / источника
label.selectedPackage~Выбранный пакет
label.entries~Содержимое
label.progress~Обработка…
label.hotkey~Горячая клавиша редактора
label.version~Версия
label.quickRepair~Быстрый ремонт
label.mod~MOD
label.gameExe~Папка игры (exe):
label.allProfiles~(все профили)
label.gameUser~Игрок:
label.modelParams~Параметры модели
label.modelRoot~Папка моделей (напр. tank):
label.detected~Определено
label.modInfo~Сведения о MOD
label.path~Путь
label.size~Размер
label.source~Папка источника
label.preview~Изображение превью (необязательно)
label.package~Пакет
label.installPlan~Файлы для записи
label.contents~Содержимое
label.entriesCount~Записей: {0}, {1}
label.name~Имя
label.modelFolder~Имя папки модели
label.displayName~Отображаемое имя
label.enabled~Включён
label.modName~Имя MOD
label.description~Описание
label.minVersion~Мин. версия игры
label.maxVersion~Макс. версия игры
label.fileId~ID файла
hint.pasteModHere~Перетащите папку MOD сюда, чтобы скопировать её в эту игру
hint.compressShare~Сжатие только для обмена; сам .mow_quanolia остаётся несжатым
hint.modelRoot~Относительно выбранной папки MOD. Пусто — весь MOD. «Сохранить» запомнит папку.
hint.modRootForModel~Папка модели
dlg.packTitle~Упаковка модели
dlg.packName~Имя пакета
dlg.packNameHint~Имя модели: используется как имя файла и заголовок пакета
dlg.packCompress~Дополнительно сжать для обмена
dlg.packBackup~Сохранить как резервную копию (.mow_bak)
dlg.packOutDir~Папка вывода
dlg.installTitle~Установка модели
dlg.installPickFile~Файл пакета
dlg.installPickFileHint~.mow_quanolia, .mow_bak или zip/7z/rar от старой версии
dlg.installGameHint~Выберите версию игры и папку MOD для записи
dlg.installTargetHint~Файлы пишутся в <MOD>\resource\… ; в entity.set добавляется include
dlg.settingsTitle~Настройки
dlg.settingsLanguage~Язык
dlg.settingsTheme~Оформление
theme.system~Как в Windows
theme.light~Светлое
theme.dark~Тёмное
theme.steel~Стальной синий
theme.warm~Тёплый песок
dlg.settingsThemeRestart~Оформление сохранено. Перезапустите инструмент, чтобы применить.
dlg.settingsProtection~Защита
dlg.settingsOnline~Онлайн-обновление и проверка активации
dlg.settingsOnlineHint~По умолчанию выключено. Старый сервер (oldserver.example) может не отвечать.
dlg.settingsExportDir~Папка экспорта по умолчанию
dlg.settingsEditorExe~Внешний текстовый редактор
dlg.licensesTitle~Лицензии открытого и стороннего кода
dlg.aboutTitle~О программе
dlg.modEditor~Редактор MOD
dlg.textEditor~Текстовый редактор
dlg.previewTitle~Выбор изображения превью
dlg.backupTitle~Резервная копия модели
dlg.backupHint~Сохраняет выбранный MOD как .mow_bak в папку экспорта. Для восстановления используйте «Установить пакет».
dlg.settingsHotkey~Горячая клавиша вставки в редакторе
dlg.settingsCompress~Дополнительно сохранять zip для обмена
dlg.settingsBackup~Писать резервные копии .mow_bak
dlg.settingsProtectHint~Уровень защиты применится при следующем запуске.
dlg.modInfoTitle~Изменить mod.info
editor.modLabel~MOD
editor.filter~Фильтр
editor.filterHint~Фильтр файлов по имени или расширению
editor.tabText~Текст
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~Превью
editor.binary~Двоичный файл. Двойной щелчок откроет его программой системы; сохранение текста недоступно.
editor.noMod~В этой игре ещё нет MOD. Сначала создайте или импортируйте его.
editor.modMissing~mod.info отсутствует
editor.incHint~Include-файлы этого MOD. Игра загрузит их только после include в entity.set; двойной щелчок — редактировать.
editor.noPreview~(нет изображения превью)
editor.find~Найти
editor.findPrev~Искать выше
editor.findNext~Искать ниже
editor.replace~Заменить
editor.replaceAll~Заменить всё
editor.replaceWith~Заменить на
editor.lines~Строк: {0}
type.text~Текст
type.image~Изображение
type.model~Модель
type.inc~INC
type.binary~Двоичный
type.preview~Превью
about.version~Версия
about.author~Автор
about.build~Сборка
about.description~Упаковывает модели техники Men of War в .mow_quanolia и устанавливает их обратно в игру или папку MOD. Формат побайтно совместим с исходным инструментом на EPL.
about.compatibility~Формат пакета
about.compatBody~Читает и записывает .mow_quanolia / .mow_bak, созданные исходным инструментом.
about.thanksTitle~Благодарности
about.thanks~Спасибо всем, кто делился моделями танков и окрасами, а также сообществам игр.
about.licenseButton~Лицензии открытого кода
about.protectionLabel~Защита включена
about.website~Сайт
lic.header~Сторонние компоненты и открытый код
lic.intro~В этой сборке нет кода под copyleft. Текст лицензии остаётся у компонента; щёлкните запись, чтобы открыть официальную страницу.
lic.colComponent~Компонент
lic.colLicense~Лицензия
lic.colRole~Где используется
lic.keptHeader~Используется
lic.keptIntro~Только разрешительные лицензии или компоненты среды выполнения. Их исходный код в проект не скопирован.
lic.obligationHeader~Обязательства по лицензиям
lic.obligationIntro~Что нужно сохранять при повторном распространении моделей или этого инструмента.
lic.ourImplementation~Написано для этого проекта
lic.clickHint~Двойной щелчок по записи открывает страницу лицензии в браузере.
lic.gameAssets~Игровые ресурсы
lic.gameAssetsNote~Файлы Men of War / World of Tanks не входят в этот инструмент. Модели и окрасы принадлежат их авторам; при обмене соблюдайте их разрешения.
msg.noGameDir~Сначала выберите папку игры.
msg.notAMowPackage~В этом файле нет маркеров контейнера .mow_quanolia.
msg.packSuccess~Упаковка завершена
msg.packSuccessBody~Пакет [{0}] записан в {1}. Для установки используйте этот инструмент.
msg.backupSuccessBody~Копия [{0}] записана в {1}. Для восстановления используйте этот инструмент.
msg.installSuccess~Установка завершена
msg.installSuccessBody~Записей {0} в {1}
msg.deleteConfirm~Удалить модель [{0}]?
msg.deleteDone~Модель удалена
msg.compressed~Сжато в {0}
msg.compressSkipped~Сжатие пропущено
msg.selftestTitle~Самопроверка совместимости
msg.selftestPass~Все проверки ({0}) пройдены. Повторная запись прочитанного пакета даёт побайтно идентичный файл.
msg.selftestFail~Пройдено {0}, ошибок {1}. Смотрите вывод консоли.
msg.gameDirNotFound~Папка не найдена: {0}
msg.modNeedsEnabled~Установлено. Если MOD не появился, включите [{0}] в игре.
msg.writeFailed~Не удаётся записать {0}. Проверьте права или закройте файл в игре.
msg.unsupportedArchive~{0} — архив {1}. В этой сборке нет декодера под copyleft: установите его или распакуйте и откройте .mow_quanolia внутри.
msg.restartForLanguage~Язык интерфейса изменён.
msg.nothingSelected~Сначала выберите запись.
msg.pickFile~Выберите файл
msg.confirmOverwrite~{0} уже существует. Перезаписать?
msg.externalZipMissing~Не удаётся прочитать локальный заголовок архива.
msg.protectionWarn~Внимание: {0}
msg.hotkeyRegistered~Горячая клавиша редактора {0} зарегистрирована
msg.hotkeyFailed~Горячая клавиша редактора {0} занята другой программой
msg.insertHint~Выберите модель и нажмите {0}, когда фокус в редакторе карт.
msg.binaryFile~Двоичный файл. Редактируемого текста нет.
msg.fileMissing~Файл не найден: {0}
msg.revertConfirm~Отменить несохранённые изменения?
msg.planConflicts~Файлов уже существует: {0}; они будут перезаписаны.
msg.modToggleFailed~Не удаётся изменить состояние MOD: {0}
msg.noOptionsFile~options.set не найден. Запустите игру с этим профилем один раз и повторите.
msg.toggleDone~MOD [{0}] теперь {1}.
msg.packDoneDetail~Файлов: {0}, {1}
msg.backupDone~Копия записана в {0}
msg.deleteFailed~Не удалось удалить: {0}
msg.paintTitle~Установка окраса
msg.paintSource~Папка окраса
msg.paintTarget~Папка игры
msg.paintName~Имя папки скина
msg.paintHint~Файлы копируются с сохранением путей в res_mods\<версия>\ для World of Tanks или UserSkins\<имя>\ для War Thunder.
msg.paintDone~Скопировано файлов: {0} в {1}
msg.paintFailed~Ошибка установки окраса: {0}
msg.copyDone~Скопировано в буфер обмена.
msg.readFailed~Не удаётся прочитать пакет: {0}
msg.buildFailed~Ошибка упаковки: {0}
msg.installFailed~Ошибка установки: {0}
msg.needPackage~Сначала выберите файл пакета.
msg.needModName~Введите или выберите имя папки MOD.
msg.noFiles~В папке источника нет файлов модели.
msg.overwriteTitle~Перезапись
msg.badName~Сначала введите имя.
msg.dragCopied~MOD скопирован в {0}
msg.modNameEmpty~Введите имя MOD.
msg.modNameInvalid~Имя содержит символы, недопустимые Windows в имени папки.
msg.modNameReserved~Это имя зарезервировано Windows.
msg.modExists~MOD [{0}] уже существует.
msg.modCreateTitle~Новый MOD
msg.modNameLabel~Имя папки / MOD
msg.modCreateDone~MOD [{0}] создан. Добавьте файлы, заполните mod.info и превью.
msg.modRenameTitle~Переименовать MOD
msg.modRenameDone~MOD переименован в [{0}].
msg.modCopyTitle~Копировать MOD
msg.modCopyDone~MOD скопирован в [{0}].
msg.modDeleteConfirm~Удалить MOD [{0}]? Он будет перемещён в корзину и убран из списка включённых.
msg.modDeleteDone~MOD удалён.
msg.modImportTitle~Импорт папки MOD
msg.modImportNeedsInfo~В этой папке нет mod.info — это не MOD.
msg.modImportDone~MOD импортирован в {0}
msg.dropNoGame~Сначала выберите версию игры, затем перетащите архив в окно.
msg.dropNoMod~Сначала выберите или создайте MOD — перетащенные файлы устанавливаются в текущий MOD.
msg.dropUnsupported~Перетащите пакет .mow_quanolia / .mow_bak / .zip / .rar / .7z или папку MOD с resource.
msg.dropImportTitle~Импортировать папку MOD?
msg.dropImportBody~Скопировать «{0}» в выбранную версию игры как MOD?
msg.overwriteMod~MOD «{0}» уже существует. Полностью заменить его?
msg.zipModDone~MOD из архива установлен: записано файлов — {0}, сохранено общих — {1}.
msg.modExportTitle~Экспорт MOD в папку
msg.modExportDone~MOD экспортирован в {0}
msg.modOverwrite~MOD [{0}] уже есть в цели. Заменить?
msg.selectModFirst~Сначала выберите MOD.
msg.fileSaved~{0} сохранён ({1}).
msg.fileReplaced~{0} заменён.
msg.fileSaveFailed~Не удаётся сохранить {0}: {1}
msg.fileReadFailed~Не удаётся открыть {0}: {1}
msg.discardChanges~Отменить несохранённые изменения {0}?
msg.discardInfo~Отменить несохранённые изменения mod.info?
msg.infoSaved~mod.info сохранён.
msg.infoNameEmpty~В mod.info нужно заполнить name.
msg.previewSet~Превью установлено на 0.jpg.
msg.previewRemoved~Превью удалено.
msg.previewFailed~Не удаётся установить превью: {0}
msg.fixCreated~Создан {0}, строка include добавлена.
msg.fixAdded~Строка include добавлена в entity.set.
msg.fixAlready~entity.set уже содержит {0}.
msg.deleteFileConfirm~Удалить {0}?
msg.deleteFileDone~Файл удалён.
msg.filesAdded~Добавлено файлов: {0}.
msg.externalOpenFailed~Не удаётся открыть: {0}
msg.refreshed~Список обновлён.
msg.indexLoading~Чтение списка моделей…
msg.rootSaved~Папка моделей сохранена.
msg.newFolderTitle~Новая папка
msg.folderName~Имя папки
msg.folderCreated~Создано {0}
msg.mdlMissing~Рядом с этим .def нет .mdl.
msg.maxMissing~Рядом с этой моделью нет .max.
msg.copyNameTitle~Копировать модель как
msg.renameTitle~Переименовать модель
msg.newBaseName~Новое имя файла (без расширения)
msg.copyNameDone~Скопировано в {0}.
msg.renameDone~Переименовано в {0}.
msg.redefineNone~У всех .mdl в этой папке уже есть .def.
msg.redefineDone~Создано {0} для {1} .mdl без def.
msg.selectionSaved~Список включённых записан в {0} файл(ов) options.
msg.createInfo~У этого MOD нет mod.info. Создать по имени папки?
msg.defBinary~Это не текстовый def: {0}
msg.noModel2~Модель не выбрана
msg.propsSaved~Атрибуты сохранены ({0}).
msg.propsNoChange~Нет изменений для сохранения.
status.ready~Готово
status.protection~Защита
prot.level0~Выключено
prot.level1~Предупреждение
prot.level2~Блокировка
common.unknownVersion~(не определено)
common.none~(нет)
common.yes~Да
common.no~Нет
common.auto~Авто
common.off~Выкл.
preview.unknown~Не распознано
tab.models~Модели
tab.modload~Загрузка MOD
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
btn.createEmptyMod~Создать пустой MOD
btn.reload~Перечитать
btn.runGame~Запустить игру
btn.runEditor~Запустить редактор
btn.new~Новый
btn.rename~Переименовать
btn.editDef~Изменить Def
btn.editMdl~Изменить Mdl
btn.max~Max
btn.locate~Найти
btn.rootDir~Корневая папка
btn.copyName~Копировать как…
btn.installModel~Установить модель
btn.redefineDef~Пересоздать def
btn.saveSelection~Сохранить выбор
btn.saveSelectionCount~Сохранить выбор ({0})
btn.editInfo~Изменить mod.info
btn.modifyInfo~Изменить mod.info
btn.saveInc~Сохранить INC
btn.saveProps~Сохранить атрибуты
btn.detect~Определить
btn.open~Открыть
btn.installPackage~Установить пакет…
btn.packModel~Упаковать модель…
btn.backup~Резервная копия…
btn.launchGame~Запустить игру
btn.launchEditor~Запустить редактор
btn.editMod~Редактировать MOD…
btn.newMod~Новый MOD…
btn.importMod~Импорт MOD…
btn.exportMod~Экспорт MOD…
btn.copyMod~Дублировать…
btn.renameMod~Переименовать…
btn.deleteMod~Удалить MOD
btn.openModFolder~Открыть папку
btn.saveText~Сохранить
btn.revert~Вернуть
btn.openExternal~Открыть внешней программой
btn.replaceFile~Заменить…
btn.addFiles~Добавить файлы…
btn.deleteFile~Удалить файл
btn.exportFile~Экспорт файла…
btn.saveInfo~Сохранить mod.info
btn.edit~Изменить
btn.openIncDir~Открыть папку INC
btn.openFxDir~Открыть папку FX
btn.addInclude~Добавить include
btn.setPreview~Установить изображение…
btn.remove~Убрать
btn.fixEntity~Исправить entity.set
chk.copy~copy
chk.dev~Режим разработчика
btn.reinforce~Усиление…
lbl.reinId~ID юнита
lbl.reinSide~Сторона
lbl.reinCategory~Категория
lbl.reinButton~Кнопка меню
lbl.reinLevel~Уровень
lbl.reinCost~Цена
lbl.reinHint~Записывает quanolia_units.set внутрь MOD и подключает его к копии vehicles.set в MOD. Боты берут юнитов из того же набора, поэтому будут покупать его автоматически.
btn.reinAdd~Записать в MOD
btn.reinRemove~Удалить из MOD
rein.injected~Юнит уже есть в меню усиления этого MOD.
rein.notInjected~Юнита ещё нет в меню усиления этого MOD.
rein.added~Юнит {0} записан в меню усиления MOD.
rein.removed~Юнит {0} удалён из меню усиления MOD.
rein.noMod~Сначала выберите папку MOD.
rein.invalidId~ID юнита {0} содержит недопустимые символы.
rein.noGamePak~gamelogic.pak не найден в {0}.
rein.noVanillaUnits~Не удалось прочитать исходный vehicles.set из gamelogic.pak: {0}
msg.reinFailed~Не удалось записать запись усиления: {0}
msg.reinInstallFailed~Модель установлена, но запись усиления не удалась: {0}
chk.reinforce~После установки настроить меню усиления и автоспавн ботов (только MOD)
dlg.reinforceTitle~Меню усиления и автоспавн ботов
chk.reinMenu~Добавить в меню усиления MOD
lbl.reinGroup~Группа меню
lbl.reinDerived~Значения берутся из unitset этой версии игры (gamelogic.pak); параметры разных версий не смешиваются.
lbl.reinOfficialFailed~Не удалось прочитать официальный unitset: {0}
lbl.reinStateOn~Усиление: уже в этом MOD
lbl.reinStateOff~Усиление: ещё не записано
grp.bot~Автоспавн ботов
chk.bot~Добавить в список покупок ботов
lbl.botClass~Класс бота
lbl.botPriority~Приоритет
lbl.botPhase~Этап покупки
bot.allPhases~Все этапы
lbl.botHint~Изменяется только копия официального скрипта ботов внутри MOD; папка игры не затрагивается.
lbl.botStateOn~Автоспавн ботов: уже в этом MOD
lbl.botStateOff~Автоспавн ботов: ещё не записан
bot.noScript~В gamelogic.pak этой версии нет скрипта покупок ботов (bot.data*.lua).
bot.sideMissing~В списке покупок ботов нет стороны «{0}».
bot.phaseMissing~Этапа покупки {0} нет (в этой версии их {1}).
msg.botFailed~Не удалось записать автоспавн ботов: {0}
rein.addedBoth~Для «{0}» записаны меню усиления и автоспавн ботов.
rein.botRemoved~Юнит «{0}» удалён из автоспавна ботов.
btn.skip~Пропустить
col.model~DEF (сначала распакуйте пакет)

col.file~Файл
col.size~Размер
col.created~Создан
col.modified~Изменён
col.modDir~Папка MOD
col.modSize~Размер MOD
col.enabled~Включён
col.directory~Папка
col.group~Группа
model.total~Всего: {0}
chk.allGroups~Все папки
subtab.weapon~Вооружение
subtab.ammo~Боезапас танка
subtab.fire~Данные стрельбы
subtab.shell~Связанные снаряды
subtab.tank~Параметры танка
subtab.inc~Настройка INC
subtab.texture~Параметры текстур
subtab.speed~Скорость
subtab.rotate~Наведение / скорость поворота

subtab.paint~Окраска
warn.multiMod~Одновременная загрузка нескольких MOD обычно вызывает конфликты. Включайте несколько MOD, только если это окрасы или одиночные модели.
armor.front~Лоб
armor.side~Борт
armor.rear~Корма
armor.top~Верх
armor.skirt~Включить экраны
speed.max~Макс.
speed.normal~Норм.
speed.slow~Медл.
speed.track~Гусеницы
speed.fuel~Топливный бак
speed.power~Мощность
speed.paint~Окраска
stuff.hint~Поля доступны, только если ключ есть в выбранном файле. Сохранение заменяет только числа.
stuff.openAmmo~Открыть ammo
stuff.deleteAmmo~Удалить ammo
stuff.caliber~Калибр
stuff.speed~Начальная скорость
stuff.damage~Урон
stuff.range~Дальность
stuff.rate~Выстр./мин
stuff.reload~Перезарядка
stuff.restore~Время восстановления
stuff.gravity~Гравитация
stuff.flight~Скорость полёта
ext.find~Найти
ext.replaceWith~Заменить на
ext.findPrev~Искать выше
ext.findNext~Искать ниже
ext.replaceAll~Заменить всё
ext.matchCase~Учитывать регистр
ext.modify~Изменить
ext.insert~Вставить
ext.delete~Удалить
ext.replacedCount~Замен: {0}.
inc.hint~Совет: если правка ломает MOD, лучше оставить файл пустым, чем угадывать.
inc.revert~Отменить изменения
fx.title~FX траектория BMP → TGA, только AS2 3.260
fx.note~Каждый .bmp преобразуется в несжатый 32-битный .tga рядом. Более новые .tga пропускаются.
fx.recursive~Включая подпапки
fx.convert~BMP → TGA
fx.folder~Папка FX
fx.confirm~Преобразовать BMP в\n{0} ?
fx.converted~Преобразовано файлов: {0}.
fx.skipped~Пропущено файлов: {0}.
probe.title~Отчёт о структуре пакета
btn.search~Поиск
wm.title~Оружейные точки
wm.type~Тип
wm.weapon~Орудие
wm.ammo~Боеприпас
wm.magazine~Магазин
wm.muzzle~Дуло
wm.weaponRequired~Имя орудия не может быть пустым.
wm.countInvalid~Размер магазина должен быть целым положительным числом.
wm.saved~Точка крепления орудия сохранена ({0}).
wm.place~Позиция
wm.filling~Заряд
wm.basic~Переключение правой кнопкой

wm.direction~Направление
wm.gunner~Стрелок
wm.charger~Заряжающий
wm.add~Добавить
wm.apply~Применить
wm.remove~Удалить
wm.placeRequired~Имя позиции не может быть пустым.
wm.confirmRemove~Удалить позицию {0}?
wm.typeAA~Зенитный
wm.typeHull~Корпус
wm.typeCoax~Спаренный
wm.typeRear~Кормовой
wm.typeLeft~Левый
wm.typeRight~Правый
menu.copyDesktop~Копировать MOD на рабочий стол
menu.copyOtherVersion~Копировать MOD в другую версию…
menu.bmpToTga~Инструмент BMP → TGA…
menu.maxDir~Папка экспорта 3ds Max…
menu.openMaxDir~Открыть папку экспорта 3ds Max
menu.updateFiles~Обновить файлы моделей
msg.copyDesktopDone~Скопировано в {0}
msg.copyDesktopFailed~Не удалось скопировать: {0}
msg.copyOtherPick~Выберите папку игры (где находится mods).
msg.copyOtherDone~MOD скопирован в {0}
msg.copyOtherExists~В цели уже есть [{0}]. Перезаписать?
msg.maxDirSet~Папка экспорта 3ds Max: {0}
msg.bmpPick~Выберите папку с BMP-файлами
msg.bmpDone~Преобразовано: {0}, пропущено: {1}.
stuff.mass~Масса
stuff.penetration~Бронепробитие
stuff.explosive~ВВ
stuff.projectileDamage~Урон снаряда
stuff.weight~Вес
stuff.spreading~Разброс
stuff.detonation~Толщина детонации
stuff.revert~Отменить
stuff.editorTitle~Редактор оружия и боеприпасов
stuff.editHint~Таблица строится по выбранному файлу, поэтому в каждой версии игры свои поля. При сохранении заменяются только изменённые значения, остальные байты остаются как есть.
stuff.noParams~В этом файле нет параметров для редактирования.
stuff.tab.basic~Основные
stuff.tab.numbers~Все числа
stuff.tab.text~Текст
stuff.tab.flags~Флаги
stuff.kind.gun~Пушка / оружие
stuff.kind.weapon~Оружие
stuff.kind.ammo~Боеприпасы / снаряд
stuff.kind.other~Файл параметров
stuff.pattern~Шаблон
stuff.tags~Теги
stuff.badValue~{0}: нужно число или простой текст без кавычек.
menu.copyDesktopAll~Копировать все MOD на рабочий стол…
msg.copyAllConfirm~Скопировать MOD ({0} шт.) в новую папку на рабочем столе?
msg.copyAllNone~Нет MOD для копирования.
msg.copyAllDone~Скопировано MOD: {0} в {1}
col.type~Тип
btn.add~Добавить
btn.modify~Изменить
btn.mountSave~Сохранить изменения
btn.newDir~Создать
msg.newDirName~Имя новой папки модели (в resource\entity):
msg.newDirDone~Создана папка модели [{0}].
armor.shieldArgs~Параметры экрана
subtab.gun~Параметры орудия
gun.title~Параметры орудия
gun.hint~Читает и записывает файл .stuff орудия выбранной установки; остальные байты не меняются.
gun.selectHint~Выберите установку оружия выше, чтобы изменить файл орудия.
gun.current~Орудие: {0}
gun.missing~Файл орудия для [{0}] не найден в этом MOD или папке игры.
gun.binary~Файл орудия бинарный, графическое редактирование невозможно.
gun.more~Дополнительные параметры…
gun.adaptive~Навесная траектория (adaptive)
gun.automatic~Автоматический огонь
gun.from~ссылка (from)
gun.desc~Описание
gun.caliber~Калибр
gun.mag~Магазин
gun.fireSound~Звук выстрела
gun.reloadSound~Звук перезарядки
gun.recharge~Перезарядка
gun.recovery~Возврат
gun.gravity~Гравитация
gun.range~Дальность
gun.speed~Скорость снаряда
gun.damage~Урон
gun.accuracy~Таблица точности
gun.penetration~Пробитие
gun.rate~Скорострельность / мин
gun.flight~Скорость полёта
inv.item~Предмет
inv.preset~Шаблон
inv.size~Размер
inv.weight~Вес
inv.hint~Двойной щелчок по предмету — редактирование; шаблоны вставляют готовую запись инвентаря.
ammo.selectHint~Выберите установку, чтобы увидеть связанные снаряды.
ammo.related~Связанные снаряды для калибра [{0}]
tank.turretSpeed~Скорость башни
tank.gunSpeed~Скорость орудия
tank.limitA~Предел A
tank.limitB~Предел B
inc.newBlock~Для этой модели ещё нет блока; при сохранении он будет добавлен в {0}
tex.file~Файл
tex.path~Путь
tex.hint~Текстуры, на которые ссылаются .def/.mdl, и локальные изображения в папке модели.
tex.filter~Изображения|*.dds;*.tga;*.bmp;*.png;*.jpg|Все файлы|*.*
dlg.optionalHint~Общие данные отмечены по умолчанию: без них юниты MOD не загрузятся. Файлы модели устанавливаются всегда; снимайте галочки только для того, что уже есть в игре.
paint.install~Установить окрас…
paint.pack~Упаковать окрас…
paint.delete~Удалить окрас
paint.noModel~Сначала выберите модель.
paint.noFiles~В этой папке нет изображений окраса.
paint.installed~Файлов окраса установлено: {0} → {1}
paint.packDone~Окрас упакован: {0} файлов → {1}
paint.filter~Пакет окраса|*.zip|Все файлы|*.*
paint.deleteConfirm~Удалить этот файл окраса? {0}
paint.deleteDone~Файл окраса удалён: {0}
paint.deleteBlocked~Можно удалять только файлы из папки текстур этой модели. Официальные текстуры игры не затрагиваются.
paint.selectFile~Сначала выберите файл текстуры в списке.
lbl.unitName~Название юнита
btn.deleteModel~Удалить модель…
msg.deleteModelConfirm~Удалить только эту модель? {0} | Удаляются модель, её повреждённые варианты, её текстуры и её записи в меню, ботах и названии. Общее оружие, боеприпасы, звуки и другие модели сохраняются.
msg.deleteModelDone~Модель удалена: {0} ({1} элементов)
msg.deleteModelFailed~Не удалось удалить: {0}
msg.nameFailed~Не удалось записать название юнита: {0}
delete.noFolder~Папка модели не найдена: {0}
compat.title~Автоматическая совместимость версий
compat.header~Автоматическая совместимость ({0})
compat.applied~Автоматических исправлений: {0}, предупреждений: {1}.
compat.noPak~В целевой версии нет resource\gamelogic.pak; автоматическая совместимость недоступна.
compat.noOfficial~Не удалось прочитать официальные данные целевой версии: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: {1} отсутствует в целевой версии; строка отключена
compat.removeAttr~{0}: {1} отсутствует в целевой версии; атрибут удалён
compat.removePlace~{0}: {1} отсутствует в целевой версии; слот оружия отключён
compat.warning~предупреждение: {0}
compat.reportSaved~Отчёт сохранён: {0}
compat.installBody~Выполнена автоматическая совместимость версий: {0}
goh.title~Усиление завоевания (Gates of Hell)
goh.intro~Gates of Hell не использует vehicles.set. Строка юнита копируется из официального списка завоевания и исследований этой версии, поэтому все параметры остаются родными.
goh.side~Нация
goh.ref~Опорный юнит (тот же класс)
goh.refHint~Копируется официальная строка опорного юнита; меняются только id и цена.
goh.research~Открыть в исследованиях завоевания
goh.bot~Добавить в список покупок ИИ (conquest lua)
goh.noPak~gamelogic.pak не найден; данные завоевания недоступны.
goh.noUnits~Для этой нации не найден список юнитов завоевания.
goh.noResearch~Файл исследований не найден; юнит добавлен только в список завоевания.
goh.noBot~Скрипт покупок ИИ не найден; запись для ИИ пропущена.
goh.done~Юнит «{0}» добавлен в список завоевания MOD.
goh.removed~Юнит «{0}» удалён из списка завоевания MOD.
goh.stateOn~Запись завоевания: есть в этом MOD
goh.stateOff~Запись завоевания: ещё не записана
goh.failed~Не удалось записать запись завоевания: {0}
compat.groupMapped~Заменено параметрами целевой версии ({0}):
compat.groupDropped~Не используется этой версией, отключено ({0}):
compat.groupUnused~Не используется официальными моделями этой версии, оставлено ({0}):
compat.unusedValue~{0}: {1} отсутствует в этой версии; оставлено без изменений
compat.unusedBlock~{0}: {1} не используется официальными моделями этой версии; оставлено без изменений
compat.summary~Заменено: {0}, отключено: {1}, не используется: {2}.
compat.dlgTitle~Отчёт о совместимости
compat.dlgIntro~Цель: {0} · образцов официальных DEF: {1}. Зелёный = заменено параметрами целевой версии; оранжевый = не используется этой версией (отключено); серый = не используется официальными моделями (оставлено).
compat.noSchema~Официальный entity pak не найден; использование параметров не проверялось.
compat.previewTitle~Проверка совместимости (предпросмотр)
compat.previewNote~Только предпросмотр: ничего не записывается. Файлы модели и compat_report.txt остаются без изменений.
compat.noDiff~Различий не найдено: модель уже соответствует целевой версии.
compat.notRun~Проверка совместимости не выполнена: {0}
compat.catalogError~Официальные данные целевой версии: {0}
btn.compatCheck~Проверить &совместимость
compat.checkTitle~Проверка совместимости: {0}
compat.checkDone~Проверено {0}: различий — {1}.
compat.colFile~Файл
compat.colLine~Строка
compat.colParam~Параметр
compat.colFrom~В модели
compat.colResult~Результат
compat.resultMap~→ {0} (заменено)
compat.resultComment~отключено (не используется)
compat.resultRemove~атрибут удалён
compat.resultUnused~не используется (оставлено)
compat.btnSave~Сохранить отчёт…
compat.btnCopy~Копировать
compat.btnClose~Закрыть
compat.copied~Отчёт скопирован в буфер обмена.
compat.saved~Отчёт сохранён: {0}
compat.param.include~include
compat.param.macro~макрос
compat.param.weapon~оружие
compat.param.ammo~боеприпасы
compat.param.item~предмет
compat.param.pattern~схема
compat.param.filling~зарядка
compat.param.entity~объект
menu.psd~Сгенерировать PSD иконок
dlg.psdTitle~Сгенерировать PSD иконок
dlg.psdHint~Размер измеряется по самой целевой игре: уже экспортированные иконки в МОДе, распакованная папка interface, официальный pak, затем измеренные на этом ПК значения. После этого в библиотеке шаблонов ищется точный размер; близкий размер никогда не подставляется, а если измерить нечего — строка объясняет причину.
psd.role.icon~Иконка юнита (4 состояния)
psd.role.small~Малая иконка (4 состояния)
psd.role.portrait~Портрет (4 состояния)
psd.role.structure~Схема конструкции
psd.role.vehicle~Вид техники (body)
psd.col.use~Назначение
psd.col.size~Измеренный размер
psd.col.group~Группа шаблонов
psd.col.state~Статус
psd.state.ready~Готово
psd.state.readyMany~Готово — группа {0}
psd.source~Измерено по {0}
psd.btn.generate~Создать и открыть
psd.btn.copyOnly~Только скопировать
psd.btn.openDir~Открыть папку иконок
psd.wait~Ожидание (с)
psd.err.noRole~Неизвестное назначение иконки.
psd.err.noMod~Сначала выберите папку МОДа.
psd.err.noModel~Сначала выберите модель.
psd.err.noSize~Не удалось измерить реальный размер {0} в этой игре.
psd.err.noTemplate~В библиотеке нет шаблонов размера {0} — он нужен для {1}.
psd.err.writeFailed~Не удалось скопировать шаблоны.
psd.err.noEditor~На этом ПК нет программы, связанной с файлами .psd.
psd.err.nothingWritten~Ничего не записано.
psd.err.nothingSelected~Отметьте хотя бы одну строку со статусом «Готово».
psd.roleAbsent~В этой игре нет иконок {0}.
psd.missing.vehicle~Для вида техники нужны body/turret.ebm и файлы damage — они ещё не извлечены.
psd.library~Библиотека шаблонов: групп {0}, файлов {1}
psd.models~Модель: {0}
psd.modelsMany~Моделей {0}, первая: {1}
psd.busy~Копирую шаблоны, открываю редактор, жду и убираю…
psd.done~Создано PSD: {0}, удалено после {2} с: {1}. Готовую иконку экспортируйте в TGA с тем же именем в ту же папку.
psd.noEditor~{0} — {1} PSD останутся в МОДе.
psd.keptFiles~Скопировано PSD: {0}, папка {1}
menu.showHide~Показать / скрыть панель
msg.panelHidden~Правая панель параметров скрыта, список моделей на всю ширину.
msg.panelShown~Правая панель параметров снова видна.
btn.locateFile~Найти файл
stuff.searchLabel~Поиск параметров
stuff.searchHits~Показано {0} из {1}
btn.packAll~Упаковать все…
btn.c.packAll~Упаковать все
pack.batchHint~Упаковать {0} моделей из списка, по пакету на каждую, в эту папку
busy.packing~Упаковка {0}…
busy.writing~Запись {0}…
busy.compressing~Сжатие {0}…
busy.installing~Установка в {0}…
busy.compat~Исправление ссылок под целевую версию…
busy.cancelling~Отмена…
msg.packBatchNone~Список пуст - упаковывать нечего.
msg.packBatchDone~Упаковано {0} моделей, сбоев: {1}. Папка: {2}
msg.packBatchDoneShort~Пакетная упаковка: успешно {0}, сбоев {1}
msg.packBatchCancelled~Отменено после {0} из {1} моделей.
menu.testMissionA~Тестовое задание A (map\1\0.mi)
menu.testMissionB~Тестовое задание B (map\1\99.mi)
msg.testMissionDone~{0} записан в {1}\nЗапустите в игре карту «1», чтобы прокатиться.
msg.testMissionBackedUp~Прежний файл сохранён как {0}
msg.testMissionShort~Тестовое задание обновлено: {0} -> {1}
menu.installBatch~Установить пакетов…
msg.installBatchPick~Выберите папку с пакетами .mow_quanolia
msg.installBatchNone~В этой папке нет ни одного пакета (.mow_quanolia / .mow_bak / zip / 7z / rar).
msg.installBatchNeedGroup~Сначала выберите «Каталог установки моделей» на странице моделей: пакетная установка кладёт все юниты в один каталог.
msg.installBatchAsk~Установить {0} пакет(ов) в мод {1}, каталог моделей \\{2}? Общие пушки/боеприпасы/звуки включаются — без них юниты не загрузятся.
msg.installBatchDone~Установлено {0} пакетов, сбоев: {1}. Мод: {2}
msg.installBatchDoneShort~Пакетная установка: успешно {0}, сбоев {1}
msg.installBatchCancelled~Отменено после {0} из {1} пакетов.
msg.installBatchNoteSuffix~ исправлений путей
menu.systemInfo~Сведения о системе…
dlg.systemInfoTitle~Сведения о системе
sysinfo.none~нет
sysinfo.app~Программа
sysinfo.env~Окружение
sysinfo.paths~Пути
sysinfo.games~Установленные игры
sysinfo.settings~Текущие настройки
sysinfo.protection~Защита
sysinfo.selftest~Проверка совместимости
sysinfo.verified~Что действительно проверено
sysinfo.verifiedBody~Откалибровано на реальных данных: установка -> перепаковка сравнены побайтно на 34 оригинальных пакетах, раскладка установки сверена с фактической папкой mods, размеры иконок сняты с паков и MODов AS2/CTA, запись тестового задания взята из собственного 1.mi игры и официальной миссии, прочитанной из map.pak.\nПокрыто только синтетическими примерами: несколько веток межверсионного маппинга, пути отмены и продолжения при пакетной установке и упаковке.\nНе проверено в игре: отображается и стреляет ли установленная единица — на машине разработки не поднимается GPU-контекст, этот шаг за вами.
btn.copyAll~Копировать всё
msg.sysInfoCopied~скопировано в буфер обмена
msg.gameDirMissing~Папка игры в настройках не существует: {0}  — ищу другие установки на этом компьютере…
dlg.preflightTitle~Проверка мода перед запуском
menu.preflight~Проверка мода перед запуском…
preflight.mod~Папка мода
preflight.game~Папка игры
preflight.scanned~Проверено текстовых файлов
preflight.clean~Всё чисто — ничего, что мешало бы игре запуститься, нет.
preflight.found~Проблем: {0}; автоматически исправимых: {1}
preflight.repair~Исправить доступное
preflight.repairConfirm~Будут перезаписаны файлы мода ({0} шт.). Рядом с каждым оригиналом останется копия .bak. Продолжить?
preflight.running~Проверяю мод…
preflight.allFixed~Всё исправляемое исправлено; повторная проверка чистая.
preflight.remaining~Осталось проблем: {0} — недостающие файлы нужно добавить вручную.
preflight.repairFailed~Исправление не выполнено.
sysinfo.gamelog~Собственный журнал игры (game.log)
armor.title~Бронирование
msg.modelReadFailed~Эту модель не удалось прочитать: {0} — {1} (подробности в папке logs)
sysinfo.slowui~Время отклика интерфейса в этом запуске
sysinfo.slowHint~Действия дольше {0}ms пишутся в журнал; цифры ниже — замер этого запуска.
dlg.auditTitle~Проверка чтения
menu.auditRead~Проверка чтения (все модели)…
audit.progress~Читаю модель {0} / {1}…
audit.clean~Все {0} моделей прочитались без ошибок.
audit.found~Из {1} моделей не прочитались {0}:\r\n
audit.slow~Долгие (свыше 800ms):\r\n{0}
speed.wheel~Колёса
armor.args~Коэффициент брони
compat.param.block~параметр
btn.settings~Параметры…
ask.packCompress~Сжать пакет?\n«Да» — останется только .zip (удобно делиться, эта программа устанавливает его напрямую).\n«Нет» — останется обычный пакет .mow_quanolia.
armor.none~В этом def нет строк брони (у построек только коэффициент брони; значения могут быть в include / pattern).
stuff.tab.sem~Опции
stuff.tab.curve~Кривые
stuff.tab.preset~Быстрая правка
stuff.sem.pattern~Тип снаряда
stuff.sem.keep~(без изменений)
stuff.sem.trace~Эффект трассера
stuff.sem.tags~Метки
stuff.flag.cannonCursor~Прицел пушки
stuff.flag.curveGun~Настильная стрельба
stuff.flag.lockRange~Фиксация дальности
stuff.flag.aimTolerance~Допуск прицела
stuff.flag.noView~Невидимый снаряд
stuff.flag.fireEffect~Эффект поджога
stuff.curve.damage~Урон a–e
stuff.curve.projectileDamageTable~Урон снаряда по дистанции
stuff.curve.radiusTable~Разброс по дистанции
stuff.curve.speedTable~Таблица скорости
stuff.curve.spreadTable~Таблица разброса
stuff.curve.damageTable~Таблица урона
stuff.curve.add~＋ добавить точку
stuff.curve.none~В этом файле нет редактируемых кривых.
fx.group.particles~Fx-частицы (код эффектов)
fx.group.textures~Fx-текстуры (эффекты и трассеры)
fx.source~Источник
fx.source.game~pak игры
fx.copyToMod~Скопировать в MOD
fx.note2~Официальные файлы лежат в паках игры и доступны только для чтения: чтобы редактировать, скопируйте их в MOD. Сохранение всегда выполняется только в папку MOD.
fx.existsInMod~Такой файл уже есть в MOD:\n{0}\nПерезаписать?
fx.copied~Скопировано в MOD: {0}
fx.savedFx~Сохранено: {0}
tex.toLens~Сделать зеркальным (envmap)
tex.fromLens~Вернуть обычный (bump/simple)
tex.lensNeedMtl~Сначала выберите в списке файл .mtl.
tex.lensConfirm~Материал {0}\n{1} → {2}\n\nСлот bump переименовывается в mask (и обратно). Пути текстур, комментарии и кодировка не меняются. Применить?
tex.lensDone~{0}: материал {1} → {2}
tex.lensNoChange~{0} уже этого типа материала.
stuff.preset.pick~Пресет
stuff.preset.name~Имя пресета
stuff.preset.body~Параметры
stuff.preset.apply~Применить к файлу
stuff.preset.capture~Взять из текущего файла
stuff.preset.save~Сохранить пресет
stuff.preset.delete~Удалить пресет
stuff.preset.hint~По одному параметру в строке: ключ значение… (формат ключ=значение тоже работает, ; начинает комментарий). Пресеты хранятся в conn.ini, секция [快捷修改].
stuff.preset.empty~В пресете нет ни одной строки параметра.
stuff.preset.nothing~Менять нечего ({0} ключ(ей) уже совпадают).
stuff.preset.applied~Пресет применён: {0} ключ(ей) в {1} ({2})
stuff.preset.noKeys~В этом файле нет распространённых ключей для захвата.
stuff.preset.captured~Захвачено {0} ключ(ей) из текущего файла.
stuff.preset.needName~Сначала введите имя пресета.
stuff.preset.saved~Пресет «{0}» сохранён.
stuff.preset.confirmDelete~Удалить пресет «{0}»?
btn.invert~Инвертировать
btn.notNeeded~Не нужно
btn.selectAll~Выбрать всё
dlg.optionalTitle~Необязательные файлы вывода
label.installGroup~Папка установки модели (напр. tank)
lbl.optionalCount~необязательных: {0}
lbl.optionalNone~(нет)
lbl.optionalPack~Пак ресурсов (звуки / эффекты)
lbl.optionalShared~Общие данные (орудия / боеприпасы / звуки)
msg.badModelGroup~Папка установки модели должна быть одним именем каталога в resourceentity (без диска и разделителей пути).
msg.gameSelected~{0} — {1}
msg.needModelGroup~Укажите папку установки модели (напр. tank). Не вставляйте полный путь.
msg.noGamesFound~Установленная игра не найдена — установите игру или нажмите «Обзор» и укажите её папку.
msg.notAGameDir~Эта папка не является распознанной игрой серии Men of War.
msg.packModelFailed~Ошибка упаковки: {0}
msg.packModelSummary~Упаковано: орудий {0}, снарядов {1}, файлов боеприпасов {2}, звуков {3}, файлов модели/текстур {4}.
msg.packModelTitle~Упаковать выбранную модель
msg.packNoSelection~Сначала выберите модель в списке.
pack.modelFilter~Пакет MOW|*.mow_quanolia|Все файлы|*.*
paint.active~Окрас
paint.bCreate~Создать
paint.bDelete~Удалить
paint.bExport~Экспорт
paint.bImport~Импорт
paint.bOpen~Открыть
paint.createPrompt~Введите номер, напр. #1, #2, #winter — сам символ # вводить не нужно.
paint.createTitle~Создать окрас
paint.created~Окрас создан: {0} (файлов: {1})
paint.deleteConfirmVariant~Удалить вариант окраса #{0}? Основной окрас удаляется никогда.
paint.deleteDefault~Основной окрас удалить нельзя.
paint.deleted~Окрас удалён: {0} (файлов: {1})
paint.exported~Файлов окраса: {0}, выгружено в {1}
paint.hint~Подсказка: картинку предпросмотра можно просто перетащить.
paint.importTitle~Выберите папку окраса
paint.imported~Окрас импортирован: {0} (файлов: {1})
paint.noBase~В папке текстур модели нет базовых текстур, поэтому новый окрас не откуда скопировать.
paint.noTextureDir~У этой модели нет папки текстур: \n{0}
paint.previewDropped~Картинка предпросмотра обновлена: {0}
paint.previewFailed~Картинка не принята: {0}
paint.selectVariant~Сначала выберите окрас в списке.
paint.variantDefault~Основной
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~Найти
btn.c.rootDir~Корень
btn.c.copyName~Копия
btn.c.rename~Переим.
btn.c.pack~Упаков.
btn.c.install~Устан.
btn.c.redefineDef~Пересозд.
btn.c.reinforce~Усиление
btn.c.compatCheck~Совмест.
btn.c.deleteModel~Удалить
btn.c.settings~Параметры
label.c.modelRoot~Папка моделей:
chk.c.allGroups~Все
dlg.settingsIcons~Показывать значки моделей в списке
dlg.settingsIconsHint~Значки берутся из 0.jpg / 0.png самой модели; декодируются только видимые строки, поэтому список из десятков тысяч моделей не тормозит. Отключите, чтобы строки стали ниже.
msg.renameBadName~Разрешены только латинские буквы, цифры, - и _. Без кириллицы, пробелов и точек.
msg.renameVariant~Имя не должно заканчиваться на _x или _xx: это суффиксы вариантов окраски и разрушения.
msg.renameSame~Новое имя совпадает с текущим, менять нечего.
msg.renameExists~Цель уже существует: {0}
msg.renameOfficial~Официальная модель уже использует [{0}]. Продолжение заменит официальную модель. Продолжить?
msg.renameSummary~{0}: будет перемещено {1} путь(ей) и переписано {2} текстовых файл(ов). Продолжить?
msg.handoffDone~[{0}] передан в Mow_Player — нажмите ctrl+V в редакторе, чтобы вставить танк с экипажем.
msg.handoffMissing~Данные для передачи записаны, но Mow_Player.exe не найден: {0}
dlg.settingsFont~Шрифт интерфейса
dlg.settingsFontSize~Размер шрифта
dlg.settingsFontHint~Применяется ко всей программе; некоторым полям фиксированной ширины нужен перезапуск для идеальной выравнивки.
compat.precheckAsk~{0} ссылка(й) не найдена в целевой версии и будет отключена после установки. Всё равно установить?
stuff.tab.official~Официальный образец
stuff.official.append~Добавить в этот файл
stuff.official.none~Нет списка официальных {0} (игра не выбрана или pak отсутствует)
stuff.official.hint~Это официальный файл цели {0}/{1}; добавление не перезаписывает существующий текст.
stuff.official.appended~Официальный {0} добавлен в {1}
msg.maxDirMissing~Папка экспорта 3ds Max не задана или отсутствует: {0}
msg.syncDone~Обновление завершено: скопировано {0} файл(ов) из {1} папки(ок) экспорта
");
            // Ru adds nothing after the Load call, so the caller gets d exactly as New and Load
            // left it. Placeholders stay as written and must match the arguments supplied when the
            // text is filled. For example, psd.done uses {0}, then {2}, then {1}, so it needs
            // three values even though {2} comes before {1}. Many labels come in pairs, a full
            // form and a short btn.c.* or label.c.* form, such as btn.rename Переименовать and
            // btn.c.rename Переим. A change of wording should cover both members of the pair.
            return d;
        }
    }
}
