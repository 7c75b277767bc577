/*
 * Builds the Korean UI string table: one key~text entry per line in the block below.
 */
using System.Collections.Generic;

namespace TortaNor.Core
{
    internal static partial class LocPacks
    {
        /// <summary>
        /// Builds the Korean key-to-text dictionary in two steps: it creates an instance through
        /// New, then passes it to Load along with one verbatim string literal. It takes no input
        /// and has no branches. Because it is private static in a partial class, only code inside
        /// LocPacks can call it, including the class's other partial files. Nothing here caches the
        /// result, so each call repeats the whole load.
        /// </summary>
        private static Dictionary<string, string> Ko()
        {
            // d is the only instance in play. Load fills it and the method returns it, so whatever
            // New sets up on the dictionary is what callers of Ko receive. Load works on this
            // reference, and any value Load might return is ignored.
            var d = New();
            // The literal is a verbatim string (@"..."), so backslashes stay as written. Paths
            // such as map\1\0.mi and the \{2} in msg.installBatchAsk need no doubling, and the
            // \r\n and \n inside texts reach Load as literal backslash characters, not line
            // breaks. A double quote inside the block would end the literal unless written as "",
            // which is why the texts use 「」 and ‘’ instead. The block also begins with a line
            // break right after @" and ends with a line break plus indentation before the closing
            // quote.
            Load(d, @"
app.title~Mow 모델 패키징 및 설치
app.subtitle~Men of War / World of Tanks MOD 도구
menu.file~파일(&F)
menu.importPackage~패키지 읽기(&R)…
menu.exportPackage~선택한 모델 패키징(&P)…
menu.openModDir~MOD 폴더 열기(&F)
menu.exit~끝내기(&X)
menu.tools~도구(&T)
menu.packModel~모델 패키징(&P)
menu.installModel~모델 설치(&I)
menu.deleteModel~모델 삭제(&D)
menu.backupModel~모델 백업(&A) (.mow_bak)
menu.readInc~INC 읽기(&I)
menu.launchGame~게임 실행(&G)
menu.launchEditor~맵 에디터 실행(&E)
menu.wotPaint~World of Tanks에 도색 설치(&W)
menu.wtPaint~War Thunder에 도색 설치(&T)
menu.refreshList~목록 새로 고침(&R)
menu.modManager~MOD 관리자(&M)
menu.editMod~MOD 편집(&E)…
menu.view~보기(&V)
menu.language~언어
menu.languageAuto~자동 (시스템 언어 감지)
menu.settings~설정…
menu.help~도움말(&H)
menu.about~정보…
menu.licenses~오픈 소스 라이선스…
menu.openLogs~로그 폴더 열기
menu.runSelfTest~호환성 자가 점검
menu.compatCheck~호환성 검사(&O) (현재 MOD)
list.col.model~모델
list.col.file~파일
list.col.entries~항목
list.col.size~크기
list.col.status~상태
list.col.type~유형
list.col.path~경로
status.enabled~사용
status.disabled~사용 안 함
status.installed~설치됨
status.unknown~알 수 없음
status.gameMod~게임 MOD
status.package~패키지
btn.ok~확인
btn.cancel~취소
btn.close~닫기
btn.browse~찾아보기…
btn.pack~패키징
btn.packAll~일괄 패키징…
btn.c.packAll~일괄 패키징
pack.batchHint~목록의 모델 {0}개를 모델마다 패키지 하나씩 만들어 이 폴더에 저장합니다
busy.packing~{0} 패키징 중…
busy.writing~{0} 쓰는 중…
busy.compressing~{0} 압축 중…
busy.installing~{0}에 설치 중…
busy.compat~대상 버전에 맞게 참조 수정 중…
busy.cancelling~취소하는 중…
menu.testMissionA~테스트 미션 A (map\1\0.mi)
menu.testMissionB~테스트 미션 B (map\1\99.mi)
msg.testMissionDone~{0}을(를) {1}에 기록했습니다.\r\n게임에서 맵 「1」을 시작하면 바로 몰아 볼 수 있습니다.
msg.testMissionBackedUp~기존 파일은 {0}(으)로 백업했습니다
msg.testMissionShort~테스트 미션 업데이트: {0} → {1}
menu.installBatch~패키지 일괄 설치…
msg.installBatchPick~.mow_quanolia 패키지가 있는 폴더를 선택하세요
msg.installBatchNone~이 폴더에 .mow_quanolia / .mow_bak / zip / 7z / rar 패키지가 없습니다.
msg.installBatchNeedGroup~먼저 모델 페이지에서 「설치 모델 폴더」를 선택하세요. 일괄 설치는 모든 유닛을 그 폴더 하나에 넣습니다.
msg.installBatchAsk~패키지 {0}개를 MOD {1}의 모델 폴더 \{2}에 설치할까요? 공용 무기/탄약/사운드도 함께 설치됩니다(없으면 유닛이 로드되지 않습니다).
msg.installBatchDone~패키지 {0}개 설치, {1}개 실패. MOD: {2}
msg.installBatchDoneShort~일괄 설치: 성공 {0}개, 실패 {1}개
msg.installBatchCancelled~취소됨: 패키지 {1}개 중 {0}개 처리 후 중단했습니다.
msg.installBatchNoteSuffix~ 건 경로 수정
menu.systemInfo~시스템 정보…
dlg.systemInfoTitle~시스템 정보
sysinfo.none~없음
sysinfo.app~프로그램
sysinfo.env~실행 환경
sysinfo.paths~경로
sysinfo.games~이 PC에 설치된 게임
sysinfo.settings~현재 설정
sysinfo.protection~보호
sysinfo.selftest~호환성 자가 점검
sysinfo.slowui~이번 세션의 UI 응답 시간
sysinfo.slowHint~{0}ms보다 오래 걸린 동작만 로그에 기록됩니다. 아래 수치는 이번 세션에서 측정한 값입니다.
sysinfo.gamelog~게임 자체 실행 로그
sysinfo.verified~실제로 검증된 범위
sysinfo.verifiedBody~실제 데이터로 보정한 항목: 원본 패키지 34개에 대해 설치 -> 재패키징 바이트 단위 비교, 설치 위치는 게임의 실제 mods 폴더와 대조, 아이콘 크기는 AS2/CTA의 pak 및 MOD에서 측정, 테스트 미션 문법은 게임 자체의 1.mi와 map.pak에서 읽은 공식 미션에서 가져옴.\n직접 만든 샘플로만 확인한 항목: 버전 간 매핑의 일부 분기, 일괄 설치 및 일괄 패키징의 취소/계속 진행 경로.\n게임에서 확인하지 못한 항목: 설치한 유닛이 제대로 표시되고 사격하는지 여부. 개발 PC에서 GPU 컨텍스트를 띄울 수 없어 이 마지막 단계는 직접 확인해 주세요.
btn.copyAll~모두 복사
msg.sysInfoCopied~클립보드에 복사됨
menu.preflight~MOD 사전 점검…
menu.auditRead~읽기 자가 점검 (모든 모델)…
dlg.auditTitle~읽기 자가 점검
audit.progress~모델 읽는 중 {0} / {1}…
audit.clean~모델 {0}개를 모두 문제없이 읽었습니다. 오류가 없습니다.
audit.found~모델 {1}개 중 {0}개를 읽지 못했습니다:
audit.slow~느린 항목 (800ms 초과):\r\n{0}
dlg.preflightTitle~MOD 사전 점검
preflight.mod~MOD 폴더
preflight.game~게임 폴더
preflight.scanned~검사한 텍스트 파일
preflight.clean~이상 없음 — 게임 시작을 막을 문제가 없습니다.
preflight.found~문제 {0}개 발견, 그중 {1}개는 자동으로 고칠 수 있습니다.
preflight.repair~고칠 수 있는 항목 수정
preflight.repairConfirm~MOD 안의 파일 {0}개를 다시 씁니다. 원본은 모두 같은 폴더에 .bak으로 보관됩니다. 계속할까요?
preflight.running~MOD 점검 중…
preflight.allFixed~고칠 수 있는 문제를 모두 고쳤고, 다시 점검한 결과 이상이 없습니다.
preflight.remaining~아직 문제 {0}개가 남아 있습니다. 빠진 파일을 직접 추가해야 합니다.
preflight.repairFailed~수정이 실행되지 않았습니다.
msg.packBatchNone~목록이 비어 있어 패키징할 모델이 없습니다.
msg.packBatchDone~모델 {0}개 패키징, {1}개 실패. 폴더: {2}
msg.packBatchDoneShort~일괄 패키징: 성공 {0}개, 실패 {1}개
msg.packBatchCancelled~취소됨: 모델 {1}개 중 {0}개 처리 후 중단했습니다.
btn.install~설치
btn.delete~삭제
btn.refresh~새로 고침
btn.save~저장
btn.apply~적용
btn.copyLicense~고지문 복사
btn.openLink~링크 열기
btn.openFolder~폴더 열기
group.game~게임
group.models~모델 / 패키지
group.mods~이 게임의 MOD
label.gameDir~게임 폴더
label.gameVersion~감지된 버전
label.modTargetDir~설치할 MOD 폴더
label.exportDir~내보내기 / 원본 폴더
label.selectedPackage~선택한 패키지
label.entries~내용
label.progress~처리 중…
label.hotkey~에디터 단축키
hint.pasteModHere~MOD 폴더를 여기로 끌어다 놓으면 이 게임에 복사됩니다
hint.compressShare~압축은 공유용입니다. .mow_quanolia 자체는 압축하지 않습니다
dlg.packTitle~모델 패키징
dlg.packName~패키지 이름
dlg.packNameHint~모델 이름. 파일 이름과 헤더 이름으로 사용됩니다
dlg.packCompress~공유용 압축 파일도 만들기
dlg.packBackup~백업 형식으로 저장 (.mow_bak)
dlg.packOutDir~출력 폴더
dlg.installTitle~모델 설치
dlg.installPickFile~패키지 파일
dlg.installPickFileHint~.mow_quanolia, .mow_bak 또는 이전 도구로 만든 zip/7z/rar
dlg.installGameHint~게임 버전과 설치할 MOD 폴더를 선택하세요
dlg.installTargetHint~파일은 <MOD>\resource\… 아래에 기록되며, entity.set에 include 줄이 추가됩니다
dlg.optionalTitle~선택 출력 파일
dlg.optionalHint~공용 데이터는 기본으로 선택되어 있습니다. 없으면 MOD 유닛이 로드되지 않습니다. 모델 파일은 항상 설치되며, 대상 게임에 이미 있는 것이 확실한 항목만 선택 해제하세요.
lbl.optionalShared~공용 데이터 (포 / 탄약 / 사운드)
lbl.optionalPack~리소스 팩 (사운드 / 이펙트)
lbl.optionalNone~(없음)
lbl.optionalCount~선택 항목 {0}개
btn.selectAll~모두 선택
btn.invert~선택 반전
btn.notNeeded~필요 없음
dlg.settingsTitle~설정
dlg.settingsLanguage~언어
dlg.settingsTheme~테마
theme.system~Windows 설정 따르기
theme.light~밝게
theme.dark~어둡게
theme.steel~스틸 블루
theme.warm~웜 샌드
dlg.settingsThemeRestart~테마를 저장했습니다. 도구를 다시 시작하면 적용됩니다.
dlg.settingsProtection~보호 수준
dlg.settingsOnline~온라인 업데이트 / 정품 인증 확인
dlg.settingsOnlineHint~기본값은 꺼짐입니다. 이전 서버(update-server.example)가 더 이상 응답하지 않을 수 있습니다.
dlg.settingsExportDir~기본 내보내기 폴더
dlg.settingsEditorExe~외부 텍스트 편집기
dlg.licensesTitle~오픈 소스 및 타사 구성 요소 고지
dlg.aboutTitle~정보
dlg.modEditor~MOD 편집기
editor.modLabel~MOD
editor.filter~필터
editor.filterHint~이름이나 확장자로 파일 필터링
editor.tabText~텍스트
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~미리 보기
dlg.textEditor~텍스트 편집기
editor.find~찾기
editor.replaceWith~바꿀 내용
editor.replace~바꾸기
editor.replaceAll~모두 바꾸기
editor.findPrev~위로 찾기
editor.findNext~아래로 찾기
editor.lines~{0}줄
msg.binaryFile~바이너리 파일이라 편집할 텍스트가 없습니다.
msg.fileMissing~파일을 찾을 수 없습니다: {0}
msg.revertConfirm~저장하지 않은 변경 내용을 버릴까요?
editor.binary~바이너리 파일입니다. 더블클릭하면 시스템 기본 프로그램으로 열립니다. 텍스트 저장은 지원하지 않습니다.
editor.noMod~이 게임에는 아직 MOD가 없습니다. 먼저 새로 만들거나 가져오세요.
editor.modMissing~mod.info 없음
editor.incHint~이 MOD의 include 파일입니다. entity.set에서 include해야 게임이 로드합니다. 파일을 더블클릭하면 편집할 수 있습니다.
editor.noPreview~(미리 보기 이미지 없음)
type.text~텍스트
type.image~이미지
type.model~모델
type.inc~INC
type.binary~바이너리
type.preview~미리 보기
about.version~버전
about.author~제작자
about.build~빌드
about.description~Men of War 차량 모델을 .mow_quanolia로 패키징하고, 게임이나 MOD 폴더에 다시 설치합니다. 형식은 원래 EPL 도구와 바이트 단위로 호환됩니다.
about.compatibility~패키지 형식
about.compatBody~원래 도구로 만든 .mow_quanolia / .mow_bak을 읽고 쓸 수 있습니다.
about.thanksTitle~감사의 말
about.thanks~전차 모델과 도색 파일을 공유해 주신 모든 분과 게임 커뮤니티에 감사드립니다.
about.licenseButton~오픈 소스 라이선스
about.protectionLabel~보안 강화 사용 중
about.website~웹사이트
lic.header~타사 및 오픈 소스 구성 요소 고지
lic.intro~이 프로그램에는 카피레프트 코드가 포함되어 있지 않습니다. 아래 라이선스 문구는 해당 구성 요소와 함께 유지됩니다. 항목을 클릭하면 공식 페이지가 열립니다.
lic.colComponent~구성 요소
lic.colLicense~라이선스
lic.colRole~사용처
lic.keptHeader~사용 중
lic.keptIntro~허용적 라이선스 또는 런타임이 제공하는 구성 요소만 사용합니다. 그 소스 코드는 이 프로젝트에 복사되어 있지 않습니다.
lic.obligationHeader~라이선스 의무
lic.obligationIntro~모델이나 이 도구를 재배포할 때 유지해야 하는 내용입니다.
lic.ourImplementation~이 프로젝트용으로 직접 작성
lic.clickHint~항목을 더블클릭하면 브라우저에서 라이선스 페이지가 열립니다.
lic.gameAssets~게임 에셋
lic.gameAssetsNote~Men of War / World of Tanks 파일은 이 도구에 포함되지 않습니다. 패키징한 모델과 도색의 권리는 원작자에게 있으니, 공유할 때 원작자의 허가 조건을 지켜 주세요.
msg.noGameDir~먼저 게임 폴더를 선택하세요.
msg.notAMowPackage~이 파일에는 .mow_quanolia 컨테이너 표식이 없습니다.
msg.packSuccess~패키징 완료
msg.packSuccessBody~패키지 [{0}]을(를) {1}에 저장했습니다. 설치할 때는 이 도구를 사용하세요.
pack.modelFilter~MOW 패키지|*.mow_quanolia|모든 파일|*.*
msg.packModelTitle~선택한 모델 패키징
msg.packNoSelection~먼저 목록에서 모델을 선택하세요.
msg.packModelFailed~패키징 실패: {0}
msg.packModelSummary~포 {0}개, 포탄 {1}종, 탄약 파일 {2}개, 사운드 {3}개, 모델/텍스처 파일 {4}개를 패키징했습니다.
ask.packCompress~패키지를 압축할까요?\r\n「예」: .zip만 남깁니다 (공유하기 쉽고, 이 도구로 바로 설치할 수 있음).\r\n「아니요」: 일반 .mow_quanolia 패키지를 남깁니다.
btn.settings~설정…
msg.backupSuccessBody~백업 [{0}]을(를) {1}에 저장했습니다. 복원할 때는 이 도구를 사용하세요.
msg.installSuccess~설치 완료
msg.installSuccessBody~항목 {0}개를 {1}에 기록했습니다
msg.deleteConfirm~모델 [{0}]을(를) 삭제할까요?
msg.deleteDone~모델을 삭제했습니다
msg.compressed~{0}(으)로 압축했습니다
msg.compressSkipped~압축을 건너뛰었습니다
msg.selftestTitle~호환성 자가 점검
msg.selftestPass~검사 {0}개를 모두 통과했습니다. 읽어 들인 패키지를 다시 쓰면 바이트 단위로 동일한 결과가 나옵니다.
msg.selftestFail~{0}개 통과, {1}개 실패. 콘솔 출력을 확인하세요.
msg.gameDirNotFound~폴더를 찾을 수 없습니다: {0}
msg.modNeedsEnabled~설치했습니다. 게임에 보이지 않으면 MOD [{0}]을(를) 게임에서 활성화하세요.
msg.writeFailed~{0}에 쓸 수 없습니다. 권한을 확인하거나 게임에서 사용 중인 파일을 닫으세요.
msg.unsupportedArchive~{0}은(는) {1} 압축 파일입니다. 이 빌드에는 카피레프트 디코더가 포함되어 있지 않습니다. 해당 압축 프로그램을 설치하거나, 압축을 풀어 안의 .mow_quanolia를 여세요.
msg.restartForLanguage~언어를 변경했습니다.
msg.nothingSelected~먼저 항목을 선택하세요.
msg.modelReadFailed~이 모델을 읽을 수 없습니다: {0}  —  {1} (자세한 내용은 logs 폴더 참조)
msg.pickFile~파일 선택
msg.confirmOverwrite~{0}이(가) 이미 있습니다. 덮어쓸까요?
msg.externalZipMissing~압축 파일에 읽을 수 있는 로컬 헤더가 없습니다.
msg.protectionWarn~주의: {0}
msg.hotkeyRegistered~에디터 단축키 {0} 등록됨
msg.hotkeyFailed~에디터 단축키 {0}을(를) 다른 프로그램이 사용 중입니다
msg.insertHint~모델을 선택한 뒤, 맵 에디터가 활성화된 상태에서 {0}을(를) 누르세요.
probe.title~패키지 구조 보고서
btn.detect~감지
btn.open~열기
btn.installPackage~패키지 설치…
btn.packModel~모델 패키징…
btn.backup~백업…
btn.launchGame~게임 실행
btn.launchEditor~에디터 실행
btn.editMod~MOD 편집…
btn.newMod~새 MOD…
btn.importMod~MOD 가져오기…
btn.exportMod~MOD 내보내기…
btn.copyMod~복제…
btn.renameMod~이름 바꾸기…
btn.deleteMod~MOD 삭제
btn.openModFolder~폴더 열기
btn.saveText~저장
btn.revert~되돌리기
btn.openExternal~외부 프로그램으로 열기
btn.replaceFile~교체…
btn.addFiles~파일 추가…
btn.deleteFile~파일 삭제
btn.exportFile~파일 내보내기…
btn.saveInfo~mod.info 저장
btn.edit~편집
btn.openIncDir~INC 폴더 열기
btn.openFxDir~FX 폴더 열기
btn.addInclude~include 줄 추가
btn.setPreview~이미지 설정…
btn.remove~제거
btn.fixEntity~entity.set 수정
label.detected~감지된 버전
label.modInfo~MOD 세부 정보
label.path~경로
label.size~크기
label.source~원본 폴더
label.preview~미리 보기 이미지 (선택 사항)
label.package~패키지
label.installPlan~기록할 파일
label.contents~내용
label.entriesCount~항목 {0}개, {1}
label.name~이름
label.modelFolder~모델 폴더 이름
label.installGroup~설치 모델 폴더 (예: tank)
label.displayName~표시 이름
label.enabled~사용
label.modName~MOD 이름
label.description~설명
label.minVersion~최소 게임 버전
label.maxVersion~최대 게임 버전
label.fileId~파일 ID
dlg.previewTitle~미리 보기 이미지 선택
dlg.backupTitle~모델 백업
dlg.backupHint~선택한 MOD를 내보내기 폴더에 .mow_bak으로 저장합니다. 복원하려면 ‘패키지 설치’를 사용하세요.
dlg.settingsHotkey~에디터 삽입 단축키
dlg.settingsCompress~공유용 zip도 함께 만들기
dlg.settingsBackup~.mow_bak 백업 만들기
dlg.settingsIcons~목록에 모델 아이콘 표시
dlg.settingsFont~인터페이스 글꼴
dlg.settingsFontSize~글꼴 크기
dlg.settingsFontHint~프로그램 전체에 적용됩니다. 일부 고정 폭 상자는 한 번 다시 시작해야 정확히 정렬될 수 있습니다.
dlg.settingsIconsHint~아이콘은 모델 자체의 0.jpg / 0.png를 사용합니다. 화면에 보이는 행만 디코딩하므로 모델이 수만 개여도 빠릅니다. 끄면 행 높이가 낮아집니다.
dlg.settingsProtectHint~보호 수준은 도구를 다음에 시작할 때 적용됩니다.
msg.planConflicts~파일 {0}개가 이미 있어 덮어쓰게 됩니다.
msg.modToggleFailed~MOD 상태를 바꿀 수 없습니다: {0}
msg.noOptionsFile~options.set을 찾을 수 없습니다. 이 프로필로 게임을 한 번 실행한 뒤 다시 시도하세요.
msg.toggleDone~MOD [{0}] 상태가 ‘{1}’(으)로 바뀌었습니다.
msg.packDoneDetail~파일 {0}개, {1}
msg.backupDone~백업 저장 위치: {0}
msg.deleteFailed~삭제할 수 없습니다: {0}
msg.paintTitle~도색 설치
msg.paintSource~도색 폴더
msg.paintTarget~게임 폴더
msg.paintName~스킨 폴더 이름
msg.paintHint~파일은 상대 경로를 유지한 채 World of Tanks는 res_mods\<버전>\, War Thunder는 UserSkins\<이름>\에 복사됩니다.
msg.paintDone~파일 {0}개를 {1}에 복사했습니다
msg.paintFailed~도색 설치 실패: {0}
msg.copyDone~클립보드에 복사했습니다.
msg.readFailed~패키지를 읽을 수 없습니다: {0}
msg.buildFailed~패키징 실패: {0}
msg.installFailed~설치 실패: {0}
msg.needPackage~먼저 패키지 파일을 선택하세요.
msg.needModName~MOD 폴더 이름을 입력하거나 선택하세요.
msg.needModelGroup~설치 모델 폴더(예: tank)를 입력하세요. 전체 경로는 붙여 넣지 마세요.
msg.badModelGroup~설치 모델 폴더는 resource\entity 아래의 폴더 이름 하나여야 합니다(드라이브나 경로 구분 기호 사용 불가).
msg.noFiles~원본 폴더에서 모델 파일을 찾지 못했습니다.
msg.overwriteTitle~덮어쓰기
msg.badName~먼저 이름을 입력하세요.
msg.dragCopied~MOD를 {0}에 복사했습니다
msg.modNameEmpty~MOD 이름을 입력하세요.
msg.modNameInvalid~이름에 Windows 폴더 이름으로 쓸 수 없는 문자가 있습니다.
msg.modNameReserved~Windows에서 예약된 이름입니다.
msg.modExists~MOD [{0}]이(가) 이미 있습니다.
msg.modCreateTitle~새 MOD
msg.modNameLabel~폴더 / MOD 이름
msg.modCreateDone~MOD [{0}]을(를) 만들었습니다. 파일을 추가한 뒤 mod.info와 미리 보기를 채우세요.
msg.modRenameTitle~MOD 이름 바꾸기
msg.modRenameDone~MOD 이름을 [{0}](으)로 바꿨습니다.
msg.modCopyTitle~MOD 복제
msg.modCopyDone~MOD를 [{0}](으)로 복제했습니다.
msg.modDeleteConfirm~MOD [{0}]을(를) 삭제할까요? 휴지통으로 이동하고 사용 목록에서 제거합니다.
msg.modDeleteDone~MOD를 삭제했습니다.
msg.modImportTitle~MOD 폴더 가져오기
msg.modImportNeedsInfo~이 폴더에는 mod.info가 없어 MOD가 아닙니다.
msg.modImportDone~MOD ‘{0}’을(를) 가져왔습니다.
msg.modExportTitle~MOD를 폴더로 내보내기
msg.modExportDone~MOD를 {0}(으)로 내보냈습니다
msg.modOverwrite~대상 위치에 MOD [{0}]이(가) 이미 있습니다. 교체할까요?
msg.selectModFirst~먼저 MOD를 선택하세요.
msg.fileSaved~{0} 저장됨 ({1}).
msg.fileReplaced~{0} 교체됨.
msg.fileSaveFailed~{0}을(를) 저장할 수 없습니다: {1}
msg.fileReadFailed~{0}을(를) 열 수 없습니다: {1}
msg.discardChanges~{0}의 저장하지 않은 변경 내용을 버릴까요?
msg.discardInfo~저장하지 않은 mod.info 변경 내용을 버릴까요?
msg.infoSaved~mod.info를 저장했습니다.
msg.infoNameEmpty~mod.info에 name이 필요합니다.
msg.previewSet~미리 보기를 0.jpg로 설정했습니다.
msg.previewRemoved~미리 보기를 제거했습니다.
msg.previewFailed~미리 보기를 설정할 수 없습니다: {0}
msg.fixCreated~{0}을(를) 만들고 include 줄을 추가했습니다.
msg.fixAdded~entity.set에 include 줄을 추가했습니다.
msg.fixAlready~entity.set에 이미 {0}이(가) 포함되어 있습니다.
msg.deleteFileConfirm~{0}을(를) 삭제할까요?
msg.deleteFileDone~파일을 삭제했습니다.
msg.filesAdded~파일 {0}개를 추가했습니다.
msg.externalOpenFailed~열 수 없습니다: {0}
status.ready~준비
status.protection~보호
prot.level0~끔
prot.level1~경고
prot.level2~차단
common.unknownVersion~(감지 안 됨)
common.none~(없음)
common.yes~예
common.no~아니요
common.auto~자동
common.off~끔
tab.models~모델
tab.modload~MOD 로드
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
label.version~버전
label.quickRepair~빠른 수정
label.mod~MOD
label.gameExe~게임 실행 파일 폴더
label.allProfiles~(모든 프로필)
label.gameUser~게임 사용자:
label.modelParams~모델 매개변수
label.modelRoot~모델 폴더 (예: tank):
btn.createEmptyMod~빈 MOD 만들기
btn.reload~다시 읽기
btn.runGame~게임 실행
btn.runEditor~에디터 실행
btn.new~새로 만들기
btn.rename~이름 바꾸기
btn.editDef~Def 편집
btn.editMdl~Mdl 편집
btn.max~Max
btn.locate~위치 찾기
btn.rootDir~루트 폴더
btn.copyName~다른 이름으로 복사…
btn.installModel~모델 설치
btn.redefineDef~def 다시 생성
btn.saveSelection~선택 저장
btn.saveSelectionCount~선택 저장 ({0})
btn.editInfo~mod.info 편집
btn.modifyInfo~mod.info 수정
btn.saveInc~INC 저장
btn.saveProps~속성 저장
chk.copy~copy
chk.dev~개발자 모드
msg.handoffDone~[{0}]을(를) Mow_Player로 넘겼습니다. 에디터에서 Ctrl+V를 누르면 승무원과 함께 전차가 붙여 넣어집니다.
msg.handoffMissing~전달 정보는 기록했지만 Mow_Player.exe를 찾을 수 없습니다: {0}
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~찾기
btn.c.rootDir~루트
btn.c.copyName~복사
btn.c.rename~이름
btn.c.pack~패키징
btn.c.install~설치
btn.c.redefineDef~def 재생성
btn.c.reinforce~증원
btn.c.compatCheck~호환
btn.c.deleteModel~삭제
btn.c.settings~설정
label.c.modelRoot~폴더:
chk.c.allGroups~전체
btn.reinforce~증원…
dlg.reinforceTitle~증원 메뉴 및 봇 자동 투입
lbl.reinId~유닛 ID
lbl.reinSide~진영
lbl.reinCategory~분류
lbl.reinButton~메뉴 버튼
lbl.reinLevel~레벨
lbl.reinCost~비용
lbl.reinHint~MOD 안에 quanolia_units.set을 만들고, MOD에 복사된 vehicles.set에 연결합니다. 봇도 같은 유닛 세트에서 구매하므로 자동으로 투입됩니다.
btn.reinAdd~MOD에 기록
btn.reinRemove~MOD에서 제거
rein.injected~이미 이 MOD의 증원 메뉴에 있습니다.
rein.notInjected~아직 이 MOD의 증원 메뉴에 없습니다.
rein.added~유닛 ‘{0}’을(를) MOD 증원 메뉴에 기록했습니다.
rein.removed~유닛 ‘{0}’을(를) MOD 증원 메뉴에서 제거했습니다.
rein.noMod~먼저 MOD 폴더를 선택하세요.
rein.invalidId~유닛 ID ‘{0}’에 허용되지 않는 문자가 있습니다.
rein.noGamePak~{0} 아래에서 gamelogic.pak을 찾을 수 없습니다.
rein.noVanillaUnits~gamelogic.pak에서 원본 vehicles.set을 읽을 수 없습니다: {0}
msg.reinFailed~증원 항목 기록 실패: {0}
msg.reinInstallFailed~모델은 설치했지만 증원 항목 기록에 실패했습니다: {0}
chk.reinforce~설치 후 증원 메뉴 및 봇 자동 투입 설정 (MOD에만 기록)
chk.reinMenu~MOD 증원 메뉴에 추가
lbl.reinGroup~메뉴 그룹
lbl.reinDerived~값은 이 게임의 gamelogic.pak unitset을 따르며, 다른 버전과 섞이지 않습니다.
lbl.reinOfficialFailed~공식 unitset을 읽을 수 없습니다: {0}
lbl.reinStateOn~증원 메뉴: 이 MOD에 기록됨
lbl.reinStateOff~증원 메뉴: 아직 기록 안 됨
grp.bot~봇 자동 투입
chk.bot~봇 구매 목록에 추가
lbl.botClass~봇 병과
lbl.botPriority~우선순위
lbl.botPhase~구매 단계
bot.allPhases~모든 단계
lbl.botHint~MOD에 복사된 공식 봇 스크립트만 수정하며, 게임 폴더는 절대 변경하지 않습니다.
lbl.botStateOn~봇 자동 투입: 이 MOD에 기록됨
lbl.botStateOff~봇 자동 투입: 아직 기록 안 됨
bot.noScript~이 게임 버전의 gamelogic.pak에는 봇 구매 스크립트(bot.data*.lua)가 없습니다.
bot.sideMissing~봇 구매 목록에 진영 ‘{0}’이(가) 없습니다.
bot.phaseMissing~구매 단계 {0}이(가) 없습니다(이 버전은 {1}단계).
msg.botFailed~봇 자동 투입 항목 기록 실패: {0}
rein.addedBoth~‘{0}’의 증원 메뉴와 봇 자동 투입을 기록했습니다.
rein.botRemoved~유닛 ‘{0}’을(를) 봇 자동 투입에서 제거했습니다.
btn.skip~건너뛰기
compat.title~버전 간 호환성
compat.header~자동 호환 처리 ({0})
compat.applied~자동 수정 {0}건, 경고 {1}건.
compat.noPak~대상 버전에 resource\gamelogic.pak이 없어 자동 호환 처리를 할 수 없습니다.
compat.noOfficial~대상 버전의 공식 데이터를 읽을 수 없습니다: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: 대상 버전에 {1}이(가) 없어 해당 줄을 비활성화했습니다
compat.removeAttr~{0}: 대상 버전에 {1}이(가) 없어 속성을 제거했습니다
compat.removePlace~{0}: 대상 버전에 {1}이(가) 없어 무기 위치를 비활성화했습니다
compat.warning~경고: {0}
compat.reportSaved~보고서 저장됨: {0}
compat.installBody~버전 간 호환 처리를 적용했습니다.\r\n\r\n{0}
compat.groupMapped~대상 버전 매개변수로 교체 ({0}):
compat.groupDropped~이 버전에서 사용하지 않아 비활성화 ({0}):
compat.groupUnused~이 버전의 공식 모델에서 사용하지 않아 그대로 유지 ({0}):
compat.unusedValue~{0}: 이 버전에 {1}이(가) 없어 그대로 두었습니다
compat.unusedBlock~{0}: 이 버전의 공식 모델은 {1}을(를) 사용하지 않아 그대로 두었습니다
compat.summary~교체 {0}건, 비활성화 {1}건, 미사용 매개변수 {2}건.
compat.dlgTitle~호환성 보고서
compat.precheckAsk~참조 {0}건을 대상 버전에서 찾을 수 없어 설치 후 비활성화됩니다. 그래도 설치할까요?
compat.dlgIntro~대상: {0}   ·   공식 DEF 샘플: {1}.  초록 = 대상 버전 매개변수로 교체, 주황 = 이 버전에서 사용 안 함(비활성화), 회색 = 공식 모델에서 사용 안 함(유지).
compat.noSchema~공식 entity pak을 찾지 못해 매개변수 사용 여부를 확인하지 않았습니다.
compat.previewTitle~호환성 검사 (미리 보기)
compat.previewNote~미리 보기 전용: 아무것도 기록하지 않습니다. 모델 파일과 compat_report.txt는 바뀌지 않습니다.
compat.noDiff~차이가 없습니다. 이 모델은 이미 대상 버전과 일치합니다.
compat.notRun~호환성 검사가 실행되지 않았습니다: {0}
compat.catalogError~대상 버전의 공식 데이터: {0}
btn.compatCheck~호환성 검사(&O)
compat.checkTitle~호환성 검사: {0}
compat.checkDone~{0} 검사 완료: 차이 {1}건.
compat.colFile~파일
compat.colLine~줄
compat.colParam~매개변수
compat.colFrom~모델 원래 값
compat.colResult~결과
compat.resultMap~→ {0}  (교체됨)
compat.resultComment~비활성화됨 (사용 안 함)
compat.resultRemove~속성 제거됨
compat.resultUnused~미사용 (유지)
compat.btnSave~보고서 저장…
compat.btnCopy~복사
compat.btnClose~닫기
compat.copied~보고서를 클립보드에 복사했습니다.
compat.saved~보고서 저장됨: {0}
compat.param.include~include
compat.param.macro~매크로
compat.param.weapon~무기
compat.param.ammo~탄약
compat.param.item~아이템
compat.param.pattern~패턴
compat.param.filling~장전
compat.param.entity~엔티티
compat.param.block~매개변수
goh.title~정복 모드 증원 (Gates of Hell)
goh.intro~Gates of Hell은 vehicles.set을 사용하지 않습니다. 유닛 줄은 이 버전의 정복 모드 유닛 목록과 연구 파일에서 복제하므로, 모든 매개변수가 Gates of Hell 원래 값 그대로 유지됩니다.
goh.side~국가
goh.ref~참조 유닛 (같은 분류)
goh.refHint~참조 유닛의 공식 줄을 복제하며, ID와 비용만 바뀝니다.
goh.research~정복 모드 연구에서 잠금 해제
goh.bot~AI 구매 목록에 추가 (정복 모드 lua)
goh.noPak~gamelogic.pak을 찾을 수 없어 정복 모드 데이터를 읽을 수 없습니다.
goh.noUnits~이 국가의 정복 모드 유닛 목록을 찾을 수 없습니다.
goh.noResearch~연구 파일을 찾을 수 없어 유닛을 정복 모드 목록에만 추가합니다.
goh.noBot~AI 구매 스크립트를 찾을 수 없어 AI 항목을 건너뛰었습니다.
goh.done~유닛 ‘{0}’을(를) MOD 정복 모드 목록에 추가했습니다.
goh.removed~유닛 ‘{0}’을(를) MOD 정복 모드 목록에서 제거했습니다.
goh.stateOn~정복 모드 항목: 이 MOD에 기록됨
goh.stateOff~정복 모드 항목: 아직 기록 안 됨
goh.failed~정복 모드 항목 기록 실패: {0}
col.model~DEF (패키지는 먼저 압축 해제)
col.file~파일
col.size~크기
col.created~만든 날짜
col.modified~수정한 날짜
col.modDir~MOD 폴더
col.modSize~MOD 크기
col.enabled~사용
col.directory~폴더
col.group~그룹
model.total~합계: {0}
chk.allGroups~모든 폴더
subtab.weapon~무장
subtab.ammo~전차 적재품
subtab.fire~사격 데이터
subtab.shell~연결된 포탄
subtab.gun~포 매개변수
subtab.tank~전차 매개변수
subtab.inc~INC 설정
subtab.texture~텍스처 매개변수
subtab.speed~속도
subtab.rotate~부앙각 / 선회
subtab.paint~도색
warn.multiMod~여러 MOD를 동시에 로드하면 대개 충돌합니다. 도색이나 단일 모델 MOD일 때만 여러 개를 사용하세요.
hint.modelRoot~선택한 MOD 폴더 기준 상대 경로입니다. 비워 두면 MOD 전체를 표시합니다. ‘저장’을 누르면 이 폴더를 기억합니다.
hint.modRootForModel~모델 폴더
msg.noGamesFound~설치된 게임을 찾지 못했습니다. 게임을 설치하거나 ‘찾아보기’를 눌러 게임 폴더를 선택하세요.
msg.gameDirMissing~설정된 게임 폴더가 없습니다: {0}  — 이 PC에서 다른 설치본을 찾는 중…
msg.notAGameDir~이 폴더는 인식할 수 있는 Men of War 시리즈 게임이 아닙니다.
msg.gameSelected~{0} — {1}
msg.dropNoGame~먼저 게임 버전을 선택한 뒤 압축 파일을 창에 끌어다 놓으세요.
msg.dropNoMod~먼저 MOD를 선택하거나 만드세요. 끌어다 놓은 파일은 현재 MOD에 설치됩니다.
msg.dropImportTitle~MOD 폴더를 가져올까요?
msg.dropImportBody~‘{0}’을(를) 선택한 게임 버전에 MOD로 복사할까요?
msg.dropUnsupported~.mow_quanolia / .mow_bak / .zip / .rar / .7z 패키지나 resource가 들어 있는 MOD 폴더를 끌어다 놓으세요.
msg.overwriteMod~MOD ‘{0}’이(가) 이미 있습니다. 완전히 교체할까요?
msg.zipModDone~압축 파일 MOD 설치 완료: 파일 {0}개 기록, 공용 파일 {1}개 유지.
msg.refreshed~목록을 새로 고쳤습니다.
msg.indexLoading~모델 목록을 읽는 중…
msg.rootSaved~모델 폴더를 저장했습니다.
msg.newFolderTitle~새 폴더
msg.folderName~폴더 이름
msg.folderCreated~{0} 만듦
msg.mdlMissing~이 .def 옆에 .mdl이 없습니다.
msg.maxMissing~이 모델 옆에 .max 파일이 없습니다.
msg.copyNameTitle~다른 이름으로 모델 복사
msg.renameTitle~모델 이름 바꾸기
msg.newBaseName~새 파일 이름 (확장자 제외)
msg.copyNameDone~{0}(으)로 복사했습니다.
msg.renameDone~{0}(으)로 이름을 바꿨습니다.
msg.renameBadName~영문자, 숫자, - 및 _만 사용할 수 있습니다. 한글, 공백, 마침표는 입력하지 마세요.
msg.renameVariant~이름은 _x 또는 _xx로 끝날 수 없습니다. 위장 도색 / 파괴 변형용 접미사입니다.
msg.renameSame~새 이름이 현재 이름과 같아 바꿀 것이 없습니다.
msg.renameExists~대상이 이미 있습니다: {0}
msg.renameOfficial~공식 모델이 이미 [{0}]을(를) 사용하고 있습니다. 계속하면 공식 모델을 대체합니다. 계속할까요?
msg.renameSummary~{0}: 경로 항목 {1}개를 옮기고 텍스트 파일 {2}개를 다시 씁니다. 계속할까요?
msg.redefineNone~이 폴더의 모든 .mdl에 이미 .def가 있습니다.
msg.redefineDone~def가 없는 .mdl 파일 {1}개에 대해 {0}을(를) 만들었습니다.
msg.selectionSaved~사용 목록을 options 파일 {0}개에 기록했습니다.
msg.createInfo~이 MOD에는 mod.info가 없습니다. 폴더 이름으로 만들까요?
dlg.modInfoTitle~mod.info 수정
msg.defBinary~텍스트 def가 아닙니다: {0}
msg.noModel2~선택한 모델 없음
preview.unknown~인식할 수 없음
armor.title~장갑
armor.front~전면
armor.side~측면
armor.rear~후면
armor.top~상면
armor.none~이 def에는 장갑 줄이 없습니다(건물은 장갑 계수만 가지며, 값이 include/pattern에 있을 수 있습니다).
armor.skirt~스커트 장갑 사용
speed.max~최고
speed.normal~보통
speed.slow~저속
speed.track~궤도
speed.wheel~바퀴
speed.fuel~연료 탱크
speed.power~출력
speed.paint~도색
msg.propsSaved~속성을 저장했습니다 ({0}).
msg.propsNoChange~변경된 내용이 없습니다.
stuff.hint~선택한 파일에 해당 키가 있을 때만 필드가 활성화됩니다. 저장 시 숫자만 바꿉니다.
stuff.openAmmo~ammo 열기
stuff.deleteAmmo~ammo 삭제
stuff.caliber~구경
stuff.speed~포구 속도
stuff.damage~피해
stuff.range~사거리
stuff.rate~분당 발사 수
stuff.reload~재장전
stuff.restore~회복 시간
stuff.gravity~곡사 중력
stuff.flight~비행 속도
stuff.spreading~탄 퍼짐
stuff.detonation~기폭 두께
stuff.revert~되돌리기
stuff.editorTitle~무기 및 탄약 편집기
stuff.editHint~표는 선택한 파일을 바탕으로 만들어지므로 게임 버전마다 해당 필드가 표시됩니다. 저장 시 편집한 값만 바꾸고 나머지 바이트는 그대로 유지합니다.
stuff.noParams~이 파일에는 편집할 수 있는 매개변수가 없습니다.
stuff.tab.basic~기본
stuff.tab.numbers~모든 수치
stuff.tab.text~텍스트
stuff.tab.flags~플래그
stuff.kind.gun~포 / 무기
stuff.kind.weapon~무기
stuff.kind.ammo~탄약 / 포탄
stuff.kind.other~매개변수 파일
stuff.pattern~패턴
stuff.tags~태그
stuff.badValue~{0}에는 숫자나 따옴표 없는 일반 텍스트를 입력해야 합니다.
stuff.tab.sem~옵션
stuff.sem.pattern~포탄 종류
stuff.sem.keep~(변경 안 함)
stuff.sem.trace~예광 효과
stuff.sem.tags~태그
stuff.flag.cannonCursor~포 커서
stuff.flag.curveGun~곡사
stuff.flag.lockRange~사거리 고정
stuff.flag.aimTolerance~조준 허용 오차
stuff.flag.noView~보이지 않는 탄
stuff.flag.fireEffect~화재 효과
stuff.tab.curve~곡선
stuff.curve.damage~피해 a-e
stuff.curve.projectileDamageTable~거리별 탄자 피해
stuff.curve.radiusTable~거리별 탄 퍼짐
stuff.curve.speedTable~속도 표
stuff.curve.spreadTable~탄 퍼짐 표
stuff.curve.damageTable~피해 표
stuff.curve.add~+ 점 추가
stuff.curve.none~이 파일에는 편집할 수 있는 곡선이 없습니다.
stuff.tab.preset~빠른 편집
stuff.tab.official~공식 예시
stuff.official.append~이 파일에 추가
stuff.official.none~사용할 수 있는 공식 {0} 목록이 없습니다(게임 미선택 또는 pak 없음)
stuff.official.hint~대상 게임의 공식 {0}/{1} 원문입니다. 추가해도 기존 텍스트를 덮어쓰지 않습니다.
stuff.official.appended~공식 {0}을(를) {1}에 추가했습니다
stuff.preset.pick~프리셋
stuff.preset.name~프리셋 이름
stuff.preset.body~매개변수
stuff.preset.apply~파일에 적용
stuff.preset.capture~파일에서 가져오기
stuff.preset.save~프리셋 저장
stuff.preset.delete~프리셋 삭제
stuff.preset.hint~한 줄에 매개변수 하나: 키 값… (키=값 형식도 가능, ;로 시작하면 주석). conn.ini의 [快捷修改] 섹션에 저장됩니다.
stuff.preset.empty~이 프리셋에는 매개변수 줄이 없습니다.
stuff.preset.nothing~바꿀 값이 없습니다(키 {0}개가 이미 일치).
stuff.preset.applied~프리셋 적용: 키 {0}개 → {1} ({2})
stuff.preset.noKeys~이 파일에는 가져올 수 있는 일반 키가 없습니다.
stuff.preset.captured~현재 파일에서 키 {0}개를 가져왔습니다.
stuff.preset.needName~먼저 프리셋 이름을 입력하세요.
stuff.preset.saved~프리셋 ‘{0}’을(를) 저장했습니다.
stuff.preset.confirmDelete~프리셋 ‘{0}’을(를) 삭제할까요?
ext.find~찾기
ext.replaceWith~바꿀 내용
ext.findPrev~위로 찾기
ext.findNext~아래로 찾기
ext.replaceAll~모두 바꾸기
ext.matchCase~대/소문자 구분
ext.modify~수정
ext.insert~삽입
ext.delete~삭제
ext.replacedCount~{0}개를 바꿨습니다.
inc.hint~참고: 편집 후 MOD가 깨지면 추측으로 고치지 말고 파일을 비워 두세요.
inc.revert~변경 취소
fx.title~FX 탄도 BMP → TGA 변환 (AS2 3.260)
fx.note~모든 .bmp를 같은 폴더에 32비트 비압축 .tga로 변환합니다. 이미 있는 더 최신 .tga 파일은 건너뜁니다.
fx.recursive~하위 폴더 포함
fx.convert~BMP → TGA
fx.folder~FX 폴더
fx.group.particles~Fx 파티클 (이펙트 코드)
fx.group.textures~Fx 텍스처 (이펙트 및 예광탄 이미지)
fx.source~출처
fx.source.game~게임 pak
fx.copyToMod~MOD로 복사
fx.note2~공식 항목은 게임 pak 안에 있어 읽기 전용입니다. 편집하려면 먼저 MOD로 복사하세요. 저장은 항상 MOD 폴더에만 기록됩니다.
fx.existsInMod~MOD에 이미 이 파일이 있습니다:\n{0}\n덮어쓸까요?
fx.copied~MOD로 복사함: {0}
fx.savedFx~저장함: {0}
fx.confirm~다음 폴더의 BMP 파일을 변환할까요?\n{0}
fx.converted~파일 {0}개를 변환했습니다.
fx.skipped~파일 {0}개를 건너뛰었습니다.
btn.search~검색
wm.title~무기 장착
wm.type~유형
wm.weapon~무기
wm.ammo~탄약
wm.magazine~탄창
wm.muzzle~포구
wm.weaponRequired~무기 이름을 비워 둘 수 없습니다.
wm.countInvalid~탄창 크기는 양의 정수여야 합니다.
wm.saved~무기 장착을 저장했습니다 ({0}).
wm.place~위치
wm.filling~장전
wm.direction~방향
wm.basic~오른쪽 클릭으로 전환
wm.gunner~사수
wm.charger~장전수
wm.add~추가
wm.apply~적용
wm.remove~삭제
wm.placeRequired~위치 이름을 비워 둘 수 없습니다.
wm.confirmRemove~장착 {0}을(를) 삭제할까요?
wm.typeAA~대공
wm.typeHull~차체
wm.typeCoax~동축
wm.typeRear~후방
wm.typeLeft~좌측
wm.typeRight~우측
col.type~유형
btn.add~추가
btn.modify~수정
btn.mountSave~변경 내용 저장
btn.newDir~새로 만들기
msg.newDirName~새 모델 폴더 이름 (resource\entity 아래):
msg.newDirDone~모델 폴더 [{0}]을(를) 만들었습니다.
armor.shieldArgs~방패 매개변수
armor.args~장갑 계수
gun.title~포 매개변수
gun.hint~선택한 장착 위치의 포 .stuff 파일을 읽고 씁니다. 나머지 바이트는 그대로 유지됩니다.
gun.selectHint~포 파일을 편집하려면 위에서 무기 장착을 선택하세요.
gun.current~포: {0}
gun.missing~이 MOD나 게임 폴더에서 [{0}]의 포 파일을 찾을 수 없습니다.
gun.binary~이 포 파일은 바이너리라 그래픽 편집을 할 수 없습니다.
gun.more~추가 매개변수…
gun.adaptive~곡사 탄도 (adaptive)
gun.automatic~자동 사격
gun.from~from
gun.desc~설명
gun.caliber~구경
gun.mag~탄창
gun.fireSound~발사음
gun.reloadSound~재장전음
gun.recharge~재장전 시간
gun.recovery~복귀 시간
gun.gravity~중력
gun.range~사거리
gun.speed~포구 속도
gun.damage~피해
gun.rate~분당 발사 수
gun.flight~비행 속도
gun.accuracy~정확도 표
gun.penetration~관통력
inv.item~아이템
inv.preset~프리셋
inv.size~크기
inv.weight~무게
inv.hint~아이템을 더블클릭하면 편집할 수 있습니다. 프리셋은 완전한 적재품 조각을 삽입합니다.
ammo.selectHint~장착 위치를 선택하면 연결된 포탄이 표시됩니다.
ammo.related~구경 [{0}]의 연결된 포탄
tank.turretSpeed~포탑 회전 속도
tank.gunSpeed~포 회전 속도
tank.limitA~제한 A
tank.limitB~제한 B
inc.newBlock~아직 이 모델의 블록이 없습니다. 저장하면 {0}에 추가됩니다
tex.file~파일
tex.path~경로
tex.hint~.def/.mdl이 참조하는 텍스처와 모델 폴더 안의 로컬 이미지입니다.
tex.filter~이미지|*.dds;*.tga;*.bmp;*.png;*.jpg|모든 파일|*.*
tex.toLens~반사 재질로 변경 (envmap)
tex.fromLens~일반 재질로 되돌리기 (bump/simple)
tex.lensNeedMtl~먼저 목록에서 .mtl 파일을 선택하세요.
tex.lensConfirm~{0}의 재질\n{1} -> {2}\n\nbump 슬롯의 이름이 mask로 바뀝니다(반대 방향도 마찬가지). 텍스처 경로, 주석, 인코딩은 바뀌지 않습니다. 적용할까요?
tex.lensDone~{0}: 재질 {1} -> {2}
tex.lensNoChange~{0}은(는) 이미 이 재질 유형입니다.
paint.install~도색 설치…
paint.pack~도색 패키징…
paint.delete~도색 삭제
paint.noModel~먼저 모델을 선택하세요.
paint.noFiles~이 폴더에 도색 이미지가 없습니다.
paint.installed~도색 파일 {0}개를 {1}에 설치했습니다
paint.packDone~도색 패키징 완료: 파일 {0}개 → {1}
paint.filter~도색 패키지|*.zip|모든 파일|*.*
paint.deleteConfirm~이 도색 파일을 삭제할까요?\r\n\r\n{0}
paint.deleteDone~도색 파일을 삭제했습니다: {0}
paint.deleteBlocked~이 모델 자체의 텍스처 폴더 안에 있는 파일만 삭제할 수 있습니다. 게임 공식 텍스처는 절대 건드리지 않습니다.
paint.selectFile~먼저 목록에서 텍스처 파일을 선택하세요.
paint.variantDefault~기본
paint.hint~팁: 미리 보기 이미지는 바로 끌어다 놓을 수 있습니다.
paint.bImport~가져오기
paint.bExport~내보내기
paint.bDelete~삭제
paint.bOpen~열기
paint.bCreate~만들기
paint.createPrompt~번호를 입력하세요(예: #1, #2, #winter). #은 입력하지 않아도 됩니다.
paint.createTitle~도색 만들기
paint.created~도색을 만들었습니다: {0} (파일 {1}개)
paint.importTitle~도색 폴더 선택
paint.imported~도색을 가져왔습니다: {0} (파일 {1}개)
paint.exported~도색 파일 {0}개를 {1}(으)로 내보냈습니다
paint.deleted~도색을 삭제했습니다: {0} (파일 {1}개)
paint.deleteConfirmVariant~도색 변형 #{0}을(를) 삭제할까요? 기본 도색은 삭제되지 않습니다.
paint.deleteDefault~기본 도색은 삭제할 수 없습니다.
paint.selectVariant~먼저 목록에서 도색을 선택하세요.
paint.noTextureDir~이 모델에는 텍스처 폴더가 없습니다:\r\n{0}
paint.noBase~모델 텍스처 폴더에 기본 텍스처가 없어 새 도색을 복사해 만들 수 없습니다.
paint.active~도색
paint.previewDropped~미리 보기를 업데이트했습니다: {0}
paint.previewFailed~미리 보기 이미지를 사용할 수 없습니다: {0}
lbl.unitName~표시 이름
btn.deleteModel~모델 삭제…
msg.deleteModelConfirm~이 모델만 삭제할까요?\r\n\r\n모델: {0}\r\n\r\n모델 본체, 파괴 변형, 모델 전용 텍스처, 그리고 이 모델의 메뉴/봇/이름 항목이 삭제됩니다. 공용 무기, 탄약, 사운드와 다른 모델은 유지됩니다.
msg.deleteModelDone~모델을 삭제했습니다: {0} ({1}개 항목)
msg.deleteModelFailed~삭제 실패: {0}
msg.nameFailed~유닛 이름을 기록할 수 없습니다: {0}
delete.noFolder~모델 폴더를 찾을 수 없습니다: {0}
menu.copyDesktop~MOD를 바탕 화면에 복사
menu.copyDesktopAll~모든 MOD를 바탕 화면에 복사…
msg.copyAllConfirm~MOD {0}개를 바탕 화면의 새 폴더에 복사할까요?
msg.copyAllNone~복사할 MOD가 없습니다.
msg.copyAllDone~MOD {0}개를 {1}에 복사했습니다
menu.copyOtherVersion~MOD를 다른 버전에 복사…
menu.bmpToTga~BMP → TGA 변환 도구…
menu.maxDir~3ds Max 내보내기 폴더 설정…
menu.openMaxDir~3ds Max 내보내기 폴더 열기
menu.updateFiles~모델 파일 새로 고침
msg.copyDesktopDone~{0}에 복사했습니다
msg.copyDesktopFailed~복사 실패: {0}
msg.copyOtherPick~대상 게임 폴더(mods가 들어 있는 폴더)를 선택하세요.
msg.copyOtherDone~MOD를 {0}에 복사했습니다
msg.copyOtherExists~대상에 이미 [{0}]이(가) 있습니다. 덮어쓸까요?
msg.maxDirSet~3ds Max 내보내기 폴더: {0}
msg.maxDirMissing~3ds Max 내보내기 폴더가 설정되지 않았거나 없습니다: {0}
msg.syncDone~업데이트 완료: 내보내기 폴더 {1}개에서 파일 {0}개를 복사했습니다
msg.bmpPick~BMP 파일이 있는 폴더를 선택하세요
msg.bmpDone~{0}개 변환, {1}개 건너뜀.
stuff.mass~질량
stuff.penetration~관통력
stuff.explosive~작약
stuff.projectileDamage~탄자 피해
stuff.weight~무게
btn.locateFile~파일 위치 찾기
stuff.searchLabel~매개변수 검색
stuff.searchHits~{1}개 중 {0}개 표시
menu.showHide~패널 표시 / 숨기기
msg.panelHidden~오른쪽 매개변수 패널을 숨겼습니다. 모델 목록이 전체 너비를 사용합니다.
msg.panelShown~오른쪽 매개변수 패널을 다시 표시했습니다.
menu.psd~아이콘 PSD 생성
dlg.psdTitle~아이콘 PSD 생성
dlg.psdHint~크기는 대상 게임 자체에서 측정합니다. 이 MOD에서 이미 내보낸 아이콘, 압축 해제된 interface 폴더, 공식 pak, 마지막으로 이 PC에서 측정한 값 순서입니다. 그다음 템플릿 라이브러리에서 정확히 같은 크기를 찾습니다. 비슷한 크기로 대체하지 않으며, 측정할 수 없으면 해당 행에 이유가 표시됩니다.
psd.role.icon~유닛 아이콘 (4가지 상태)
psd.role.small~작은 아이콘 (4가지 상태)
psd.role.portrait~초상화 (4가지 상태)
psd.role.structure~구조도
psd.role.vehicle~차량 뷰 (body)
psd.col.use~용도
psd.col.size~측정 크기
psd.col.group~템플릿 그룹
psd.col.state~상태
psd.state.ready~사용 가능
psd.state.readyMany~사용 가능 - 그룹 {0}
psd.source~측정 출처: {0}
psd.btn.generate~생성 후 열기
psd.btn.copyOnly~복사만
psd.btn.openDir~아이콘 폴더 열기
psd.wait~대기(초)
psd.err.noRole~알 수 없는 아이콘 용도입니다.
psd.err.noMod~먼저 MOD 폴더를 선택하세요.
psd.err.noModel~먼저 모델을 선택하세요.
psd.err.noSize~이 게임에서 {0}의 실제 크기를 측정할 수 없습니다.
psd.err.noTemplate~로컬 아이콘 라이브러리에 {0} 템플릿이 없습니다. {1}에 필요합니다.
psd.err.writeFailed~템플릿을 복사하지 못했습니다.
psd.err.noEditor~이 PC에는 .psd 파일에 연결된 프로그램이 없습니다.
psd.err.nothingWritten~기록된 파일이 없습니다.
psd.err.nothingSelected~‘사용 가능’으로 표시된 아이콘 행을 하나 이상 선택하세요.
psd.roleAbsent~이 버전에는 {0} 아이콘이 없습니다.
psd.missing.vehicle~차량 뷰에는 body/turret .ebm과 damage 에셋도 필요하지만 아직 추출되지 않았습니다.
psd.library~템플릿 라이브러리: 그룹 {0}개, 파일 {1}개
psd.models~모델: {0}
psd.modelsMany~모델 {0}개, 첫 번째: {1}
psd.busy~템플릿 복사, 편집기 열기, 대기 후 정리하는 중...
psd.done~PSD {0}개를 만들었고 {2}초 후 {1}개를 정리했습니다. 완성한 아이콘은 같은 이름의 TGA로 해당 폴더에 내보내세요.
psd.noEditor~{0} - PSD {1}개는 대신 MOD에 남겨 둡니다.
psd.keptFiles~PSD {0}개를 복사해 {1}에 두었습니다
");
            // The returned values are the raw texts, with numbered placeholders left unfilled.
            // Their order follows Korean word order rather than argument order. For example,
            // msg.installBatchCancelled puts {1} before {0}, so string.Format with arguments 3 and
            // 10 gives 패키지 10개 중 3개, and a caller's argument positions must match these numbers.
            // If a text is used as a composite format string, a literal brace would have to be
            // doubled as {{ or }}. One value, msg.installBatchNoteSuffix, starts with a space
            // right after its tilde.
            return d;
        }
    }
}
