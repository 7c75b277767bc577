/*
 * Builds the Japanese UI string table: one key~text line per entry, parsed by Load.
 */
using System.Collections.Generic;

namespace TortaNor.Core
{
    internal static partial class LocPacks
    {
        /// <summary>Japanese (ja) interface strings.</summary>
        private static Dictionary<string, string> Ja()
        {
            // Whatever dictionary New returns is the one Load fills and Ja returns, so any setup
            // New does applies to every entry below.
            var d = New();
            // The table is a verbatim literal. Each real line break separates two entries, and the
            // literal begins and ends with a line break, so its first and last lines are empty.
            // Inside a verbatim string a backslash is an ordinary character. The \r\n and \n
            // sequences in values such as msg.testMissionDone therefore reach Load as literal
            // backslash text, not as line breaks, and do not split an entry. Values with | in
            // them, such as pack.modelFilter and tex.filter, alternate a label and a wildcard
            // pattern, so a translation should change only the label parts.
            Load(d, @"
app.title~Mow モデル パック＆インストール
app.subtitle~Men of War / World of Tanks MOD ツール
menu.file~ファイル(&F)
menu.importPackage~パッケージを読み込む(&R)…
menu.exportPackage~選択したモデルをパック(&P)…
menu.openModDir~MOD フォルダーを開く(&F)
menu.exit~終了(&X)
menu.tools~ツール(&T)
menu.packModel~モデルをパック(&P)
menu.installModel~モデルをインストール(&I)
menu.deleteModel~モデルを削除(&D)
menu.backupModel~モデルをバックアップ(&A) (.mow_bak)
menu.readInc~INC を読み込む(&I)
menu.launchGame~ゲームを起動(&G)
menu.launchEditor~マップエディターを起動(&E)
menu.wotPaint~World of Tanks に塗装をインストール(&W)
menu.wtPaint~War Thunder に塗装をインストール(&T)
menu.refreshList~一覧を更新(&R)
menu.modManager~MOD マネージャー(&M)
menu.editMod~MOD を編集(&E)…
menu.view~表示(&V)
menu.language~言語
menu.languageAuto~自動（システムに合わせる）
menu.settings~設定…
menu.help~ヘルプ(&H)
menu.about~バージョン情報…
menu.licenses~オープンソース ライセンス…
menu.openLogs~ログ フォルダーを開く
menu.runSelfTest~互換性セルフテスト
menu.compatCheck~互換性チェック（現在の MOD）(&O)
list.col.model~モデル
list.col.file~ファイル
list.col.entries~項目数
list.col.size~サイズ
list.col.status~状態
list.col.type~種類
list.col.path~パス
status.enabled~有効
status.disabled~無効
status.installed~インストール済み
status.unknown~不明
status.gameMod~ゲーム MOD
status.package~パッケージ
btn.ok~OK
btn.cancel~キャンセル
btn.close~閉じる
btn.browse~参照…
btn.pack~パック
btn.packAll~すべてパック…
btn.c.packAll~一括パック
pack.batchHint~一覧の {0} 個のモデルを 1 モデル 1 パッケージずつ、このフォルダーにパックします
busy.packing~{0} をパック中…
busy.writing~{0} を書き込み中…
busy.compressing~{0} を圧縮中…
busy.installing~{0} にインストール中…
busy.compat~対象バージョンに合わせて参照を修正中…
busy.cancelling~キャンセル中…
menu.testMissionA~テスト ミッション A (map\1\0.mi)
menu.testMissionB~テスト ミッション B (map\1\99.mi)
msg.testMissionDone~{0} を {1} に書き込みました\r\nゲームでマップ「1」を開始すると操縦できます。
msg.testMissionBackedUp~以前のファイルは {0} として保存しました
msg.testMissionShort~テスト ミッションを更新しました: {0} -> {1}
menu.installBatch~パッケージを一括インストール…
msg.installBatchPick~.mow_quanolia パッケージが入ったフォルダーを選んでください
msg.installBatchNone~このフォルダーには .mow_quanolia / .mow_bak / zip / 7z / rar パッケージがありません。
msg.installBatchNeedGroup~先にモデル ページで「インストール先モデル フォルダー」を選んでください。一括インストールでは、すべてのユニットをその 1 つのフォルダーに入れます。
msg.installBatchAsk~{0} 個のパッケージを MOD {1} のモデル フォルダー \{2} にインストールしますか? 共有の武器・弾薬・サウンドも含まれます（欠けているとユニットを読み込めません）。
msg.installBatchDone~{0} 個のパッケージをインストールしました（失敗 {1} 個）。MOD: {2}
msg.installBatchDoneShort~一括インストール: 成功 {0}、失敗 {1}
msg.installBatchCancelled~{1} 個中 {0} 個のパッケージを処理した時点でキャンセルしました。
msg.installBatchNoteSuffix~ 件のパス修正
menu.systemInfo~システム情報…
dlg.systemInfoTitle~システム情報
sysinfo.none~なし
sysinfo.app~プログラム
sysinfo.env~環境
sysinfo.paths~パス
sysinfo.games~この PC のゲーム インストール
sysinfo.settings~現在の設定
sysinfo.protection~保護
sysinfo.selftest~互換性セルフテスト
sysinfo.slowui~このセッションの UI 所要時間
sysinfo.slowHint~{0}ms を超えた操作だけがログに記録されます。以下はこのセッションで実測した値です。
sysinfo.gamelog~ゲーム自身の実行ログ
sysinfo.verified~実際に検証済みの範囲
sysinfo.verifiedBody~実データで較正済み: オリジナル パッケージ 34 個で「インストール -> 再パック」をバイト単位で比較、インストール配置はゲーム自身の mods フォルダーと照合、アイコン サイズは AS2/CTA の pak と MOD から計測、テスト ミッションの構文はゲーム付属の 1.mi と map.pak から読み出した公式ミッションに準拠。\n作成したサンプルでのみ確認: バージョン間マッピングの一部の分岐、一括インストール / 一括パックのキャンセルおよび続行の処理。\nゲーム内では未検証: インストールしたユニットが正しく表示され射撃できるか。開発機では GPU コンテキストを起動できないため、この最後の確認はお任せします。
btn.copyAll~すべてコピー
msg.sysInfoCopied~クリップボードにコピーしました
menu.preflight~MOD 事前チェック…
menu.auditRead~読み込みセルフテスト（全モデル）…
dlg.auditTitle~読み込みセルフテスト
audit.progress~モデルを読み込み中 {0} / {1}…
audit.clean~{0} 個のモデルをすべて問題なく読み込めました。エラーはありません。
audit.found~{1} 個中 {0} 個のモデルを読み込めませんでした:
audit.slow~時間のかかったもの（800ms 超）:\r\n{0}
dlg.preflightTitle~MOD 事前チェック
preflight.mod~MOD フォルダー
preflight.game~ゲーム フォルダー
preflight.scanned~スキャンしたテキスト ファイル
preflight.clean~問題なし。ゲームの起動を妨げるものは見つかりません。
preflight.found~{0} 件の問題。うち {1} 件は自動修復できます。
preflight.repair~修復可能な問題を修復
preflight.repairConfirm~MOD 内の {0} 個のファイルを書き換えます。元のファイルはすべて同じ場所に .bak として残ります。続行しますか?
preflight.running~MOD をチェック中…
preflight.allFixed~修復可能な問題は修復しました。再チェックでも問題はありません。
preflight.remaining~まだ {0} 件の問題が残っています。不足しているファイルを手動で追加してください。
preflight.repairFailed~修復は実行されませんでした。
msg.packBatchNone~一覧が空です。パックするものがありません。
msg.packBatchDone~{0} 個のモデルをパックしました（失敗 {1} 個）。フォルダー: {2}
msg.packBatchDoneShort~一括パック: 成功 {0}、失敗 {1}
msg.packBatchCancelled~{1} 個中 {0} 個のモデルを処理した時点でキャンセルしました。
btn.install~インストール
btn.delete~削除
btn.refresh~更新
btn.save~保存
btn.apply~適用
btn.copyLicense~表示をコピー
btn.openLink~リンクを開く
btn.openFolder~フォルダーを開く
group.game~ゲーム
group.models~モデル / パッケージ
group.mods~このゲームの MOD
label.gameDir~ゲーム フォルダー
label.gameVersion~検出されたバージョン
label.modTargetDir~インストール先 MOD フォルダー
label.exportDir~エクスポート / ソース フォルダー
label.selectedPackage~選択したパッケージ
label.entries~内容
label.progress~処理中…
label.hotkey~エディターのホットキー
hint.pasteModHere~MOD フォルダーをここにドラッグすると、このゲームにコピーされます
hint.compressShare~圧縮は共有用です。.mow_quanolia 本体は圧縮されません
dlg.packTitle~モデルをパック
dlg.packName~パッケージ名
dlg.packNameHint~モデル名。ファイル名とヘッダー名にも使われます
dlg.packCompress~共有用に圧縮版も作成する
dlg.packBackup~バックアップとして保存 (.mow_bak)
dlg.packOutDir~出力フォルダー
dlg.installTitle~モデルをインストール
dlg.installPickFile~パッケージ ファイル
dlg.installPickFileHint~.mow_quanolia、.mow_bak、または旧ツールで作成した zip/7z/rar
dlg.installGameHint~ゲームのバージョンと書き込み先の MOD フォルダーを選んでください
dlg.installTargetHint~ファイルは <MOD>\resource\… に書き込まれ、entity.set に include 行が追加されます
dlg.optionalTitle~オプションの出力ファイル
dlg.optionalHint~共有データは既定でオンです。これがないと MOD のユニットを読み込めません。モデル ファイルは常にインストールされます。対象のゲームに既にあると確実なものだけオフにしてください。
lbl.optionalShared~共有データ（武器 / 弾薬 / サウンド）
lbl.optionalPack~リソース パック（サウンド / エフェクト）
lbl.optionalNone~（なし）
lbl.optionalCount~オプション {0} 個
btn.selectAll~すべて選択
btn.invert~選択を反転
btn.notNeeded~不要
dlg.settingsTitle~設定
dlg.settingsLanguage~言語
dlg.settingsTheme~外観
theme.system~Windows の設定に従う
theme.light~ライト
theme.dark~ダーク
theme.steel~スチール ブルー
theme.warm~ウォーム サンド
dlg.settingsThemeRestart~テーマを保存しました。ツールを再起動すると反映されます。
dlg.settingsProtection~保護
dlg.settingsOnline~オンライン更新 / アクティベーション確認
dlg.settingsOnlineHint~既定ではオフです。旧サーバー (update-server.example) は既に応答しない可能性があります。
dlg.settingsExportDir~既定のエクスポート フォルダー
dlg.settingsEditorExe~外部テキスト エディター
dlg.licensesTitle~オープンソースおよびサードパーティの表示
dlg.aboutTitle~バージョン情報
dlg.modEditor~MOD エディター
editor.modLabel~MOD
editor.filter~フィルター
editor.filterHint~名前または拡張子でファイルを絞り込み
editor.tabText~テキスト
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~プレビュー
dlg.textEditor~テキスト エディター
editor.find~検索
editor.replaceWith~置換後
editor.replace~置換
editor.replaceAll~すべて置換
editor.findPrev~上へ検索
editor.findNext~下へ検索
editor.lines~{0} 行
msg.binaryFile~バイナリ ファイルです。編集できるテキストはありません。
msg.fileMissing~ファイルが見つかりません: {0}
msg.revertConfirm~保存されていない変更を破棄しますか?
editor.binary~バイナリ ファイルです。ダブルクリックすると既定のプログラムで開きます。テキストとしての保存はできません。
editor.noMod~このゲームにはまだ MOD がありません。先に作成するかインポートしてください。
editor.modMissing~mod.info がありません
editor.incHint~この MOD のインクルード ファイルです。ゲームは entity.set で include された後にのみ読み込みます。ダブルクリックで編集できます。
editor.noPreview~（プレビュー画像なし）
type.text~テキスト
type.image~画像
type.model~モデル
type.inc~INC
type.binary~バイナリ
type.preview~プレビュー
about.version~バージョン
about.author~作者
about.build~ビルド
about.description~Men of War の車両モデルを .mow_quanolia にパックし、ゲームまたは MOD フォルダーにインストールし直します。形式はオリジナルの EPL 版ツールとバイト単位で互換です。
about.compatibility~パッケージ形式
about.compatBody~オリジナル ツールで作成された .mow_quanolia / .mow_bak を読み書きできます。
about.thanksTitle~謝辞
about.thanks~戦車モデルや塗装ファイルを公開してくださったすべての方、そして各ゲームのコミュニティに感謝します。
about.licenseButton~オープンソース ライセンス
about.protectionLabel~保護機能が有効
about.website~Web サイト
lic.header~サードパーティおよびオープンソースの表示
lic.intro~このビルドにはコピーレフトのコードは含まれていません。以下のライセンス文はそれぞれの項目に属します。項目をクリックすると公式ページが開きます。
lic.colComponent~コンポーネント
lic.colLicense~ライセンス
lic.colRole~使用箇所
lic.keptHeader~使用中
lic.keptIntro~寛容なライセンスのもの、またはランタイムが提供するもののみです。そのソースはこのプロジェクトにコピーされていません。
lic.obligationHeader~ライセンス上の義務
lic.obligationIntro~モデルやこのツールを再配布する際に保持しなければならないもの。
lic.ourImplementation~このプロジェクト用に作成
lic.clickHint~項目をダブルクリックすると、ブラウザーでライセンス ページが開きます。
lic.gameAssets~ゲーム素材
lic.gameAssetsNote~Men of War / World of Tanks のファイルはこのツールには含まれていません。パックするモデルや塗装はその作者のものです。共有する際は作者の許諾条件を守ってください。
msg.noGameDir~先にゲーム フォルダーを選んでください。
msg.notAMowPackage~このファイルには .mow_quanolia コンテナーのマーカーがありません。
msg.packSuccess~パック完了
msg.packSuccessBody~パッケージ [{0}] を {1} に書き出しました。インストールにはこのツールを使ってください。
pack.modelFilter~MOW パッケージ|*.mow_quanolia|すべてのファイル|*.*
msg.packModelTitle~選択したモデルをパック
msg.packNoSelection~先に一覧からモデルを選んでください。
msg.packModelFailed~パックに失敗しました: {0}
msg.packModelSummary~武器 {0} 個、砲弾 {1} 種、弾薬ファイル {2} 個、サウンド {3} 個、モデル / テクスチャ ファイル {4} 個をパックしました。
ask.packCompress~パッケージを圧縮しますか?\r\n「はい」: .zip のみを残します（共有しやすく、このツールで直接インストールできます）。\r\n「いいえ」: 通常の .mow_quanolia パッケージを残します。
btn.settings~設定…
msg.backupSuccessBody~バックアップ [{0}] を {1} に書き出しました。復元にはこのツールを使ってください。
msg.installSuccess~インストール完了
msg.installSuccessBody~{0} 個の項目を {1} に書き込みました
msg.deleteConfirm~モデル [{0}] を削除しますか?
msg.deleteDone~モデルを削除しました
msg.compressed~{0} に圧縮しました
msg.compressSkipped~圧縮をスキップしました
msg.selftestTitle~互換性セルフテスト
msg.selftestPass~{0} 件のチェックにすべて合格しました。読み込んだパッケージを書き直すとバイト単位で同一の出力になります。
msg.selftestFail~合格 {0} 件、失敗 {1} 件。コンソール出力を確認してください。
msg.gameDirNotFound~フォルダーが見つかりません: {0}
msg.modNeedsEnabled~インストールしました。表示されない場合はゲーム内で MOD [{0}] を有効にしてください。
msg.writeFailed~{0} に書き込めません。権限を確認するか、ゲームでそのファイルを閉じてください。
msg.unsupportedArchive~{0} は {1} アーカイブです。このビルドにはコピーレフトのデコーダーが含まれていません。対応ソフトをインストールするか、展開して中の .mow_quanolia を開いてください。
msg.restartForLanguage~言語を変更しました。
msg.nothingSelected~先に項目を選んでください。
msg.modelReadFailed~このモデルを読み込めませんでした: {0}  —  {1}（詳細は logs フォルダーにあります）
msg.pickFile~ファイルを選択
msg.confirmOverwrite~{0} は既に存在します。上書きしますか?
msg.externalZipMissing~アーカイブに読み取り可能なローカル ヘッダーがありません。
msg.protectionWarn~注意: {0}
msg.hotkeyRegistered~エディターのホットキー {0} を登録しました
msg.hotkeyFailed~エディターのホットキー {0} は別のプログラムが使用しています
msg.insertHint~モデルを選択し、マップ エディターにフォーカスがある状態で {0} を押してください。
probe.title~パッケージ構造レポート
btn.detect~検出
btn.open~開く
btn.installPackage~パッケージをインストール…
btn.packModel~モデルをパック…
btn.backup~バックアップ…
btn.launchGame~ゲームを起動
btn.launchEditor~エディターを起動
btn.editMod~MOD を編集…
btn.newMod~新しい MOD…
btn.importMod~MOD をインポート…
btn.exportMod~MOD をエクスポート…
btn.copyMod~複製…
btn.renameMod~名前の変更…
btn.deleteMod~MOD を削除
btn.openModFolder~フォルダーを開く
btn.saveText~保存
btn.revert~元に戻す
btn.openExternal~外部で開く
btn.replaceFile~置き換え…
btn.addFiles~ファイルを追加…
btn.deleteFile~ファイルを削除
btn.exportFile~ファイルをエクスポート…
btn.saveInfo~mod.info を保存
btn.edit~編集
btn.openIncDir~INC フォルダーを開く
btn.openFxDir~FX フォルダーを開く
btn.addInclude~include 行を追加
btn.setPreview~画像を設定…
btn.remove~削除
btn.fixEntity~entity.set を修正
label.detected~検出されたバージョン
label.modInfo~MOD の詳細
label.path~パス
label.size~サイズ
label.source~ソース フォルダー
label.preview~プレビュー画像（省略可）
label.package~パッケージ
label.installPlan~書き込むファイル
label.contents~内容
label.entriesCount~{0} 項目、{1}
label.name~名前
label.modelFolder~モデル フォルダー名
label.installGroup~インストール先モデル フォルダー（例: tank）
label.displayName~表示名
label.enabled~有効
label.modName~MOD 名
label.description~説明
label.minVersion~最小ゲーム バージョン
label.maxVersion~最大ゲーム バージョン
label.fileId~ファイル ID
dlg.previewTitle~プレビュー画像の選択
dlg.backupTitle~モデルのバックアップ
dlg.backupHint~選択した MOD を .mow_bak としてエクスポート フォルダーに保存します。復元するには「パッケージをインストール」を使います。
dlg.settingsHotkey~エディターへの挿入ホットキー
dlg.settingsCompress~共有用の zip も作成する
dlg.settingsBackup~.mow_bak バックアップを書き出す
dlg.settingsIcons~一覧にモデル アイコンを表示
dlg.settingsFont~インターフェイスのフォント
dlg.settingsFontSize~フォント サイズ
dlg.settingsFontHint~プログラム全体に適用されます。固定幅の一部の欄は、きれいに揃えるのに再起動が 1 回必要な場合があります。
dlg.settingsIconsHint~アイコンはモデル自身の 0.jpg / 0.png から取得します。表示中の行だけをデコードするので、数万個のモデルでも高速です。オフにすると行の高さが低くなります。
dlg.settingsProtectHint~保護レベルは次回ツールを起動したときに適用されます。
msg.planConflicts~{0} 個のファイルが既に存在し、上書きされます。
msg.modToggleFailed~MOD の状態を変更できません: {0}
msg.noOptionsFile~options.set が見つかりません。このプロファイルで一度ゲームを起動してから、もう一度お試しください。
msg.toggleDone~MOD [{0}] は {1} になりました。
msg.packDoneDetail~{0} ファイル、{1}
msg.backupDone~バックアップを {0} に書き込みました
msg.deleteFailed~削除できません: {0}
msg.paintTitle~塗装のインストール
msg.paintSource~塗装フォルダー
msg.paintTarget~ゲーム フォルダー
msg.paintName~スキン フォルダー名
msg.paintHint~ファイルは相対パスを保ったまま、World of Tanks では res_mods\<バージョン>\ に、War Thunder では UserSkins\<名前>\ にコピーされます。
msg.paintDone~{0} 個のファイルを {1} にコピーしました
msg.paintFailed~塗装のインストールに失敗しました: {0}
msg.copyDone~クリップボードにコピーしました。
msg.readFailed~パッケージを読み込めません: {0}
msg.buildFailed~パックに失敗しました: {0}
msg.installFailed~インストールに失敗しました: {0}
msg.needPackage~先にパッケージ ファイルを選んでください。
msg.needModName~MOD フォルダー名を入力するか選択してください。
msg.needModelGroup~インストール先モデル フォルダー（例: tank）を入力してください。フル パスは貼り付けないでください。
msg.badModelGroup~インストール先モデル フォルダーは resource\entity 直下の単一のフォルダー名にしてください（ドライブやパス区切り文字は不可）。
msg.noFiles~ソース フォルダーにモデル ファイルが見つかりません。
msg.overwriteTitle~上書きの確認
msg.badName~先に名前を入力してください。
msg.dragCopied~MOD を {0} にコピーしました
msg.modNameEmpty~MOD 名を入力してください。
msg.modNameInvalid~名前に Windows のフォルダー名として使えない文字が含まれています。
msg.modNameReserved~この名前は Windows で予約されています。
msg.modExists~MOD [{0}] は既に存在します。
msg.modCreateTitle~新しい MOD
msg.modNameLabel~フォルダー / MOD 名
msg.modCreateDone~MOD [{0}] を作成しました。ファイルを追加してから、mod.info とプレビューを設定してください。
msg.modRenameTitle~MOD の名前の変更
msg.modRenameDone~MOD の名前を [{0}] に変更しました。
msg.modCopyTitle~MOD の複製
msg.modCopyDone~MOD を [{0}] に複製しました。
msg.modDeleteConfirm~MOD [{0}] を削除しますか? ごみ箱に移動され、有効な MOD の一覧から外されます。
msg.modDeleteDone~MOD を削除しました。
msg.modImportTitle~MOD フォルダーのインポート
msg.modImportNeedsInfo~そのフォルダーには mod.info がないため、MOD ではありません。
msg.modImportDone~MOD を {0} にインポートしました
msg.modExportTitle~MOD をフォルダーにエクスポート
msg.modExportDone~MOD を {0} にエクスポートしました
msg.modOverwrite~MOD [{0}] はエクスポート先に既に存在します。置き換えますか?
msg.selectModFirst~先に MOD を選んでください。
msg.fileSaved~{0} を保存しました（{1}）。
msg.fileReplaced~{0} を置き換えました。
msg.fileSaveFailed~{0} を保存できません: {1}
msg.fileReadFailed~{0} を開けません: {1}
msg.discardChanges~{0} の保存されていない変更を破棄しますか?
msg.discardInfo~mod.info の保存されていない変更を破棄しますか?
msg.infoSaved~mod.info を保存しました。
msg.infoNameEmpty~mod.info には名前が必要です。
msg.previewSet~プレビューを 0.jpg に設定しました。
msg.previewRemoved~プレビューを削除しました。
msg.previewFailed~プレビューを設定できません: {0}
msg.fixCreated~{0} を作成し、include 行を挿入しました。
msg.fixAdded~entity.set に include 行を追加しました。
msg.fixAlready~entity.set には既に {0} が含まれています。
msg.deleteFileConfirm~{0} を削除しますか?
msg.deleteFileDone~ファイルを削除しました。
msg.filesAdded~{0} 個のファイルを追加しました。
msg.externalOpenFailed~開けません: {0}
status.ready~準備完了
status.protection~保護
prot.level0~オフ
prot.level1~警告
prot.level2~ブロック
common.unknownVersion~（未検出）
common.none~（なし）
common.yes~はい
common.no~いいえ
common.auto~自動
common.off~オフ
tab.models~モデル
tab.modload~MOD 読み込み
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
label.version~バージョン
label.quickRepair~クイック修復
label.mod~MOD
label.gameExe~ゲーム実行ファイルのフォルダー
label.allProfiles~（すべてのプロファイル）
label.gameUser~ゲーム ユーザー:
label.modelParams~モデル パラメーター
label.modelRoot~モデル フォルダー（例: tank）:
btn.createEmptyMod~空の MOD を作成
btn.reload~再読み込み
btn.runGame~ゲームを実行
btn.runEditor~エディターを実行
btn.new~新規
btn.rename~名前の変更
btn.editDef~Def を編集
btn.editMdl~Mdl を編集
btn.max~Max
btn.locate~場所を開く
btn.rootDir~ルート フォルダー
btn.copyName~別名でコピー…
btn.installModel~モデルをインストール
btn.redefineDef~def を再生成
btn.saveSelection~選択を保存
btn.saveSelectionCount~選択を保存（{0}）
btn.editInfo~mod.info を編集
btn.modifyInfo~mod.info を変更
btn.saveInc~INC を保存
btn.saveProps~属性を保存
chk.copy~copy
chk.dev~開発者モード
msg.handoffDone~[{0}] を Mow_Player に渡しました。エディターで ctrl+V を押すと、乗員付きの戦車を貼り付けられます。
msg.handoffMissing~受け渡し情報は書き込みましたが、Mow_Player.exe が見つかりません: {0}
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~場所
btn.c.rootDir~ルート
btn.c.copyName~別名
btn.c.rename~名前変更
btn.c.pack~パック
btn.c.install~導入
btn.c.redefineDef~def 再生成
btn.c.reinforce~増援
btn.c.compatCheck~互換
btn.c.deleteModel~削除
btn.c.settings~設定
label.c.modelRoot~フォルダー:
chk.c.allGroups~すべて
btn.reinforce~増援…
dlg.reinforceTitle~増援メニューとボット自動出撃
lbl.reinId~ユニット ID
lbl.reinSide~陣営
lbl.reinCategory~カテゴリ
lbl.reinButton~メニュー ボタン
lbl.reinLevel~レベル
lbl.reinCost~コスト
lbl.reinHint~MOD 内に quanolia_units.set を書き込み、MOD 側の vehicles.set に組み込みます。ボットも同じユニット セットから購入するため、自動的に出撃します。
btn.reinAdd~MOD に書き込む
btn.reinRemove~MOD から削除
rein.injected~この MOD の増援メニューに既にあります。
rein.notInjected~この MOD の増援メニューにはまだありません。
rein.added~ユニット「{0}」を MOD の増援メニューに書き込みました。
rein.removed~ユニット「{0}」を MOD の増援メニューから削除しました。
rein.noMod~先に MOD フォルダーを選んでください。
rein.invalidId~ユニット ID「{0}」に使用できない文字が含まれています。
rein.noGamePak~{0} に gamelogic.pak が見つかりません。
rein.noVanillaUnits~gamelogic.pak からオリジナルの vehicles.set を読み込めませんでした: {0}
msg.reinFailed~増援エントリーの書き込みに失敗しました: {0}
msg.reinInstallFailed~モデルはインストールしましたが、増援エントリーの書き込みに失敗しました: {0}
chk.reinforce~インストール後に増援メニューとボット自動出撃を設定する（MOD のみ）
chk.reinMenu~MOD の増援メニューに追加
lbl.reinGroup~メニュー グループ
lbl.reinDerived~値はこのゲームの gamelogic.pak の unitset に基づきます。異なるバージョンが混ざることはありません。
lbl.reinOfficialFailed~公式 unitset を読み込めませんでした: {0}
lbl.reinStateOn~増援: この MOD に登録済み
lbl.reinStateOff~増援: 未登録
grp.bot~ボット自動出撃
chk.bot~ボットの購入リストに追加
lbl.botClass~ボット兵種
lbl.botPriority~優先度
lbl.botPhase~購入フェーズ
bot.allPhases~全フェーズ
lbl.botHint~MOD 内にコピーした公式ボット スクリプトだけを修正します。ゲーム フォルダーは変更しません。
lbl.botStateOn~ボット自動出撃: この MOD に登録済み
lbl.botStateOff~ボット自動出撃: 未登録
bot.noScript~このゲーム バージョンの gamelogic.pak にはボット購入スクリプト (bot.data*.lua) がありません。
bot.sideMissing~ボットの購入リストに陣営「{0}」がありません。
bot.phaseMissing~購入フェーズ {0} は存在しません（このバージョンのフェーズ数は {1} です）。
msg.botFailed~ボット自動出撃エントリーの書き込みに失敗しました: {0}
rein.addedBoth~「{0}」の増援とボット自動出撃を書き込みました。
rein.botRemoved~ユニット「{0}」をボット自動出撃から削除しました。
btn.skip~スキップ
compat.title~バージョン間の互換性
compat.header~自動互換処理（{0}）
compat.applied~自動修正 {0} 件、警告 {1} 件。
compat.noPak~対象バージョンに resource\gamelogic.pak がないため、自動互換処理を利用できません。
compat.noOfficial~対象バージョンの公式データを読み込めませんでした: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: {1} は対象バージョンにないため、行を無効にしました
compat.removeAttr~{0}: {1} は対象バージョンにないため、属性を削除しました
compat.removePlace~{0}: {1} は対象バージョンにないため、武器配置を無効にしました
compat.warning~警告: {0}
compat.reportSaved~レポートを保存しました: {0}
compat.installBody~バージョン間の互換処理を適用しました。\r\n\r\n{0}
compat.groupMapped~対象バージョンのパラメーターに置換（{0}）:
compat.groupDropped~このバージョンでは未使用のため無効化（{0}）:
compat.groupUnused~このバージョンの公式モデルでは未使用、そのまま保持（{0}）:
compat.unusedValue~{0}: {1} はこのバージョンにありません。そのまま残しました
compat.unusedBlock~{0}: {1} はこのバージョンの公式モデルで使われていません。そのまま残しました
compat.summary~置換 {0} 件、無効化 {1} 件、未使用パラメーター {2} 件。
compat.dlgTitle~互換性レポート
compat.precheckAsk~{0} 件の参照が対象バージョンで解決できず、インストール後に無効化されます。それでもインストールしますか?
compat.dlgIntro~対象: {0}   ·   公式 DEF サンプル: {1}。  緑 = 対象バージョンのパラメーターに置換、オレンジ = このバージョンでは未使用（無効化）、グレー = 公式モデルでは未使用（保持）。
compat.noSchema~公式 entity pak が見つからないため、パラメーターの使用状況は確認していません。
compat.previewTitle~互換性チェック（プレビュー）
compat.previewNote~プレビューのみです。何も書き込まれません。モデル ファイルと compat_report.txt は変更されません。
compat.noDiff~差異は見つかりませんでした。このモデルは既に対象バージョンと一致しています。
compat.notRun~互換性チェックは実行されませんでした: {0}
compat.catalogError~対象バージョンの公式データ: {0}
btn.compatCheck~互換性チェック(&O)
compat.checkTitle~互換性チェック: {0}
compat.checkDone~{0} をチェックしました: 差異 {1} 件。
compat.colFile~ファイル
compat.colLine~行
compat.colParam~パラメーター
compat.colFrom~モデル内の値
compat.colResult~結果
compat.resultMap~→ {0}（置換）
compat.resultComment~無効化（未使用）
compat.resultRemove~属性を削除
compat.resultUnused~未使用（保持）
compat.btnSave~レポートを保存…
compat.btnCopy~コピー
compat.btnClose~閉じる
compat.copied~レポートをクリップボードにコピーしました。
compat.saved~レポートを保存しました: {0}
compat.param.include~include
compat.param.macro~マクロ
compat.param.weapon~武器
compat.param.ammo~弾薬
compat.param.item~アイテム
compat.param.pattern~パターン
compat.param.filling~装填
compat.param.entity~エンティティ
compat.param.block~パラメーター
goh.title~征服モードの増援（Gates of Hell）
goh.intro~Gates of Hell は vehicles.set を使いません。ユニット行はこのバージョンの征服ユニット リストと研究ファイルから複製されるため、パラメーターはすべて Gates of Hell 本来のものになります。
goh.side~国家
goh.ref~参照ユニット（同じ兵種）
goh.refHint~参照ユニットの公式行を複製し、ID とコストだけを変更します。
goh.research~征服モードの研究でアンロック
goh.bot~AI の購入リストに追加（征服 lua）
goh.noPak~gamelogic.pak が見つからないため、征服データを読み込めません。
goh.noUnits~この国家の征服ユニット リストが見つかりません。
goh.noResearch~研究ファイルが見つかりません。ユニットは征服リストにのみ追加されます。
goh.noBot~AI 購入スクリプトが見つかりません。AI エントリーはスキップしました。
goh.done~ユニット「{0}」を MOD の征服リストに追加しました。
goh.removed~ユニット「{0}」を MOD の征服リストから削除しました。
goh.stateOn~征服エントリー: この MOD に登録済み
goh.stateOff~征服エントリー: 未登録
goh.failed~征服エントリーの書き込みに失敗しました: {0}
col.model~DEF（パッケージは先に展開）
col.file~ファイル
col.size~サイズ
col.created~作成日時
col.modified~更新日時
col.modDir~MOD フォルダー
col.modSize~MOD サイズ
col.enabled~有効
col.directory~フォルダー
col.group~グループ
model.total~合計: {0}
chk.allGroups~すべてのフォルダー
subtab.weapon~武装
subtab.ammo~戦車の搭載品
subtab.fire~射撃データ
subtab.shell~関連する砲弾
subtab.gun~砲のパラメーター
subtab.tank~戦車のパラメーター
subtab.inc~INC 設定
subtab.texture~テクスチャ パラメーター
subtab.speed~速度
subtab.rotate~俯仰 / 旋回
subtab.paint~塗装
warn.multiMod~複数の MOD を同時に読み込むと、たいてい競合します。複数の MOD を有効にするのは、塗装や単体モデルの場合だけにしてください。
hint.modelRoot~選択した MOD フォルダーからの相対パスです。空欄にすると MOD 全体を一覧表示します。「保存」でこのフォルダーを記憶します。
hint.modRootForModel~モデル フォルダー
msg.selectModFirst~先に MOD を選んでください。
msg.noGamesFound~インストールされたゲームが見つかりません。ゲームをインストールするか、「参照」でフォルダーを選んでください。
msg.gameDirMissing~設定のゲーム フォルダーが存在しません: {0}  — この PC で他のインストールを検索しています…
msg.notAGameDir~このフォルダーは認識できる Men of War シリーズのゲームではありません。
msg.gameSelected~{0} — {1}
msg.dropNoGame~先にゲーム バージョンを選んでから、アーカイブをウィンドウにドロップしてください。
msg.dropNoMod~先に MOD を選択または作成してください。ドロップしたファイルは現在の MOD にインストールされます。
msg.dropImportTitle~MOD フォルダーをインポートしますか?
msg.dropImportBody~「{0}」を MOD として選択中のゲーム バージョンにコピーしますか?
msg.dropUnsupported~.mow_quanolia / .mow_bak / .zip / .rar / .7z パッケージ、または resource を含む MOD フォルダーをドロップしてください。
msg.overwriteMod~MOD「{0}」は既に存在します。完全に置き換えますか?
msg.modImportDone~MOD「{0}」をインポートしました。
msg.zipModDone~アーカイブ MOD をインストールしました: {0} 個のファイルを書き込み、共有ファイル {1} 個を保持しました。
msg.refreshed~一覧を更新しました。
msg.indexLoading~モデル一覧を読み込み中…
msg.rootSaved~モデル フォルダーを保存しました。
msg.newFolderTitle~新しいフォルダー
msg.folderName~フォルダー名
msg.folderCreated~{0} を作成しました
msg.mdlMissing~この .def と同じ場所に .mdl がありません。
msg.maxMissing~このモデルと同じ場所に .max ファイルがありません。
msg.copyNameTitle~モデルを別名でコピー
msg.renameTitle~モデルの名前の変更
msg.newBaseName~新しいファイル名（拡張子なし）
msg.copyNameDone~{0} にコピーしました。
msg.renameDone~{0} に名前を変更しました。
msg.renameBadName~使えるのは半角英字、数字、- と _ だけです。全角文字、空白、ピリオドは入力しないでください。
msg.renameVariant~名前の末尾を _x や _xx にしないでください。これらは迷彩 / 撃破バリアントの接尾辞です。
msg.renameSame~新しい名前が現在の名前と同じなので、変更はありません。
msg.renameExists~変更先が既に存在します: {0}
msg.renameOfficial~公式モデルが既に [{0}] を使用しています。続行すると公式モデルが置き換えられます。続行しますか?
msg.renameSummary~{0}: {1} 件のパス項目を移動し、{2} 個のテキスト ファイルを書き換えます。続行しますか?
msg.redefineNone~このフォルダーのすべての .mdl には既に .def があります。
msg.redefineDone~def のない {1} 個の .mdl ファイル用に {0} を作成しました。
msg.selectionSaved~有効化リストを {0} 個の options ファイルに書き込みました。
msg.createInfo~この MOD には mod.info がありません。フォルダー名から作成しますか?
dlg.modInfoTitle~mod.info の変更
msg.defBinary~テキスト形式の def ではありません: {0}
msg.noModel2~モデルが選択されていません
preview.unknown~認識できません
armor.title~装甲
armor.front~正面
armor.side~側面
armor.rear~背面
armor.top~上面
armor.none~この def には装甲の行がありません（建物は装甲係数のみを持ちます。値は include/pattern にある場合があります）。
armor.skirt~サイドスカートを有効にする
speed.max~最高
speed.normal~通常
speed.slow~低速
speed.track~履帯
speed.wheel~車輪
speed.fuel~燃料タンク
speed.power~出力
speed.paint~塗装
msg.propsSaved~属性を保存しました（{0}）。
msg.propsNoChange~変更はありません。
stuff.hint~選択したファイルにキーが存在する場合のみ、欄が有効になります。保存時は数値だけが置き換えられます。
stuff.openAmmo~ammo を開く
stuff.deleteAmmo~ammo を削除
stuff.caliber~口径
stuff.speed~砲口初速
stuff.damage~ダメージ
stuff.range~射程
stuff.rate~発射速度 / 分
stuff.reload~装填
stuff.restore~回復時間
stuff.gravity~弾道の重力
stuff.flight~飛翔速度
stuff.spreading~散布
stuff.detonation~起爆厚
stuff.revert~元に戻す
stuff.editorTitle~武器・弾薬エディター
stuff.editHint~表は選択したファイルから作成されるため、ゲーム バージョンごとに固有の欄が表示されます。保存時は編集した値だけが置き換えられ、他のバイトはそのまま保たれます。
stuff.noParams~このファイルには編集可能なパラメーターがありません。
stuff.tab.basic~基本
stuff.tab.numbers~すべての数値
stuff.tab.text~テキスト
stuff.tab.flags~フラグ
stuff.kind.gun~砲 / 武器
stuff.kind.weapon~武器
stuff.kind.ammo~弾薬 / 砲弾
stuff.kind.other~パラメーター ファイル
stuff.pattern~パターン
stuff.tags~タグ
stuff.badValue~{0} には数値、または引用符なしのテキストを指定してください。
stuff.tab.sem~オプション
stuff.sem.pattern~弾種
stuff.sem.keep~（変更しない）
stuff.sem.trace~曳光エフェクト
stuff.sem.tags~タグ
stuff.flag.cannonCursor~砲カーソル
stuff.flag.curveGun~曲射
stuff.flag.lockRange~射程を固定
stuff.flag.aimTolerance~照準の許容誤差
stuff.flag.noView~不可視弾
stuff.flag.fireEffect~炎上効果
stuff.tab.curve~曲線
stuff.curve.damage~ダメージ a-e
stuff.curve.projectileDamageTable~距離別の弾丸ダメージ
stuff.curve.radiusTable~距離別の散布
stuff.curve.speedTable~速度テーブル
stuff.curve.spreadTable~散布テーブル
stuff.curve.damageTable~ダメージ テーブル
stuff.curve.add~+ 点を追加
stuff.curve.none~このファイルには編集可能な曲線がありません。
stuff.tab.preset~クイック編集
stuff.tab.official~公式サンプル
stuff.official.append~このファイルに追加
stuff.official.none~利用できる公式 {0} の一覧がありません（ゲーム未選択または pak がありません）
stuff.official.hint~これは対象ゲーム自身の公式 {0}/{1} です。追加しても既存のテキストは上書きされません。
stuff.official.appended~公式 {0} を {1} に追加しました
stuff.preset.pick~プリセット
stuff.preset.name~プリセット名
stuff.preset.body~パラメーター
stuff.preset.apply~ファイルに適用
stuff.preset.capture~ファイルから取得
stuff.preset.save~プリセットを保存
stuff.preset.delete~プリセットを削除
stuff.preset.hint~1 行に 1 パラメーター: キー 値…（キー=値 も可、; 以降はコメント）。conn.ini の [快捷修改] セクションに保存されます。
stuff.preset.empty~このプリセットにはパラメーター行がありません。
stuff.preset.nothing~変更はありません（{0} 個のキーは既に一致しています）。
stuff.preset.applied~プリセットを適用しました: {0} 個のキーを {1} に書き込み（{2}）
stuff.preset.noKeys~このファイルには取得できる共通キーがありません。
stuff.preset.captured~現在のファイルから {0} 個のキーを取得しました。
stuff.preset.needName~先にプリセット名を入力してください。
stuff.preset.saved~プリセット「{0}」を保存しました。
stuff.preset.confirmDelete~プリセット「{0}」を削除しますか?
ext.find~検索
ext.replaceWith~置換後
ext.findPrev~上へ検索
ext.findNext~下へ検索
ext.replaceAll~すべて置換
ext.matchCase~大文字と小文字を区別
ext.modify~変更
ext.insert~挿入
ext.delete~削除
ext.replacedCount~{0} 件置換しました。
inc.hint~ヒント: 編集で MOD が壊れる場合は、推測で書き込まず、ファイルを空のままにしてください。
inc.revert~変更を破棄
fx.title~FX 弾道 BMP → TGA（AS2 3.260 用）
fx.note~すべての .bmp を、同じ場所に非圧縮 32 ビット .tga として変換します。既存のより新しい .tga はスキップします。
fx.recursive~サブフォルダーを含める
fx.convert~BMP → TGA
fx.folder~FX フォルダー
fx.group.particles~Fx パーティクル（エフェクト コード）
fx.group.textures~Fx テクスチャ（エフェクトと曳光弾の画像）
fx.source~ソース
fx.source.game~ゲーム pak
fx.copyToMod~MOD にコピー
fx.note2~公式の項目はゲームの pak 内にあり読み取り専用です。編集するには MOD にコピーしてください。保存先は常に MOD フォルダーだけです。
fx.existsInMod~MOD には既にこのファイルがあります:\n{0}\n上書きしますか?
fx.copied~MOD にコピーしました: {0}
fx.savedFx~保存しました: {0}
fx.confirm~次のフォルダーの BMP ファイルを変換しますか?\n{0}
fx.converted~{0} 個のファイルを変換しました。
fx.skipped~{0} 個のファイルをスキップしました。
btn.search~検索
wm.title~武器マウント
wm.type~種類
wm.weapon~武器
wm.ammo~弾薬
wm.magazine~弾倉
wm.muzzle~砲口
wm.weaponRequired~武器名を空にすることはできません。
wm.countInvalid~弾倉の容量は正の整数で指定してください。
wm.saved~武器マウントを保存しました（{0}）。
wm.place~配置
wm.filling~装填
wm.direction~方向
wm.basic~右クリックで切り替え
wm.gunner~砲手
wm.charger~装填手
wm.add~追加
wm.apply~適用
wm.remove~削除
wm.placeRequired~配置名を空にすることはできません。
wm.confirmRemove~マウント {0} を削除しますか?
wm.typeAA~対空
wm.typeHull~車体
wm.typeCoax~同軸
wm.typeRear~後部
wm.typeLeft~左側
wm.typeRight~右側
col.type~種類
btn.add~追加
btn.modify~変更
btn.mountSave~変更を保存
btn.newDir~新規
msg.newDirName~新しいモデル フォルダー名（resource\entity 内）:
msg.newDirDone~モデル フォルダー [{0}] を作成しました。
armor.shieldArgs~シールド引数
armor.args~装甲係数
gun.title~砲のパラメーター
gun.hint~選択したマウントの砲の .stuff ファイルを読み書きします。他のバイトはそのまま保たれます。
gun.selectHint~砲ファイルを編集するには、上で武器マウントを選んでください。
gun.current~砲: {0}
gun.missing~[{0}] の砲ファイルが、この MOD にもゲーム フォルダーにも見つかりません。
gun.binary~この砲ファイルはバイナリのため、グラフィカルに編集できません。
gun.more~その他のパラメーター…
gun.adaptive~曲射弾道（adaptive）
gun.automatic~連射
gun.from~参照元（from）
gun.desc~説明
gun.caliber~口径
gun.mag~弾倉
gun.fireSound~発射音
gun.reloadSound~装填音
gun.recharge~装填時間
gun.recovery~復帰時間
gun.gravity~重力
gun.range~射程
gun.speed~砲口初速
gun.damage~ダメージ
gun.rate~発射速度 / 分
gun.flight~飛翔速度
gun.accuracy~精度テーブル
gun.penetration~貫通力
inv.item~アイテム
inv.preset~プリセット
inv.size~容量
inv.weight~重量
inv.hint~アイテムをダブルクリックすると編集できます。プリセットは完全な搭載品の記述を挿入します。
ammo.selectHint~マウントを選ぶと、関連する砲弾が一覧表示されます。
ammo.related~口径 [{0}] の関連砲弾
tank.turretSpeed~砲塔旋回速度
tank.gunSpeed~砲の俯仰速度
tank.limitA~下限
tank.limitB~上限
inc.newBlock~このモデルのブロックはまだありません。保存すると {0} に追加されます
tex.file~ファイル
tex.path~パス
tex.hint~.def/.mdl が参照するテクスチャと、モデル フォルダー内のローカル画像です。
tex.filter~画像|*.dds;*.tga;*.bmp;*.png;*.jpg|すべてのファイル|*.*
tex.toLens~反射素材にする (envmap)
tex.fromLens~通常に戻す (bump/simple)
tex.lensNeedMtl~先に一覧で .mtl ファイルを選んでください。
tex.lensConfirm~{0} のマテリアル\n{1} -> {2}\n\nbump スロットは mask に名前が変わります（逆も同様）。テクスチャのパス、コメント、エンコードは変更されません。適用しますか?
tex.lensDone~{0}: マテリアル {1} -> {2}
tex.lensNoChange~{0} は既にこのマテリアル タイプです。
paint.install~塗装をインストール…
paint.pack~塗装をパック…
paint.delete~塗装を削除
paint.noModel~先にモデルを選んでください。
paint.noFiles~そのフォルダーに塗装画像が見つかりません。
paint.installed~{0} 個の塗装ファイルを {1} にインストールしました
paint.packDone~塗装をパックしました: {0} ファイル → {1}
paint.filter~塗装パッケージ|*.zip|すべてのファイル|*.*
paint.deleteConfirm~この塗装ファイルを削除しますか?\r\n\r\n{0}
paint.deleteDone~塗装ファイルを削除しました: {0}
paint.deleteBlocked~削除できるのは、このモデル自身のテクスチャ フォルダー内のファイルだけです。ゲームの公式テクスチャには手を付けません。
paint.selectFile~先に一覧でテクスチャ ファイルを選んでください。
paint.variantDefault~既定
paint.hint~ヒント: プレビュー画像は直接ドラッグして入れられます。
paint.bImport~インポート
paint.bExport~エクスポート
paint.bDelete~削除
paint.bOpen~開く
paint.bCreate~作成
paint.createPrompt~番号を入力してください（例: #1、#2、#winter）。# は入力不要です。
paint.createTitle~塗装の作成
paint.created~塗装を作成しました: {0}（{1} ファイル）
paint.importTitle~塗装フォルダーを選択
paint.imported~塗装をインポートしました: {0}（{1} ファイル）
paint.exported~{0} 個の塗装ファイルを {1} にエクスポートしました
paint.deleted~塗装を削除しました: {0}（{1} ファイル）
paint.deleteConfirmVariant~塗装バリアント #{0} を削除しますか? 既定の塗装は削除されません。
paint.deleteDefault~既定の塗装は削除できません。
paint.selectVariant~先に一覧で塗装を選んでください。
paint.noTextureDir~このモデルにはテクスチャ フォルダーがありません:\r\n{0}
paint.noBase~モデルのテクスチャ フォルダーにベース テクスチャがないため、そこから新しい塗装をコピーできません。
paint.active~塗装
paint.previewDropped~プレビューを更新しました: {0}
paint.previewFailed~プレビュー画像を使用できません: {0}
lbl.unitName~表示名
btn.deleteModel~モデルを削除…
msg.deleteModelConfirm~このモデルだけを削除しますか?\r\n\r\nモデル: {0}\r\n\r\nモデル本体、撃破バリアント、モデル固有のテクスチャ、およびモデル固有のメニュー / ボット / 名前のエントリーが削除されます。共有の武器、弾薬、サウンド、他のモデルは残ります。
msg.deleteModelDone~モデルを削除しました: {0}（{1} 項目）
msg.deleteModelFailed~削除に失敗しました: {0}
msg.nameFailed~ユニット名を書き込めませんでした: {0}
delete.noFolder~モデル フォルダーが見つかりません: {0}
menu.copyDesktop~MOD をデスクトップにコピー
menu.copyDesktopAll~すべての MOD をデスクトップにコピー…
msg.copyAllConfirm~{0} 個の MOD をデスクトップの新しいフォルダーにコピーしますか?
msg.copyAllNone~コピーする MOD が見つかりません。
msg.copyAllDone~{0} 個の MOD を {1} にコピーしました
menu.copyOtherVersion~MOD を別のバージョンにコピー…
menu.bmpToTga~BMP → TGA ツール…
menu.maxDir~3ds Max のエクスポート フォルダーを設定…
menu.openMaxDir~3ds Max のエクスポート フォルダーを開く
menu.updateFiles~モデル ファイルを更新
msg.copyDesktopDone~{0} にコピーしました
msg.copyDesktopFailed~コピーに失敗しました: {0}
msg.copyOtherPick~コピー先のゲーム フォルダー（mods を含むフォルダー）を選んでください。
msg.copyOtherDone~MOD を {0} にコピーしました
msg.copyOtherExists~コピー先に [{0}] が既にあります。上書きしますか?
msg.maxDirSet~3ds Max のエクスポート フォルダー: {0}
msg.maxDirMissing~3ds Max のエクスポート フォルダーが未設定か存在しません: {0}
msg.syncDone~更新完了: {1} 個のエクスポート フォルダーから {0} 個のファイルをコピーしました
msg.bmpPick~BMP ファイルのあるフォルダーを選んでください
msg.bmpDone~変換 {0} 件、スキップ {1} 件。
stuff.mass~質量
stuff.penetration~貫通力
stuff.explosive~炸薬
stuff.projectileDamage~弾丸ダメージ
stuff.weight~重量
btn.locateFile~ファイルの場所を開く
stuff.searchLabel~パラメーターを検索
stuff.searchHits~{1} 件中 {0} 件を表示
menu.showHide~パネルの表示 / 非表示
msg.panelHidden~右側のパラメーター パネルを非表示にしました。モデル一覧が全幅で表示されます。
msg.panelShown~右側のパラメーター パネルを再表示しました。
menu.psd~アイコン PSD を生成
dlg.psdTitle~アイコン PSD の生成
dlg.psdHint~サイズは対象ゲーム自体から計測します。この MOD で既にエクスポートされたアイコン、展開済みの interface フォルダー、公式 pak、この PC で計測済みの値の順です。次に、テンプレート ライブラリからそのサイズと完全に一致するものを探します。近いサイズで代用することはなく、計測できない場合はその理由が行に表示されます。
psd.role.icon~ユニット アイコン（4 状態）
psd.role.small~小アイコン（4 状態）
psd.role.portrait~肖像（4 状態）
psd.role.structure~構造図
psd.role.vehicle~車両ビュー (body)
psd.col.use~用途
psd.col.size~計測サイズ
psd.col.group~テンプレート グループ
psd.col.state~状態
psd.state.ready~使用可能
psd.state.readyMany~使用可能 - グループ {0}
psd.source~計測元: {0}
psd.btn.generate~生成して開く
psd.btn.copyOnly~コピーのみ
psd.btn.openDir~アイコン フォルダーを開く
psd.wait~待機（秒）
psd.err.noRole~不明なアイコン用途です。
psd.err.noMod~先に MOD フォルダーを選んでください。
psd.err.noModel~先にモデルを選んでください。
psd.err.noSize~このゲームでの {0} の実サイズを計測できません。
psd.err.noTemplate~ローカルのアイコン ライブラリに {0} のテンプレートがありません（{1} に必要です）。
psd.err.writeFailed~テンプレートのコピーに失敗しました。
psd.err.noEditor~この PC には .psd ファイルに関連付けられたプログラムがありません。
psd.err.nothingWritten~何も書き込まれませんでした。
psd.err.nothingSelected~「使用可能」と表示されているアイコン行を 1 つ以上チェックしてください。
psd.roleAbsent~このバージョンには {0} アイコンがありません。
psd.missing.vehicle~車両ビューには body/turret の .ebm と damage 素材も必要ですが、まだ抽出されていません。
psd.library~テンプレート ライブラリ: {0} グループ、{1} ファイル
psd.models~モデル: {0}
psd.modelsMany~{0} 個のモデル、先頭: {1}
psd.busy~テンプレートをコピーし、エディターを開いて待機した後、後片付けをしています...
psd.done~PSD を {0} 個作成し、{2} 秒後に {1} 個を削除しました。完成したアイコンは同じ名前の TGA としてそのフォルダーにエクスポートしてください。
psd.noEditor~{0} - {1} 個の PSD は代わりに MOD 内に残します。
psd.keptFiles~PSD を {0} 個コピーし、{1} に残しました
");
            // Returns the same instance that was passed to Load. Numbered placeholders in the
            // values, such as {0} and {1}, are positions, not a required order: audit.found puts
            // {1} before {0} so the Japanese word order reads naturally.
            return d;
        }
    }
}
