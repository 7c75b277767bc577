/*
 * Supplies the Ukrainian interface text for the program's localization tables. Uk takes a
 * dictionary from New, passes it to Load together with one verbatim text block, and returns that
 * same dictionary. The block lists one entry per line: a dotted key, a tilde, then the translated
 * text. Keys are grouped by prefix (menu., btn., msg., dlg., compat., psd. and others) according
 * to the screen or action they label. LocPacks is a static partial class, so Uk, New and Load are
 * members of the same class, and every call to Uk runs New and Load again.
 */
using System.Collections.Generic;

namespace TortaNor.Core {
    internal static partial class LocPacks {
        /// <summary>
        /// Builds the Ukrainian key-to-text table in three steps: get a dictionary from New, fill
        /// it through Load from the text block, and return it. The keys in the block are the lookup
        /// names other code uses for these strings. Renaming a key here detaches its text from
        /// whatever asks for it, while translating a value is safe. Nothing is cached in this
        /// method, so every call repeats the whole load.
        /// </summary>
        private static Dictionary<string, string> Uk() {
            // The dictionary from New is the one Load fills and the one returned at the end, so
            // the entries in the block end up in this object.
            Dictionary<string, string> t = New();
            // The @ verbatim literal takes backslashes as they are. Sequences such as \n in
            // fx.confirm, \r\n in audit.found and \\ in msg.installBatchAsk therefore reach Load
            // as literal characters, not as control characters. A straight double quote inside the
            // block would end the literal unless doubled, so quoted names in the text use «»
            // guillemets. Values such as label.entriesCount or psd.done carry numbered {n} items;
            // psd.done uses {2} before {1}, so the position of an item in the sentence does not
            // follow its number. tex.filter, paint.filter and pack.modelFilter use the alternating
            // description|pattern form of file-dialog filters, and their pipes must stay in place.
            // The block also contains blank lines.
            Load(t, @"
app.title~Mow — пакування та встановлення моделей
app.subtitle~Інструмент MOD для Men of War / World of Tanks
menu.file~&Файл
menu.importPackage~&Відкрити пакет…
menu.exportPackage~&Пакувати вибрану модель…
menu.openModDir~Відкрити папку &MOD
menu.exit~В&ихід
menu.tools~&Інструменти
menu.packModel~&Пакувати модель
menu.installModel~&Встановити модель
menu.deleteModel~&Видалити модель
menu.backupModel~&Резервна копія моделі (.mow_bak)
menu.readInc~Прочитати &INC
menu.launchGame~Запустити &гру
menu.launchEditor~Запустити &редактор карт
menu.wotPaint~Встановити фарбування в &World of Tanks
menu.wtPaint~Встановити фарбування в War &Thunder
menu.refreshList~&Оновити список
menu.modManager~&Менеджер MOD
menu.editMod~&Редагувати MOD…
menu.view~&Вигляд
menu.language~Мова
menu.languageAuto~Авто (мова системи)
menu.settings~Налаштування…
menu.help~&Довідка
menu.about~Про програму…
menu.licenses~Ліцензії відкритого коду…
menu.openLogs~Відкрити папку журналів
menu.runSelfTest~Самоперевірка сумісності
menu.compatCheck~Перевірити &сумісність (поточний MOD)
list.col.model~Модель
list.col.file~Файл
list.col.entries~Записів
list.col.size~Розмір
list.col.status~Стан
list.col.type~Тип
list.col.path~Шлях
status.enabled~Увімкнено
status.disabled~Вимкнено
status.installed~Встановлено
status.unknown~Невідомо
status.gameMod~MOD гри
status.package~Пакет
btn.ok~OK
btn.cancel~Скасувати
btn.close~Закрити
btn.browse~Огляд…
btn.pack~Пакувати
btn.install~Встановити
btn.delete~Видалити
btn.refresh~Оновити
btn.save~Зберегти
btn.apply~Застосувати
btn.copyLicense~Копіювати повідомлення
btn.openLink~Відкрити посилання
btn.openFolder~Відкрити папку
group.game~Гра
group.models~Моделі / пакети
group.mods~MOD цієї гри
label.gameDir~Папка гри
label.gameVersion~Визначена версія
label.modTargetDir~Папка MOD для встановлення
label.exportDir~Папка експорту / джерела
label.selectedPackage~Вибраний пакет
label.entries~Вміст
label.progress~Обробка…
label.hotkey~Гаряча клавіша редактора
label.version~Версія
label.quickRepair~Швидкий ремонт
label.mod~MOD
label.gameExe~Папка гри (exe):
label.allProfiles~(усі профілі)
label.gameUser~Гравець:
label.modelParams~Параметри моделі
label.modelRoot~Папка моделей (напр. tank):
label.detected~Визначено
label.modInfo~Відомості про MOD
label.path~Шлях
label.size~Розмір
label.source~Папка джерела
label.preview~Зображення прев’ю (необов’язково)
label.package~Пакет
label.installPlan~Файли для запису
label.contents~Вміст
label.entriesCount~Записів: {0}, {1}
label.name~Назва
label.modelFolder~Назва папки моделі
label.displayName~Відображувана назва
label.enabled~Увімкнено
label.modName~Назва MOD
label.description~Опис
label.minVersion~Мін. версія гри
label.maxVersion~Макс. версія гри
label.fileId~ID файлу
hint.pasteModHere~Перетягніть папку MOD сюди, щоб скопіювати її в цю гру
hint.compressShare~Стиснення лише для обміну; сам .mow_quanolia залишається нестисненим
hint.modelRoot~Відносно вибраної папки MOD. Порожньо — весь MOD. «Зберегти» запам’ятає папку.
hint.modRootForModel~Папка моделі
dlg.packTitle~Пакування моделі
dlg.packName~Назва пакета
dlg.packNameHint~Назва моделі: використовується як ім’я файлу та заголовок пакета
dlg.packCompress~Додатково стиснути для обміну
dlg.packBackup~Зберегти як резервну копію (.mow_bak)
dlg.packOutDir~Папка виводу
dlg.installTitle~Встановлення моделі
dlg.installPickFile~Файл пакета
dlg.installPickFileHint~.mow_quanolia, .mow_bak або zip/7z/rar від старої версії
dlg.installGameHint~Виберіть версію гри та папку MOD для запису
dlg.installTargetHint~Файли пишуться в <MOD>\resource\… ; у entity.set додається include
dlg.settingsTitle~Налаштування
dlg.settingsLanguage~Мова
dlg.settingsTheme~Оформлення
theme.system~Як у Windows
theme.light~Світле
theme.dark~Темне
theme.steel~Сталевий синій
theme.warm~Теплий пісок
dlg.settingsThemeRestart~Оформлення збережено. Перезапустіть інструмент, щоб застосувати.
dlg.settingsProtection~Захист
dlg.settingsOnline~Онлайн-оновлення та перевірка активації
dlg.settingsOnlineHint~Вимкнено за замовчуванням. Старий сервер (quanolia.com) може не відповідати.
dlg.settingsExportDir~Папка експорту за замовчуванням
dlg.licensesTitle~Ліцензії відкритого та стороннього коду
dlg.aboutTitle~Про програму
dlg.modEditor~Редактор MOD
dlg.textEditor~Текстовий редактор
dlg.previewTitle~Вибір зображення прев’ю
dlg.backupTitle~Резервна копія моделі
dlg.backupHint~Зберігає вибраний MOD як .mow_bak у папку експорту. Для відновлення використовуйте «Встановити пакет».
dlg.settingsHotkey~Гаряча клавіша вставки в редакторі
dlg.settingsCompress~Додатково зберігати zip для обміну
dlg.settingsBackup~Писати резервні копії .mow_bak
dlg.settingsProtectHint~Рівень захисту застосується під час наступного запуску.
dlg.modInfoTitle~Змінити mod.info
editor.modLabel~MOD
editor.filter~Фільтр
editor.filterHint~Фільтр файлів за назвою або розширенням
editor.tabText~Текст
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~Прев’ю
editor.binary~Двійковий файл. Подвійний клік відкриє його програмою системи; збереження тексту недоступне.
editor.noMod~У цій грі ще немає MOD. Спершу створіть або імпортуйте його.
editor.modMissing~mod.info відсутній
editor.incHint~Include-файли цього MOD. Гра завантажить їх лише після include в entity.set; подвійний клік — редагувати.
editor.noPreview~(немає зображення прев’ю)
editor.find~Знайти
editor.findPrev~Шукати вище
editor.findNext~Шукати нижче
editor.replace~Замінити
editor.replaceAll~Замінити все
editor.replaceWith~Замінити на
editor.lines~Рядків: {0}
type.text~Текст
type.image~Зображення
type.model~Модель
type.inc~INC
type.binary~Двійковий
type.preview~Прев’ю
about.version~Версія
about.author~Автор
about.build~Збірка
about.description~Пакує моделі техніки Men of War у .mow_quanolia і встановлює їх назад у гру або папку MOD. Формат побайтно сумісний з оригінальним інструментом на EPL.
about.compatibility~Формат пакета
about.compatBody~Читає та записує .mow_quanolia / .mow_bak, створені оригінальним інструментом.
about.thanksTitle~Подяки
about.thanks~Дякуємо всім, хто ділився моделями танків і фарбуваннями, а також спільнотам ігор.
about.licenseButton~Ліцензії відкритого коду
about.protectionLabel~Захист увімкнено
about.website~Сайт
lic.header~Сторонні компоненти та відкритий код
lic.intro~У цій збірці немає коду під copyleft. Текст ліцензії залишається в компонента; клацніть запис, щоб відкрити офіційну сторінку.
lic.colComponent~Компонент
lic.colLicense~Ліцензія
lic.colRole~Де використовується
lic.keptHeader~Використовується
lic.keptIntro~Лише дозвільні ліцензії або компоненти середовища виконання. Їхній код у проєкт не скопійовано.
lic.obligationHeader~Ліцензійні зобов’язання
lic.obligationIntro~Що потрібно зберігати під час повторного розповсюдження моделей або цього інструмента.
lic.ourImplementation~Написано для цього проєкту
lic.clickHint~Подвійний клік по запису відкриває сторінку ліцензії в браузері.
lic.gameAssets~Ігрові ресурси
lic.gameAssetsNote~Файли Men of War / World of Tanks не входять до цього інструмента. Моделі та фарбування належать їхнім авторам; під час обміну дотримуйтеся їхніх дозволів.
msg.noGameDir~Спочатку виберіть папку гри.
msg.notAMowPackage~У цьому файлі немає маркерів контейнера .mow_quanolia.
msg.packSuccess~Пакування завершено
msg.packSuccessBody~Пакет [{0}] записано в {1}. Для встановлення використовуйте цей інструмент.
msg.backupSuccessBody~Копію [{0}] записано в {1}. Для відновлення використовуйте цей інструмент.
msg.installSuccess~Встановлення завершено
msg.installSuccessBody~Записів {0} у {1}
msg.deleteConfirm~Видалити модель [{0}]?
msg.deleteDone~Модель видалено
msg.compressed~Стиснуто в {0}
msg.compressSkipped~Стиснення пропущено
msg.selftestTitle~Самоперевірка сумісності
msg.selftestPass~Усі перевірки ({0}) пройдено. Повторна запис прочитаного пакета дає побайтно ідентичний файл.
msg.selftestFail~Пройдено {0}, помилок {1}. Дивіться вивід консолі.
msg.gameDirNotFound~Папку не знайдено: {0}
msg.modNeedsEnabled~Встановлено. Якщо MOD не з’явився, увімкніть [{0}] у грі.
msg.writeFailed~Не вдається записати {0}. Перевірте права або закрийте файл у грі.
msg.unsupportedArchive~{0} — архів {1}. У цій збірці немає декодера під copyleft: встановіть його або розпакуйте та відкрийте .mow_quanolia усередині.
msg.restartForLanguage~Мову інтерфейсу змінено.
msg.nothingSelected~Спочатку виберіть запис.
msg.pickFile~Виберіть файл
msg.confirmOverwrite~{0} уже існує. Перезаписати?
msg.externalZipMissing~Не вдається прочитати локальний заголовок архіву.
msg.protectionWarn~Увага: {0}
msg.hotkeyRegistered~Гарячу клавішу редактора {0} зареєстровано
msg.hotkeyFailed~Гаряча клавіша редактора {0} зайнята іншою програмою
msg.insertHint~Виберіть модель і натисніть {0}, коли фокус у редакторі карт.
msg.binaryFile~Двійковий файл. Редагованого тексту немає.
msg.fileMissing~Файл не знайдено: {0}
msg.revertConfirm~Скасувати незбережені зміни?
msg.planConflicts~Файлів уже існує: {0}; їх буде перезаписано.
msg.modToggleFailed~Не вдається змінити стан MOD: {0}
msg.noOptionsFile~options.set не знайдено. Запустіть гру з цим профілем один раз і повторіть.
msg.toggleDone~MOD [{0}] тепер {1}.
msg.packDoneDetail~Файлів: {0}, {1}
msg.backupDone~Копію записано в {0}
msg.deleteFailed~Не вдалося видалити: {0}
msg.paintTitle~Встановлення фарбування
msg.paintSource~Папка фарбування
msg.paintTarget~Папка гри
msg.paintName~Назва папки скіна
msg.paintHint~Файли копіюються зі збереженням шляхів у res_mods\<версія>\ для World of Tanks або UserSkins\<назва>\ для War Thunder.
msg.paintDone~Скопійовано файлів: {0} у {1}
msg.paintFailed~Помилка встановлення фарбування: {0}
msg.copyDone~Скопійовано в буфер обміну.
msg.readFailed~Не вдається прочитати пакет: {0}
msg.buildFailed~Помилка пакування: {0}
msg.installFailed~Помилка встановлення: {0}
msg.needPackage~Спочатку виберіть файл пакета.
msg.needModName~Введіть або виберіть назву папки MOD.
msg.noFiles~У папці джерела немає файлів моделі.
msg.overwriteTitle~Перезапис
msg.badName~Спочатку введіть назву.
msg.dragCopied~MOD скопійовано в {0}
msg.modNameEmpty~Введіть назву MOD.
msg.modNameInvalid~Назва містить символи, недозволені Windows у назві папки.
msg.modNameReserved~Ця назва зарезервована Windows.
msg.modExists~MOD [{0}] уже існує.
msg.modCreateTitle~Новий MOD
msg.modNameLabel~Назва папки / MOD
msg.modCreateDone~MOD [{0}] створено. Додайте файли, заповніть mod.info і прев’ю.
msg.modRenameTitle~Перейменувати MOD
msg.modRenameDone~MOD перейменовано на [{0}].
msg.modCopyTitle~Копіювати MOD
msg.modCopyDone~MOD скопійовано як [{0}].
msg.modDeleteConfirm~Видалити MOD [{0}]? Його буде переміщено в кошик і прибрано зі списку увімкнених.
msg.modDeleteDone~MOD видалено.
msg.modImportTitle~Імпорт папки MOD
msg.modImportNeedsInfo~У цій папці немає mod.info — це не MOD.
msg.modImportDone~MOD імпортовано в {0}
msg.dropNoGame~Спочатку виберіть версію гри, потім перетягніть архів у вікно.
msg.dropNoMod~Спочатку виберіть або створіть MOD — перетягнуті файли встановлюються в поточний MOD.
msg.dropUnsupported~Перетягніть пакет .mow_quanolia / .mow_bak / .zip / .rar / .7z або папку MOD з resource.
msg.dropImportTitle~Імпортувати папку MOD?
msg.dropImportBody~Скопіювати «{0}» у вибрану версію гри як MOD?
msg.overwriteMod~MOD «{0}» уже існує. Повністю замінити його?
msg.zipModDone~MOD з архіву встановлено: записано файлів — {0}, збережено спільних — {1}.
msg.modExportTitle~Експорт MOD у папку
msg.modExportDone~MOD експортовано в {0}
msg.modOverwrite~MOD [{0}] уже є в цілі. Замінити?
msg.selectModFirst~Спочатку виберіть MOD.
msg.fileSaved~{0} збережено ({1}).
msg.fileReplaced~{0} замінено.
msg.fileSaveFailed~Не вдається зберегти {0}: {1}
msg.fileReadFailed~Не вдається відкрити {0}: {1}
msg.discardChanges~Скасувати незбережені зміни {0}?
msg.discardInfo~Скасувати незбережені зміни mod.info?
msg.infoSaved~mod.info збережено.
msg.infoNameEmpty~У mod.info потрібно заповнити name.
msg.previewSet~Прев’ю встановлено на 0.jpg.
msg.previewRemoved~Прев’ю видалено.
msg.previewFailed~Не вдається встановити прев’ю: {0}
msg.fixCreated~Створено {0}, рядок include додано.
msg.fixAdded~Рядок include додано в entity.set.
msg.fixAlready~entity.set уже містить {0}.
msg.deleteFileConfirm~Видалити {0}?
msg.deleteFileDone~Файл видалено.
msg.filesAdded~Додано файлів: {0}.
msg.externalOpenFailed~Не вдається відкрити: {0}
msg.refreshed~Список оновлено.
msg.rootSaved~Папку моделей збережено.
msg.newFolderTitle~Нова папка
msg.folderName~Назва папки
msg.folderCreated~Створено {0}
msg.mdlMissing~Поруч із цим .def немає .mdl.
msg.maxMissing~Поруч із цією моделлю немає .max.
msg.copyNameTitle~Копіювати модель як
msg.renameTitle~Перейменувати модель
msg.newBaseName~Нова назва файлу (без розширення)
msg.copyNameDone~Скопійовано в {0}.
msg.renameDone~Перейменовано на {0}.
msg.redefineNone~Усі .mdl у цій папці вже мають .def.
msg.redefineDone~Створено {0} для {1} .mdl без def.
msg.selectionSaved~Список увімкнених записано в {0} файл(ів) options.
msg.createInfo~Цей MOD не має mod.info. Створити за назвою папки?
msg.defBinary~Це не текстовий def: {0}
msg.noModel2~Модель не вибрано
msg.propsSaved~Атрибути збережено ({0}).
msg.propsNoChange~Немає змін для збереження.
status.ready~Готово
status.protection~Захист
prot.level0~Вимкнено
prot.level1~Попередження
prot.level2~Блокування
common.unknownVersion~(не визначено)
common.none~(немає)
common.yes~Так
common.no~Ні
common.auto~Авто
common.off~Вимк.
preview.unknown~Не розпізнано
tab.models~Моделі
tab.modload~Завантаження MOD
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
btn.createEmptyMod~Створити порожній MOD
btn.reload~Перечитати
btn.runGame~Запустити гру
btn.runEditor~Запустити редактор
btn.new~Новий
btn.rename~Перейменувати
btn.editDef~Змінити Def
btn.editMdl~Змінити Mdl
btn.max~Max
btn.locate~Знайти
btn.rootDir~Коренева папка
btn.copyName~Копіювати як…
btn.installModel~Встановити модель
btn.redefineDef~Перестворити def
btn.saveSelection~Зберегти вибір
btn.saveSelectionCount~Зберегти вибір ({0})
btn.editInfo~Змінити mod.info
btn.modifyInfo~Змінити mod.info
btn.saveInc~Зберегти INC
btn.saveProps~Зберегти атрибути
btn.detect~Визначити
btn.open~Відкрити
btn.installPackage~Встановити пакет…
btn.packModel~Пакувати модель…
btn.backup~Резервна копія…
btn.launchGame~Запустити гру
btn.launchEditor~Запустити редактор
btn.editMod~Редагувати MOD…
btn.newMod~Новий MOD…
btn.importMod~Імпорт MOD…
btn.exportMod~Експорт MOD…
btn.copyMod~Дублювати…
btn.renameMod~Перейменувати…
btn.deleteMod~Видалити MOD
btn.openModFolder~Відкрити папку
btn.saveText~Зберегти
btn.revert~Повернути
btn.openExternal~Відкрити зовнішньою програмою
btn.replaceFile~Замінити…
btn.addFiles~Додати файли…
btn.deleteFile~Видалити файл
btn.exportFile~Експорт файлу…
btn.saveInfo~Зберегти mod.info
btn.edit~Змінити
btn.openIncDir~Відкрити папку INC
btn.openFxDir~Відкрити папку FX
btn.addInclude~Додати include
btn.setPreview~Установити зображення…
btn.remove~Прибрати
btn.fixEntity~Виправити entity.set
chk.copy~copy
chk.dev~Режим розробника
btn.reinforce~Підкріплення…
lbl.reinId~ID юніта
lbl.reinSide~Сторона
lbl.reinCategory~Категорія
lbl.reinButton~Кнопка меню
lbl.reinLevel~Рівень
lbl.reinCost~Ціна
lbl.reinHint~Записує quanolia_units.set у MOD і підключає його до копії vehicles.set у MOD. Боти купують з того самого набору юнітів, тому використовуватимуть його автоматично.
btn.reinAdd~Записати в MOD
btn.reinRemove~Видалити з MOD
rein.injected~Юніт уже є в меню підкріплень цього MOD.
rein.notInjected~Юніта ще немає в меню підкріплень цього MOD.
rein.added~Юніт {0} записано в меню підкріплень MOD.
rein.removed~Юніт {0} видалено з меню підкріплень MOD.
rein.noMod~Спершу виберіть теку MOD.
rein.invalidId~ID юніта {0} містить неприпустимі символи.
rein.noGamePak~gamelogic.pak не знайдено в {0}.
rein.noVanillaUnits~Не вдалося прочитати оригінальний vehicles.set з gamelogic.pak: {0}
msg.reinFailed~Не вдалося записати запис підкріплення: {0}
msg.reinInstallFailed~Модель встановлено, але запис підкріплення не вдався: {0}
chk.reinforce~Після встановлення налаштувати меню підкріплень і автовиклик ботів (лише MOD)
dlg.reinforceTitle~Меню підкріплень і автовиклик ботів
chk.reinMenu~Додати до меню підкріплень MOD
lbl.reinGroup~Група меню
lbl.reinDerived~Значення беруться з unitset цієї версії гри (gamelogic.pak); параметри різних версій не змішуються.
lbl.reinOfficialFailed~Не вдалося прочитати офіційний unitset: {0}
lbl.reinStateOn~Підкріплення: уже в цьому MOD
lbl.reinStateOff~Підкріплення: ще не записано
grp.bot~Автовиклик ботів
chk.bot~Додати до списку покупок ботів
lbl.botClass~Клас бота
lbl.botPriority~Пріоритет
lbl.botPhase~Етап покупки
bot.allPhases~Усі етапи
lbl.botHint~Змінюється лише копія офіційного скрипта ботів у MOD; папка гри не зачіпається.
lbl.botStateOn~Автовиклик ботів: уже в цьому MOD
lbl.botStateOff~Автовиклик ботів: ще не записано
bot.noScript~У gamelogic.pak цієї версії немає скрипта покупок ботів (bot.data*.lua).
bot.sideMissing~У списку покупок ботів немає сторони «{0}».
bot.phaseMissing~Етапу покупки {0} немає (у цій версії їх {1}).
msg.botFailed~Не вдалося записати автовиклик ботів: {0}
rein.addedBoth~Для «{0}» записано підкріплення й автовиклик ботів.
rein.botRemoved~Юніт «{0}» видалено з автовиклику ботів.
btn.skip~Пропустити
col.model~DEF (спочатку розпакуйте пакет)

col.file~Файл
col.size~Розмір
col.created~Створено
col.modified~Змінено
col.modDir~Папка MOD
col.modSize~Розмір MOD
col.enabled~Увімкнено
col.directory~Папка
col.group~Група
model.total~Усього: {0}
chk.allGroups~Усі папки
subtab.weapon~Озброєння
subtab.ammo~Боєкомплект танка
subtab.fire~Дані стрільби
subtab.shell~Пов’язані снаряди
subtab.tank~Параметри танка
subtab.inc~Налаштування INC
subtab.texture~Параметри текстур
subtab.speed~Швидкість
subtab.rotate~Наведення / швидкість повороту

subtab.paint~Фарбування
warn.multiMod~Одночасне завантаження кількох MOD зазвичай спричиняє конфлікти. Вмикайте кілька MOD, лише якщо це фарбування або окремі моделі.
armor.front~Лоб
armor.side~Борт
armor.rear~Корма
armor.top~Верх
armor.skirt~Увімкнути екрани
speed.max~Макс.
speed.normal~Норм.
speed.slow~Повільн.
speed.track~Гусениці
speed.fuel~Паливний бак
speed.power~Потужність
speed.paint~Фарбування
stuff.hint~Поля доступні, лише якщо ключ є у вибраному файлі. Збереження замінює тільки числа.
stuff.openAmmo~Відкрити ammo
stuff.deleteAmmo~Видалити ammo
stuff.caliber~Калібр
stuff.speed~Початкова швидкість
stuff.damage~Урон
stuff.range~Дальність
stuff.rate~Постр./хв
stuff.reload~Перезаряджання
stuff.restore~Час відновлення
stuff.gravity~Гравітація
stuff.flight~Швидкість польоту
ext.find~Знайти
ext.replaceWith~Замінити на
ext.findPrev~Шукати вище
ext.findNext~Шукати нижче
ext.replaceAll~Замінити все
ext.matchCase~Враховувати регістр
ext.modify~Змінити
ext.insert~Вставити
ext.delete~Видалити
ext.replacedCount~Замін: {0}.
inc.hint~Порада: якщо правка ламає MOD, краще залишити файл порожнім, ніж вгадувати.
inc.revert~Скасувати зміни
fx.title~FX траєкторія BMP → TGA, лише AS2 3.260
fx.note~Кожен .bmp перетворюється на нестиснений 32-бітний .tga поруч. Новіші .tga пропускаються.
fx.recursive~Включаючи підпапки
fx.convert~BMP → TGA
fx.folder~Папка FX
fx.confirm~Перетворити BMP у\n{0} ?
fx.converted~Перетворено файлів: {0}.
fx.skipped~Пропущено файлів: {0}.
probe.title~Звіт про структуру пакета
btn.search~Пошук
wm.title~Точки кріплення зброї
wm.type~Тип
wm.weapon~Зброя
wm.ammo~Боєприпас
wm.magazine~Магазин
wm.muzzle~Дульний зріз
wm.weaponRequired~Назва зброї не може бути порожньою.
wm.countInvalid~Розмір магазину має бути додатним цілим числом.
wm.saved~Точку кріплення зброї збережено ({0}).
wm.place~Позиція
wm.filling~Заряджання
wm.basic~Перемикання правою кнопкою

wm.direction~Напрямок
wm.gunner~Стрілець
wm.charger~Заряджальний
wm.add~Додати
wm.apply~Застосувати
wm.remove~Видалити
wm.placeRequired~Назва позиції не може бути порожньою.
wm.confirmRemove~Видалити позицію {0}?
wm.typeAA~Зенітний
wm.typeHull~Корпус
wm.typeCoax~Спарений
wm.typeRear~Кормовий
wm.typeLeft~Лівий
wm.typeRight~Правий
menu.copyDesktop~Копіювати MOD на робочий стіл
menu.copyOtherVersion~Копіювати MOD в іншу версію…
menu.bmpToTga~Інструмент BMP → TGA…
menu.maxDir~Тека експорту 3ds Max…
menu.openMaxDir~Відкрити теку експорту 3ds Max
menu.updateFiles~Оновити файли моделей
msg.copyDesktopDone~Скопійовано до {0}
msg.copyDesktopFailed~Не вдалося скопіювати: {0}
msg.copyOtherPick~Виберіть теку гри (де розташовано mods).
msg.copyOtherDone~MOD скопійовано до {0}
msg.copyOtherExists~У цілі вже є [{0}]. Перезаписати?
msg.maxDirSet~Тека експорту 3ds Max: {0}
msg.bmpPick~Виберіть теку з BMP-файлами
msg.bmpDone~Перетворено: {0}, пропущено: {1}.
stuff.mass~Маса
stuff.penetration~Бронепробиття
stuff.explosive~ВР
stuff.projectileDamage~Урон снаряда
stuff.weight~Вага
stuff.spreading~Розсіювання
stuff.detonation~Товщина детонації
stuff.revert~Скасувати
stuff.editorTitle~Редактор зброї та боєприпасів
stuff.editHint~Таблиця будується за вибраним файлом, тому в кожній версії гри свої поля. Під час збереження замінюються лише змінені значення, інші байти залишаються як є.
stuff.noParams~У цьому файлі немає параметрів для редагування.
stuff.tab.basic~Основні
stuff.tab.numbers~Усі числа
stuff.tab.text~Текст
stuff.tab.flags~Прапорці
stuff.kind.gun~Гармата / зброя
stuff.kind.weapon~Зброя
stuff.kind.ammo~Боєприпаси / снаряд
stuff.kind.other~Файл параметрів
stuff.pattern~Шаблон
stuff.tags~Теги
stuff.badValue~{0}: потрібне число або простий текст без лапок.
menu.copyDesktopAll~Копіювати всі MOD на робочий стіл…
msg.copyAllConfirm~Скопіювати MOD ({0} шт.) до нової теки на робочому столі?
msg.copyAllNone~Немає MOD для копіювання.
msg.copyAllDone~Скопійовано MOD: {0} до {1}
col.type~Тип
btn.add~Додати
btn.modify~Змінити
btn.mountSave~Зберегти зміни
btn.newDir~Створити
msg.newDirName~Назва нової теки моделі (у resource\entity):
msg.newDirDone~Створено теку моделі [{0}].
armor.shieldArgs~Параметри екрана
subtab.gun~Параметри гармати
gun.title~Параметри гармати
gun.hint~Читає й записує файл .stuff гармати вибраної установки; інші байти не змінюються.
gun.selectHint~Виберіть установку зброї вище, щоб редагувати файл гармати.
gun.current~Гармата: {0}
gun.missing~Файл гармати для [{0}] не знайдено в цьому MOD або теці гри.
gun.binary~Файл гармати бінарний, графічне редагування неможливе.
gun.more~Інші параметри…
gun.adaptive~Крива траєкторія (adaptive)
gun.automatic~Автоматичний вогонь
gun.from~посилання (from)
gun.desc~Опис
gun.caliber~Калібр
gun.mag~Магазин
gun.fireSound~Звук пострілу
gun.reloadSound~Звук перезаряджання
gun.recharge~Перезаряджання
gun.recovery~Повернення
gun.gravity~Гравітація
gun.range~Дальність
gun.speed~Швидкість снаряда
gun.damage~Урон
gun.accuracy~Таблиця точності
gun.penetration~Пробиття
gun.rate~Швидкострільність / хв
gun.flight~Швидкість польоту
inv.item~Предмет
inv.preset~Шаблон
inv.size~Розмір
inv.weight~Вага
inv.hint~Двічі клацніть предмет, щоб редагувати; шаблони вставляють повний запис інвентарю.
ammo.selectHint~Виберіть установку, щоб побачити пов'язані снаряди.
ammo.related~Пов'язані снаряди для калібру [{0}]
tank.turretSpeed~Швидкість башти
tank.gunSpeed~Швидкість гармати
tank.limitA~Межа A
tank.limitB~Межа B
inc.newBlock~Для цієї моделі ще немає блоку; під час збереження його буде додано до {0}
tex.file~Файл
tex.path~Шлях
tex.hint~Текстури, на які посилаються .def/.mdl, і локальні зображення в теці моделі.
tex.filter~Зображення|*.dds;*.tga;*.bmp;*.png;*.jpg|Усі файли|*.*
dlg.optionalHint~Спільні дані позначені за замовчуванням: без них юніти MOD не завантажаться. Файли моделі встановлюються завжди; знімайте позначки лише для того, що вже є в грі.
paint.install~Встановити фарбування…
paint.pack~Запакувати фарбування…
paint.delete~Видалити фарбування
paint.noModel~Спочатку виберіть модель.
paint.noFiles~У цій папці немає зображень фарбування.
paint.installed~Встановлено файлів фарбування: {0} → {1}
paint.packDone~Фарбування запаковано: {0} файлів → {1}
paint.filter~Пакет фарбування|*.zip|Усі файли|*.*
paint.deleteConfirm~Видалити цей файл фарбування? {0}
paint.deleteDone~Файл фарбування видалено: {0}
paint.deleteBlocked~Можна видаляти лише файли з папки текстур цієї моделі. Офіційні текстури гри не змінюються.
paint.selectFile~Спочатку виберіть файл текстури у списку.
lbl.unitName~Назва юніта
btn.deleteModel~Видалити модель…
msg.deleteModelConfirm~Видалити лише цю модель? {0} | Видаляються модель, її пошкоджені варіанти, її текстури та її записи в меню, ботах і назві. Спільна зброя, боєприпаси, звуки та інші моделі залишаються.
msg.deleteModelDone~Модель видалено: {0} ({1} елементів)
msg.deleteModelFailed~Не вдалося видалити: {0}
msg.nameFailed~Не вдалося записати назву юніта: {0}
delete.noFolder~Папку моделі не знайдено: {0}
compat.title~Автоматична сумісність версій
compat.header~Автоматична сумісність ({0})
compat.applied~Автоматичних виправлень: {0}, попереджень: {1}.
compat.noPak~У цільовій версії немає resource\gamelogic.pak; автоматична сумісність недоступна.
compat.noOfficial~Не вдалося прочитати офіційні дані цільової версії: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: {1} відсутнє в цільовій версії; рядок вимкнено
compat.removeAttr~{0}: {1} відсутнє в цільовій версії; атрибут видалено
compat.removePlace~{0}: {1} відсутнє в цільовій версії; слот зброї вимкнено
compat.warning~попередження: {0}
compat.reportSaved~Звіт збережено: {0}
compat.installBody~Виконано автоматичну сумісність версій: {0}
goh.title~Підсилення завоювання (Gates of Hell)
goh.intro~Gates of Hell не використовує vehicles.set. Рядок юніта копіюється з офіційного списку завоювання та досліджень цієї версії, тому всі параметри залишаються рідними.
goh.side~Нація
goh.ref~Опорний юніт (той самий клас)
goh.refHint~Копіюється офіційний рядок опорного юніта; змінюються лише id і ціна.
goh.research~Відкрити в дослідженнях завоювання
goh.bot~Додати до списку покупок ШІ (conquest lua)
goh.noPak~gamelogic.pak не знайдено; дані завоювання недоступні.
goh.noUnits~Для цієї нації не знайдено списку юнітів завоювання.
goh.noResearch~Файл досліджень не знайдено; юніт додано лише до списку завоювання.
goh.noBot~Скрипт покупок ШІ не знайдено; запис для ШІ пропущено.
goh.done~Юніт «{0}» додано до списку завоювання MOD.
goh.removed~Юніт «{0}» видалено зі списку завоювання MOD.
goh.stateOn~Запис завоювання: є в цьому MOD
goh.stateOff~Запис завоювання: ще не записано
goh.failed~Не вдалося записати запис завоювання: {0}
compat.groupMapped~Замінено параметрами цільової версії ({0}):
compat.groupDropped~Не використовується цією версією, вимкнено ({0}):
compat.groupUnused~Не використовується офіційними моделями цієї версії, залишено ({0}):
compat.unusedValue~{0}: {1} відсутній у цій версії; залишено без змін
compat.unusedBlock~{0}: {1} не використовується офіційними моделями цієї версії; залишено без змін
compat.summary~Замінено: {0}, вимкнено: {1}, не використовується: {2}.
compat.dlgTitle~Звіт про сумісність
compat.dlgIntro~Ціль: {0} · зразків офіційних DEF: {1}. Зелений = замінено параметрами цільової версії; оранжевий = не використовується цією версією (вимкнено); сірий = не використовується офіційними моделями (залишено).
compat.noSchema~Офіційний entity pak не знайдено; використання параметрів не перевірялося.
compat.previewTitle~Перевірка сумісності (попередній перегляд)
compat.previewNote~Лише попередній перегляд: нічого не записується. Файли моделі та compat_report.txt залишаються без змін.
compat.noDiff~Відмінностей не знайдено: модель уже відповідає цільовій версії.
compat.notRun~Перевірку сумісності не виконано: {0}
compat.catalogError~Офіційні дані цільової версії: {0}
btn.compatCheck~Перевірити &сумісність
compat.checkTitle~Перевірка сумісності: {0}
compat.checkDone~Перевірено {0}: відмінностей — {1}.
compat.colFile~Файл
compat.colLine~Рядок
compat.colParam~Параметр
compat.colFrom~У моделі
compat.colResult~Результат
compat.resultMap~→ {0} (замінено)
compat.resultComment~вимкнено (не використовується)
compat.resultRemove~атрибут вилучено
compat.resultUnused~не використовується (залишено)
compat.btnSave~Зберегти звіт…
compat.btnCopy~Копіювати
compat.btnClose~Закрити
compat.copied~Звіт скопійовано до буфера обміну.
compat.saved~Звіт збережено: {0}
compat.param.include~include
compat.param.macro~макрос
compat.param.weapon~зброя
compat.param.ammo~боєприпаси
compat.param.item~предмет
compat.param.pattern~схема
compat.param.filling~заряджання
compat.param.entity~об'єкт
menu.psd~Згенерувати PSD іконок
dlg.psdTitle~Згенерувати PSD іконок
dlg.psdHint~Розмір вимірюється за самою цільовою грою: вже експортовані іконки в МОДі, розпакована тека interface, офіційний pak, далі — виміряні на цьому ПК значення. Потім у бібліотеці шаблонів шукається точний розмір; близький розмір ніколи не підставляється, а виміряти нічого — рядок пояснює причину.
psd.role.icon~Іконка юніта (4 стани)
psd.role.small~Мала іконка (4 стани)
psd.role.portrait~Портрет (4 стани)
psd.role.structure~Схема конструкції
psd.role.vehicle~Вид техніки (body)
psd.col.use~Призначення
psd.col.size~Виміряний розмір
psd.col.group~Група шаблонів
psd.col.state~Статус
psd.state.ready~Готово
psd.state.readyMany~Готово — група {0}
psd.source~Виміряно за {0}
psd.btn.generate~Створити й відкрити
psd.btn.copyOnly~Лише скопіювати
psd.btn.openDir~Відкрити теку іконок
psd.wait~Очікування (с)
psd.err.noRole~Невідоме призначення іконки.
psd.err.noMod~Спершу виберіть теку МОДа.
psd.err.noModel~Спершу виберіть модель.
psd.err.noSize~Не вдалося виміряти реальний розмір {0} у грі.
psd.err.noTemplate~У бібліотеці немає шаблонів розміру {0} — він потрібен для {1}.
psd.err.writeFailed~Не вдалося скопіювати шаблони.
psd.err.noEditor~На цьому ПК немає програми, пов'язаної з файлами .psd.
psd.err.nothingWritten~Нічого не записано.
psd.err.nothingSelected~Позначте хоча б один рядок зі статусом «Готово».
psd.roleAbsent~У цій грі немає іконок {0}.
psd.missing.vehicle~Для виду техніки потрібні body/turret.ebm і файли damage — їх ще не витягнуто.
psd.library~Бібліотека шаблонів: груп {0}, файлів {1}
psd.models~Модель: {0}
psd.modelsMany~Моделей {0}, перша: {1}
psd.busy~Копіюю шаблони, відкриваю редактор, чекаю й прибираю…
psd.done~Створено PSD: {0}, видалено після {2} с: {1}. Готову іконку експортуйте в TGA з тим самим іменем у ту саму теку.
psd.noEditor~{0} — {1} PSD залишаться в МОДі.
psd.keptFiles~Скопіювано PSD: {0}, тека {1}
menu.showHide~Показати / сховати панель
msg.panelHidden~Праву панель параметрів сховано, список моделей на всю ширину.
msg.panelShown~Праву панель параметрів знову показано.
btn.locateFile~Знайти файл
stuff.searchLabel~Пошук параметрів
stuff.searchHits~Показано {0} з {1}
btn.packAll~Пакувати все…
btn.c.packAll~Пакувати все
pack.batchHint~Запакувати {0} моделей зі списку, по пакету на кожну, у цю теку
busy.packing~Пакування {0}…
busy.writing~Запис {0}…
busy.compressing~Стиснення {0}…
busy.installing~Встановлення в {0}…
busy.compat~Виправлення посилань під цільову версію…
busy.cancelling~Скасування…
msg.packBatchNone~Список порожній - пакувати нічого.
msg.packBatchDone~Запаковано {0} моделей, збоїв: {1}. Тека: {2}
msg.packBatchDoneShort~Пакетне пакування: успішно {0}, збоїв {1}
msg.packBatchCancelled~Скасовано після {0} з {1} моделей.
menu.testMissionA~Тестове завдання A (map\1\0.mi)
menu.testMissionB~Тестове завдання B (map\1\99.mi)
msg.testMissionDone~{0} записано до {1}\nЗапустіть у грі карту «1», щоб проїхатися.
msg.testMissionBackedUp~Попередній файл збережено як {0}
msg.testMissionShort~Тестове завдання оновлено: {0} -> {1}
menu.installBatch~Встановити пакетів…
msg.installBatchPick~Оберіть теку з пакетами .mow_quanolia
msg.installBatchNone~У цій теці немає жодного пакета (.mow_quanolia / .mow_bak / zip / 7z / rar).
msg.installBatchNeedGroup~Спершу оберіть «Каталог встановлення моделей» на сторінці моделей: пакетне встановлення кладе всі юніти в один каталог.
msg.installBatchAsk~Встановити {0} пакет(ів) у мод {1}, каталог моделей \\{2}? Спільні гармати/боєприпаси/звуки включаються — без них юніти не завантажаться.
msg.installBatchDone~Встановлено {0} пакетів, збоїв: {1}. Мод: {2}
msg.installBatchDoneShort~Пакетне встановлення: успішно {0}, збоїв {1}
msg.installBatchCancelled~Скасовано після {0} з {1} пакетів.
msg.installBatchNoteSuffix~ виправлень шляхів
menu.systemInfo~Відомості про систему…
dlg.systemInfoTitle~Відомості про систему
sysinfo.none~немає
sysinfo.app~Програма
sysinfo.env~Середовище
sysinfo.paths~Шляхи
sysinfo.games~Встановлені ігри
sysinfo.settings~Поточні налаштування
sysinfo.protection~Захист
sysinfo.selftest~Перевірка сумісності
sysinfo.verified~Що справді перевірено
sysinfo.verifiedBody~Калібровано на реальних даних: встановлення -> перепактування порівняно побайтово на 34 оригінальних пакетах, розкладку встановлення звірено з фактичною текою mods, розміри іконок знято з паків і MODів AS2/CTA, запис тестового завдання взято з власного 1.mi гри та офіційного завдання, прочитаного з map.pak.\nПокрито лише синтетичними прикладами: декілька гілок міжверсійного мапінгу, шляхи скасування та продовження при пакетному встановленні й пакуванні.\nНе перевірено у грі: чи встановлена одиниця відображається та стріляє — на машині розробки не піднімається GPU-контекст, цей крок за вами.
btn.copyAll~Копіювати все
msg.sysInfoCopied~скопійовано в буфер обміну
msg.gameDirMissing~Тека гри з налаштувань не існує: {0}  — шукаю інші встановлення на цьому комп’ютері…
dlg.preflightTitle~Перевірка мода перед запуском
menu.preflight~Перевірка мода перед запуском…
preflight.mod~Тека мода
preflight.game~Тека гри
preflight.scanned~Перевірено текстових файлів
preflight.clean~Усе чисто — нічого, що завадило б грі запуститися, немає.
preflight.found~Проблем: {0}; автоматично можна виправити: {1}
preflight.repair~Виправити доступне
preflight.repairConfirm~Буде перезаписано файли мода ({0} шт.). Поруч із кожним початковим файлом залишиться копія .bak. Продовжити?
preflight.running~Перевіряю мод…
preflight.allFixed~Все виправне виправлено; повторна перевірка чиста.
preflight.remaining~Залишилось проблем: {0} — бракуючі файли треба додати вручну.
preflight.repairFailed~Виправлення не виконано.
sysinfo.gamelog~Власний журнал гри (game.log)
armor.title~Бронювання
msg.modelReadFailed~Цю модель не вдалося прочитати: {0} — {1} (деталі в папці logs)
sysinfo.slowui~Час інтерфейсу в цьому запуску
sysinfo.slowHint~Дії довші за {0}ms записуються в журнал; нижче — цифри цього запуску.
dlg.auditTitle~Перевірка читання
menu.auditRead~Перевірка читання (усі моделі)…
audit.progress~Читаю модель {0} / {1}…
audit.clean~Усі {0} моделей прочиталися без помилок.
audit.found~З {1} моделей не прочиталися {0}:\r\n
audit.slow~Довгі (понад 800ms):\r\n{0}
speed.wheel~Колеса
armor.args~Коефіцієнт броні
compat.param.block~параметр
btn.settings~Налаштування…
ask.packCompress~Стиснути пакет?\n«Так» — залишиться лише .zip (зручно ділитися, ця програма встановлює його напряму).\n«Ні» — залишиться звичайний пакет .mow_quanolia.
armor.none~У цьому def немає рядків броні (у будівель лише коефіцієнт броні; значення можуть бути в include / pattern).
stuff.tab.sem~Опції
stuff.tab.curve~Криві
stuff.tab.preset~Швидке редагування
stuff.sem.pattern~Тип снаряда
stuff.sem.keep~(без змін)
stuff.sem.trace~Ефект трасера
stuff.sem.tags~Мітки
stuff.flag.cannonCursor~Приціл гармати
stuff.flag.curveGun~Настильна стрільба
stuff.flag.lockRange~Фіксація дальності
stuff.flag.aimTolerance~Допуск прицілу
stuff.flag.noView~Невидимий снаряд
stuff.flag.fireEffect~Ефект підпалювання
stuff.curve.damage~Шкода a–e
stuff.curve.projectileDamageTable~Шкода снаряда за дистанцією
stuff.curve.radiusTable~Розкид за дистанцією
stuff.curve.speedTable~Таблиця швидкості
stuff.curve.spreadTable~Таблиця розкиду
stuff.curve.damageTable~Таблиця шкоди
stuff.curve.add~＋ додати точку
stuff.curve.none~У цьому файлі немає кривих для редагування.
fx.group.particles~Fx-частинки (код ефектів)
fx.group.textures~Fx-текстури (ефекти та трасери)
fx.source~Джерело
fx.source.game~pak гри
fx.copyToMod~Скопіювати в MOD
fx.note2~Офіційні файли лежать у паках гри й доступні лише для читання: щоб редагувати, скопіюйте їх у MOD. Збереження завжди виконується лише в теку MOD.
fx.existsInMod~Такий файл уже є в MOD:\n{0}\nПерезаписати?
fx.copied~Скопійовано в MOD: {0}
fx.savedFx~Збережено: {0}
tex.toLens~Зробити дзеркальним (envmap)
tex.fromLens~Повернути звичайний (bump/simple)
tex.lensNeedMtl~Спершу оберіть у списку файл .mtl.
tex.lensConfirm~Матеріал {0}\n{1} → {2}\n\nСлот bump перейменовується на mask (і навпаки). Шляхи текстур, коментарі та кодування не змінюються. Застосувати?
tex.lensDone~{0}: матеріал {1} → {2}
tex.lensNoChange~{0} уже має цей тип матеріалу.
stuff.preset.pick~Пресет
stuff.preset.name~Назва пресета
stuff.preset.body~Параметри
stuff.preset.apply~Застосувати до файлу
stuff.preset.capture~Узяти з поточного файлу
stuff.preset.save~Зберегти пресет
stuff.preset.delete~Видалити пресет
stuff.preset.hint~Один параметр на рядок: ключ значення… (формат ключ=значення теж працює, ; починає коментар). Пресети зберігаються в conn.ini, секція [快捷修改].
stuff.preset.empty~У пресеті немає жодного рядка параметра.
stuff.preset.nothing~Міняти нічого ({0} ключ(ів) уже збігаються).
stuff.preset.applied~Пресет застосовано: {0} ключ(ів) до {1} ({2})
stuff.preset.noKeys~У цьому файлі немає поширених ключів для захоплення.
stuff.preset.captured~Захоплено {0} ключ(ів) з поточного файлу.
stuff.preset.needName~Спершу введіть назву пресета.
stuff.preset.saved~Пресет «{0}» збережено.
stuff.preset.confirmDelete~Видалити пресет «{0}»?
btn.invert~Інвертувати
btn.notNeeded~Не потрібно
btn.selectAll~Вибрати все
dlg.optionalTitle~Необов'язкові файли виводу
label.installGroup~Тека встановлення моделі (напр. tank)
lbl.optionalCount~необов'язкових: {0}
lbl.optionalNone~(немає)
lbl.optionalPack~Пак ресурсів (звуки / ефекти)
lbl.optionalShared~Спільні дані (гармати / боєприпаси / звуки)
msg.badModelGroup~Тека встановлення моделі має бути однією назвою каталогу в resource\entity (без диска та роздільників шляху).
msg.gameSelected~{0} — {1}
msg.needModelGroup~Вкажіть теку встановлення моделі (напр. tank). Не вставляйте повний шлях.
msg.noGamesFound~Встановлену гру не знайдено — встановіть гру або натисніть «Огляд» і вкажіть її теку.
msg.notAGameDir~Ця тека не є розпізнаною грою серії Men of War.
msg.packModelFailed~Помилка пакування: {0}
msg.packModelSummary~Запаковано: гармат {0}, снарядів {1}, файлів боєприпасів {2}, звуків {3}, файлів моделі/текстур {4}.
msg.packModelTitle~Запакувати вибрану модель
msg.packNoSelection~Спершу оберіть модель у списку.
pack.modelFilter~Пакет MOW|*.mow_quanolia|Усі файли|*.*
paint.active~Окрас
paint.bCreate~Створити
paint.bDelete~Видалити
paint.bExport~Експорт
paint.bImport~Імпорт
paint.bOpen~Відкрити
paint.createPrompt~Введіть номер, напр. #1, #2, #winter — сам символ # вводити не потрібно.
paint.createTitle~Створити окрас
paint.created~Окрас створено: {0} (файлів: {1})
paint.deleteConfirmVariant~Видалити варіант окрасу #{0}? Основний окрас не видаляється ніколи.
paint.deleteDefault~Основний окрас не можна видалити.
paint.deleted~Окрас видалено: {0} (файлів: {1})
paint.exported~Файлів окрасу: {0}, вивантажено до {1}
paint.hint~Порада: картинку попереднього перегляду можна просто перетягнути.
paint.importTitle~Оберіть теку окрасу
paint.imported~Окрас імпортовано: {0} (файлів: {1})
paint.noBase~У теці текстур моделі немає базових текстур, тому новий окрас не звідти скопіювати.
paint.noTextureDir~У цієї моделі немає теки текстур: \n{0}
paint.previewDropped~Картинку перегляду оновлено: {0}
paint.previewFailed~Картинку не прийнято: {0}
paint.selectVariant~Спершу оберіть окрас у списку.
paint.variantDefault~Основний
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~Знайти
btn.c.rootDir~Корінь
btn.c.copyName~Копія
btn.c.rename~Перейм.
btn.c.pack~Пакув.
btn.c.install~Встан.
btn.c.redefineDef~Переств.
btn.c.reinforce~Підкріп.
btn.c.compatCheck~Сумісн.
btn.c.deleteModel~Видалити
btn.c.settings~Налаштув.
label.c.modelRoot~Папка моделей:
chk.c.allGroups~Усі
dlg.settingsIcons~Показувати значки моделей у списку
dlg.settingsIconsHint~Значки беруться з 0.jpg / 0.png самої моделі; декодуються лише видимі рядки, тому список із десятків тисяч моделей не гальмує. Вимкніть, щоб рядки стали нижчими.
msg.renameBadName~Дозволені лише латинські літери, цифри, - та _. Без кирилиці, пробілів і крапок.
msg.renameVariant~Ім'я не повинне закінчуватися на _x або _xx: це суфікси варіантів фарбування та руйнування.
msg.renameSame~Нова назва збігається з поточною, міняти нічого.
msg.renameExists~Ціль вже існує: {0}
msg.renameOfficial~Офіційна модель уже використовує [{0}]. Продовження замінить офіційну модель. Продовжити?
msg.renameSummary~{0}: буде переміщено {1} шлях(ів) і переписано {2} текстовий файл(ів). Продовжити?
msg.handoffDone~[{0}] передано до Mow_Player — натисніть ctrl+V у редакторі, щоб вставити танк із екіпажем.
msg.handoffMissing~Дані для передачі записано, але Mow_Player.exe не знайдено: {0}
dlg.settingsFont~Шрифт інтерфейсу
dlg.settingsFontSize~Розмір шрифту
dlg.settingsFontHint~Застосовується до всієї програми; деяким полям фіксованої ширини потрібен перезапуск для ідеального вирівнювання.
compat.precheckAsk~{0} посилань не знайдено у цільовій версії, вони будуть вимкнені після встановлення. Все одно встановити?
stuff.tab.official~Офіційний зразок
stuff.official.append~Додати до цього файлу
stuff.official.none~Немає списку офіційних {0} (гру не вибрано або pak відсутній)
stuff.official.hint~Це офіційний файл цільової версії {0}/{1}; додавання не перезаписує наявний текст.
stuff.official.appended~Офіційний {0} додано до {1}
msg.maxDirMissing~Папка експорту 3ds Max не задана або відсутня: {0}
msg.syncDone~Оновлення завершено: скопійовано {0} файл(ів) з {1} папки(ок) експорту
");
            // Returns the dictionary obtained on the first line of the method. Uk keeps no
            // reference to it after this point.
            return t;
        }
    }
}
