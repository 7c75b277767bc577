/*
 * Supplies the Portuguese interface texts as a dictionary that maps dotted keys to display
 * strings. Pt obtains a dictionary from New, hands it to Load together with one verbatim string
 * holding the whole pack, and returns it. That string has one entry per line, with a key and its
 * text separated by a tilde. Key prefixes such as menu., btn., msg., dlg., compat. and psd. group
 * the texts by where they appear. Numbered slots like {0} and {1} mark places where arguments are
 * inserted into the text.
 */
using System;
using System.Collections.Generic;

namespace TortaNor.Core
{
    // Localization packs.
    internal static partial class LocPacks
    {
        /// <summary>
        /// Builds the Portuguese pack on each call by calling New and then Load again. Nothing in
        /// this method caches the result, so repeated calls repeat the load. The method takes no
        /// input and has no branches: what it returns depends only on New, Load and the fixed text
        /// below.
        /// </summary>
        private static Dictionary<string, string> Pt()
        {
            // The same instance that comes from New is filled by Load and then returned. A caller
            // therefore gets exactly the dictionary that Load wrote into, not a copy of it.
            var d = New();
            // Because the literal is verbatim (@"), a backslash is an ordinary character. The \n
            // in fx.confirm, msg.testMissionDone and ask.packCompress stays as a backslash
            // followed by n, and the \\ before {2} in msg.installBatchAsk stays as two
            // backslashes. The literal itself never turns these into line breaks or single
            // backslashes. An ASCII double quote would end the literal unless it is doubled, so
            // the texts use typographic quotes such as “ ” and « » instead. The literal opens and
            // closes on lines of its own and contains some blank lines, so Load also receives
            // empty lines.
            Load(d, @"
app.title~Mow — empacotar e instalar modelos
app.subtitle~Ferramenta MOD para Men of War / World of Tanks
menu.file~&Arquivo
menu.importPackage~&Ler pacote…
menu.exportPackage~&Empacotar modelo atual…
menu.openModDir~Abrir pasta &MOD
menu.exit~&Sair
menu.tools~&Ferramentas
menu.packModel~&Empacotar modelo
menu.installModel~&Instalar modelo
menu.deleteModel~&Excluir modelo
menu.backupModel~&Backup do modelo (.mow_bak)
menu.readInc~Ler &INC
menu.launchGame~Iniciar &jogo
menu.launchEditor~Iniciar &editor de mapas
menu.wotPaint~Instalar pintura no &World of Tanks
menu.wtPaint~Instalar pintura no War &Thunder
menu.refreshList~&Atualizar lista
menu.modManager~&Gerenciador de MOD
menu.editMod~&Editar MOD…
menu.view~&Exibir
menu.language~Idioma
menu.languageAuto~Automático (idioma do sistema)
menu.settings~Configurações…
menu.help~A&juda
menu.about~Sobre…
menu.licenses~Licenças de código aberto…
menu.openLogs~Abrir pasta de logs
menu.runSelfTest~Teste de compatibilidade
menu.compatCheck~&Verificar compatibilidade (MOD atual)
list.col.model~Modelo
list.col.file~Arquivo
list.col.entries~Entradas
list.col.size~Tamanho
list.col.status~Status
list.col.type~Tipo
list.col.path~Caminho
status.enabled~Ativado
status.disabled~Desativado
status.installed~Instalado
status.unknown~Desconhecido
status.gameMod~MOD do jogo
status.package~Pacote
btn.ok~OK
btn.cancel~Cancelar
btn.close~Fechar
btn.browse~Procurar…
btn.pack~Empacotar
btn.install~Instalar
btn.delete~Excluir
btn.refresh~Atualizar
btn.save~Salvar
btn.apply~Aplicar
btn.copyLicense~Copiar aviso
btn.openLink~Abrir link
btn.openFolder~Abrir pasta
group.game~Jogo
group.models~Modelos / pacotes
group.mods~MOD deste jogo
label.gameDir~Pasta do jogo
label.gameVersion~Versão detectada
label.modTargetDir~Pasta MOD de instalação
label.exportDir~Pasta de exportação / origem
label.selectedPackage~Pacote selecionado
label.entries~Conteúdo
label.progress~Processando…
label.hotkey~Atalho do editor
label.version~Versão
label.quickRepair~Reparo rápido
label.mod~MOD
label.gameExe~Pasta do jogo (exe):
label.allProfiles~(todos os perfis)
label.gameUser~Jogador:
label.modelParams~Parâmetros do modelo
label.modelRoot~Pasta de modelos (ex. tank):
label.detected~Detectado
label.modInfo~Detalhes do MOD
label.path~Caminho
label.size~Tamanho
label.source~Pasta de origem
label.preview~Imagem de prévia (opcional)
label.package~Pacote
label.installPlan~Arquivos a gravar
label.contents~Conteúdo
label.entriesCount~{0} entradas, {1}
label.name~Nome
label.modelFolder~Nome da pasta do modelo
label.displayName~Nome exibido
label.enabled~Ativado
label.modName~Nome do MOD
label.description~Descrição
label.minVersion~Versão mín. do jogo
label.maxVersion~Versão máx. do jogo
label.fileId~ID do arquivo
hint.pasteModHere~Arraste uma pasta MOD aqui para copiá-la para este jogo
hint.compressShare~A compactação é só para compartilhar; o .mow_quanolia continua descompactado
hint.modelRoot~Relativa à pasta MOD selecionada. Vazia = MOD inteiro. «Salvar» lembra a pasta.
hint.modRootForModel~Pasta do modelo
dlg.packTitle~Empacotar modelo
dlg.packName~Nome do pacote
dlg.packNameHint~Nome do modelo, usado como nome de arquivo e cabeçalho
dlg.packCompress~Compactar também para compartilhar
dlg.packBackup~Salvar como backup (.mow_bak)
dlg.packOutDir~Pasta de saída
dlg.installTitle~Instalar modelo
dlg.installPickFile~Arquivo de pacote
dlg.installPickFileHint~.mow_quanolia, .mow_bak ou zip/7z/rar da ferramenta antiga
dlg.installGameHint~Escolha a versão do jogo e a pasta MOD de destino
dlg.installTargetHint~Os arquivos vão para <MOD>\resource\… ; uma linha include é adicionada ao entity.set
dlg.settingsTitle~Configurações
dlg.settingsLanguage~Idioma
dlg.settingsTheme~Aparência
theme.system~Seguir o Windows
theme.light~Claro
theme.dark~Escuro
theme.steel~Azul aço
theme.warm~Areia quente
dlg.settingsThemeRestart~Aparência salva. Reinicie a ferramenta para aplicar.
dlg.settingsProtection~Proteção
dlg.settingsOnline~Atualização online / verificação de ativação
dlg.settingsOnlineHint~Desativado por padrão. O servidor antigo (legacy-update.example) pode não responder.
dlg.settingsExportDir~Pasta de exportação padrão
dlg.licensesTitle~Licenças de código aberto e terceiros
dlg.aboutTitle~Sobre
dlg.modEditor~Editor de MOD
dlg.textEditor~Editor de texto
dlg.previewTitle~Escolher imagem de prévia
dlg.backupTitle~Backup do modelo
dlg.backupHint~Salva o MOD selecionado como .mow_bak na pasta de exportação. Para restaurar use «Instalar pacote».
dlg.settingsHotkey~Atalho de inserção do editor
dlg.settingsCompress~Salvar também um zip compartilhável
dlg.settingsBackup~Gravar backups .mow_bak
dlg.settingsProtectHint~O nível de proteção será aplicado na próxima inicialização.
dlg.modInfoTitle~Modificar mod.info
editor.modLabel~MOD
editor.filter~Filtro
editor.filterHint~Filtrar arquivos por nome ou extensão
editor.tabText~Texto
editor.tabInfo~mod.info
editor.tabInc~INC
editor.tabPreview~Prévia
editor.binary~Arquivo binário. Dê duplo clique para abrir com o programa do sistema; salvar texto está desativado.
editor.noMod~Ainda não há MOD neste jogo. Crie ou importe um primeiro.
editor.modMissing~mod.info ausente
editor.incHint~Arquivos include deste MOD. O jogo só os carrega após include no entity.set; duplo clique para editar.
editor.noPreview~(sem imagem de prévia)
editor.find~Localizar
editor.findPrev~Localizar acima
editor.findNext~Localizar abaixo
editor.replace~Substituir
editor.replaceAll~Substituir tudo
editor.replaceWith~Substituir por
editor.lines~{0} linhas
type.text~Texto
type.image~Imagem
type.model~Modelo
type.inc~INC
type.binary~Binário
type.preview~Prévia
about.version~Versão
about.author~Autor
about.build~Compilação
about.description~Empacota modelos de veículos de Men of War em .mow_quanolia e os instala de volta no jogo ou em uma pasta MOD. O formato é compatível byte a byte com a ferramenta EPL original.
about.compatibility~Formato do pacote
about.compatBody~Lê e grava .mow_quanolia / .mow_bak criados pela ferramenta original.
about.thanksTitle~Agradecimentos
about.thanks~Obrigado a todos que compartilham modelos de tanques e pinturas, e às comunidades dos jogos.
about.licenseButton~Licenças de código aberto
about.protectionLabel~Proteção ativa
about.website~Site
lic.header~Avisos de terceiros e código aberto
lic.intro~Esta compilação não inclui código copyleft. Os textos de licença ficam com seus componentes; clique em uma entrada para abrir a página oficial.
lic.colComponent~Componente
lic.colLicense~Licença
lic.colRole~Uso
lic.keptHeader~Em uso
lic.keptIntro~Somente partes permissivas ou fornecidas pelo runtime. Nenhum código-fonte delas é copiado aqui.
lic.obligationHeader~Obrigações de licença
lic.obligationIntro~O que manter ao redistribuir modelos ou esta ferramenta.
lic.ourImplementation~Escrito para este projeto
lic.clickHint~Duplo clique em uma entrada abre a página da licença no navegador.
lic.gameAssets~Recursos do jogo
lic.gameAssetsNote~Arquivos de Men of War / World of Tanks não fazem parte desta ferramenta. Modelos e pinturas pertencem aos autores; respeite as permissões ao compartilhar.
msg.noGameDir~Escolha primeiro uma pasta de jogo.
msg.notAMowPackage~Este arquivo não tem marcadores de contêiner .mow_quanolia.
msg.packSuccess~Empacotamento concluído
msg.packSuccessBody~O pacote [{0}] foi gravado em {1}. Use esta ferramenta para instalá-lo.
msg.backupSuccessBody~O backup [{0}] foi gravado em {1}. Use esta ferramenta para restaurá-lo.
msg.installSuccess~Instalação concluída
msg.installSuccessBody~{0} entradas gravadas em {1}
msg.deleteConfirm~Excluir o modelo [{0}]?
msg.deleteDone~Modelo excluído
msg.compressed~Compactado em {0}
msg.compressSkipped~Compactação ignorada
msg.selftestTitle~Teste de compatibilidade
msg.selftestPass~Todos os {0} testes passaram. Regravar um pacote lido gera um arquivo idêntico byte a byte.
msg.selftestFail~{0} passaram, {1} falharam. Veja a saída do console.
msg.gameDirNotFound~Pasta não encontrada: {0}
msg.modNeedsEnabled~Instalado. Se o MOD não aparecer, ative [{0}] no jogo.
msg.writeFailed~Não é possível gravar {0}. Verifique permissões ou feche o arquivo no jogo.
msg.unsupportedArchive~{0} é um arquivo {1}. Esta compilação não inclui decodificador copyleft: instale-o ou descompacte e abra o .mow_quanolia interno.
msg.restartForLanguage~Idioma da interface alterado.
msg.nothingSelected~Selecione uma entrada primeiro.
msg.pickFile~Escolha um arquivo
msg.confirmOverwrite~{0} já existe. Sobrescrever?
msg.externalZipMissing~Não foi possível ler o cabeçalho local do arquivo.
msg.protectionWarn~Atenção: {0}
msg.hotkeyRegistered~Atalho do editor {0} registrado
msg.hotkeyFailed~O atalho do editor {0} está em uso por outro programa
msg.insertHint~Selecione o modelo e pressione {0} com o editor de mapas em foco.
msg.binaryFile~Arquivo binário. Não há texto editável.
msg.fileMissing~Arquivo não encontrado: {0}
msg.revertConfirm~Descartar as alterações não salvas?
msg.planConflicts~{0} arquivo(s) já existem e serão sobrescritos.
msg.modToggleFailed~Não é possível alterar o estado do MOD: {0}
msg.noOptionsFile~options.set não encontrado. Inicie o jogo uma vez com este perfil e tente de novo.
msg.toggleDone~O MOD [{0}] agora está {1}.
msg.packDoneDetail~{0} arquivos, {1}
msg.backupDone~Backup gravado em {0}
msg.deleteFailed~Não foi possível excluir: {0}
msg.paintTitle~Instalar pintura
msg.paintSource~Pasta de pintura
msg.paintTarget~Pasta do jogo
msg.paintName~Nome da pasta do skin
msg.paintHint~Os arquivos mantêm caminhos relativos e vão para res_mods\<versão>\ no World of Tanks ou UserSkins\<nome>\ no War Thunder.
msg.paintDone~{0} arquivos copiados para {1}
msg.paintFailed~Falha ao instalar pintura: {0}
msg.copyDone~Copiado para a área de transferência.
msg.readFailed~Não foi possível ler o pacote: {0}
msg.buildFailed~Falha ao empacotar: {0}
msg.installFailed~Falha na instalação: {0}
msg.needPackage~Escolha primeiro um arquivo de pacote.
msg.needModName~Digite ou escolha um nome de pasta MOD.
msg.noFiles~Nenhum arquivo de modelo na pasta de origem.
msg.overwriteTitle~Sobrescrever
msg.badName~Digite um nome primeiro.
msg.dragCopied~MOD copiado para {0}
msg.modNameEmpty~Digite um nome de MOD.
msg.modNameInvalid~O nome contém caracteres não permitidos pelo Windows em pastas.
msg.modNameReserved~Este nome é reservado pelo Windows.
msg.modExists~O MOD [{0}] já existe.
msg.modCreateTitle~Novo MOD
msg.modNameLabel~Nome da pasta / MOD
msg.modCreateDone~MOD [{0}] criado. Adicione arquivos, depois preencha mod.info e a prévia.
msg.modRenameTitle~Renomear MOD
msg.modRenameDone~MOD renomeado para [{0}].
msg.modCopyTitle~Duplicar MOD
msg.modCopyDone~MOD copiado para [{0}].
msg.modDeleteConfirm~Excluir o MOD [{0}]? Ele será movido para a lixeira e removido da lista ativa.
msg.modDeleteDone~MOD excluído.
msg.modImportTitle~Importar pasta MOD
msg.modImportNeedsInfo~Essa pasta não tem mod.info e não é um MOD.
msg.modImportDone~MOD importado para {0}
msg.dropNoGame~Selecione primeiro uma versão do jogo e depois arraste o arquivo para a janela.
msg.dropNoMod~Selecione ou crie primeiro um MOD — os arquivos arrastados são instalados no MOD atual.
msg.dropUnsupported~Arraste um pacote .mow_quanolia / .mow_bak / .zip / .rar / .7z ou uma pasta MOD contendo resource.
msg.dropImportTitle~Importar pasta MOD?
msg.dropImportBody~Copiar “{0}” para a versão do jogo selecionada como MOD?
msg.overwriteMod~O MOD “{0}” já existe. Substituí-lo por completo?
msg.zipModDone~MOD do arquivo instalado: {0} arquivo(s) gravado(s), {1} arquivo(s) compartilhado(s) mantido(s).
msg.modExportTitle~Exportar MOD para pasta
msg.modExportDone~MOD exportado para {0}
msg.modOverwrite~O MOD [{0}] já existe no destino. Substituir?
msg.selectModFirst~Selecione um MOD primeiro.
msg.fileSaved~{0} salvo ({1}).
msg.fileReplaced~{0} substituído.
msg.fileSaveFailed~Não foi possível salvar {0}: {1}
msg.fileReadFailed~Não foi possível abrir {0}: {1}
msg.discardChanges~Descartar alterações não salvas de {0}?
msg.discardInfo~Descartar alterações não salvas do mod.info?
msg.infoSaved~mod.info salvo.
msg.infoNameEmpty~mod.info precisa de um nome.
msg.previewSet~Prévia definida como 0.jpg.
msg.previewRemoved~Prévia removida.
msg.previewFailed~Não foi possível definir a prévia: {0}
msg.fixCreated~{0} criado e linha include inserida.
msg.fixAdded~Linha include adicionada ao entity.set.
msg.fixAlready~entity.set já inclui {0}.
msg.deleteFileConfirm~Excluir {0}?
msg.deleteFileDone~Arquivo excluído.
msg.filesAdded~{0} arquivo(s) adicionado(s).
msg.externalOpenFailed~Não foi possível abrir: {0}
msg.refreshed~Lista atualizada.
msg.rootSaved~Pasta de modelos salva.
msg.newFolderTitle~Nova pasta
msg.folderName~Nome da pasta
msg.folderCreated~{0} criado
msg.mdlMissing~Nenhum .mdl ao lado deste .def.
msg.maxMissing~Nenhum .max ao lado deste modelo.
msg.copyNameTitle~Copiar modelo como
msg.renameTitle~Renomear modelo
msg.newBaseName~Novo nome de arquivo (sem extensão)
msg.copyNameDone~Copiado para {0}.
msg.renameDone~Renomeado para {0}.
msg.redefineNone~Todos os .mdl desta pasta já têm .def.
msg.redefineDone~{0} criado para {1} .mdl sem def.
msg.selectionSaved~Lista ativa gravada em {0} arquivo(s) options.
msg.createInfo~Este MOD não tem mod.info. Criar pelo nome da pasta?
msg.defBinary~Não é um def de texto: {0}
msg.noModel2~Nenhum modelo selecionado
msg.propsSaved~Atributos salvos ({0}).
msg.propsNoChange~Nada para salvar.
status.ready~Pronto
status.protection~Proteção
prot.level0~Desligada
prot.level1~Avisar
prot.level2~Bloquear
common.unknownVersion~(não detectada)
common.none~(nenhum)
common.yes~Sim
common.no~Não
common.auto~Auto
common.off~Desligado
preview.unknown~Não reconhecido
tab.models~Modelos
tab.modload~Carregar MOD
tab.stuff~stuff
tab.ext~ext
tab.inc~INC
tab.fx~Fx
btn.createEmptyMod~Criar MOD vazio
btn.reload~Recarregar
btn.runGame~Iniciar jogo
btn.runEditor~Iniciar editor
btn.new~Novo
btn.rename~Renomear
btn.editDef~Editar Def
btn.editMdl~Editar Mdl
btn.max~Max
btn.locate~Localizar
btn.rootDir~Pasta raiz
btn.copyName~Copiar como…
btn.installModel~Instalar modelo
btn.redefineDef~Regenerar def
btn.saveSelection~Salvar seleção
btn.saveSelectionCount~Salvar seleção ({0})
btn.editInfo~Editar mod.info
btn.modifyInfo~Modificar mod.info
btn.saveInc~Salvar INC
btn.saveProps~Salvar atributos
btn.detect~Detectar
btn.open~Abrir
btn.installPackage~Instalar pacote…
btn.packModel~Empacotar modelo…
btn.backup~Backup…
btn.launchGame~Iniciar jogo
btn.launchEditor~Iniciar editor
btn.editMod~Editar MOD…
btn.newMod~Novo MOD…
btn.importMod~Importar MOD…
btn.exportMod~Exportar MOD…
btn.copyMod~Duplicar…
btn.renameMod~Renomear…
btn.deleteMod~Excluir MOD
btn.openModFolder~Abrir pasta
btn.saveText~Salvar
btn.revert~Reverter
btn.openExternal~Abrir externamente
btn.replaceFile~Substituir…
btn.addFiles~Adicionar arquivos…
btn.deleteFile~Excluir arquivo
btn.exportFile~Exportar arquivo…
btn.saveInfo~Salvar mod.info
btn.edit~Editar
btn.openIncDir~Abrir pasta INC
btn.openFxDir~Abrir pasta FX
btn.addInclude~Adicionar linha include
btn.setPreview~Definir imagem…
btn.remove~Remover
btn.fixEntity~Corrigir entity.set
chk.copy~copy
chk.dev~Modo desenvolvedor
btn.reinforce~Reforços…
lbl.reinId~ID da unidade
lbl.reinSide~Lado
lbl.reinCategory~Categoria
lbl.reinButton~Botão do menu
lbl.reinLevel~Nível
lbl.reinCost~Custo
lbl.reinHint~Grava quanolia_units.set dentro do MOD e liga-o à cópia do MOD de vehicles.set. Os bots compram do mesmo conjunto de unidades e vão usá-la automaticamente.
btn.reinAdd~Gravar no MOD
btn.reinRemove~Remover do MOD
rein.injected~A unidade já está no menu de reforços deste MOD.
rein.notInjected~A unidade ainda não está no menu de reforços deste MOD.
rein.added~Unidade {0} gravada no menu de reforços do MOD.
rein.removed~Unidade {0} removida do menu de reforços do MOD.
rein.noMod~Selecione primeiro uma pasta MOD.
rein.invalidId~O ID da unidade {0} contém caracteres não permitidos.
rein.noGamePak~gamelogic.pak não encontrado em {0}.
rein.noVanillaUnits~Não foi possível ler o vehicles.set original de gamelogic.pak: {0}
msg.reinFailed~Falha na entrada de reforço: {0}
msg.reinInstallFailed~Modelo instalado, mas a entrada de reforço falhou: {0}
chk.reinforce~Configurar menu de reforços e spawn automático de bots após instalar (apenas MOD)
dlg.reinforceTitle~Menu de reforços e spawn automático de bots
chk.reinMenu~Adicionar ao menu de reforços do MOD
lbl.reinGroup~Grupo do menu
lbl.reinDerived~Os valores vêm do unitset desta versão do jogo (gamelogic.pak); versões nunca são misturadas.
lbl.reinOfficialFailed~Não foi possível ler o unitset oficial: {0}
lbl.reinStateOn~Reforços: presente neste MOD
lbl.reinStateOff~Reforços: ainda não gravado
grp.bot~Spawn automático de bots
chk.bot~Adicionar à lista de compras dos bots
lbl.botClass~Classe do bot
lbl.botPriority~Prioridade
lbl.botPhase~Fase de compra
bot.allPhases~Todas as fases
lbl.botHint~Altera apenas a cópia MOD do script oficial dos bots; a pasta do jogo nunca é tocada.
lbl.botStateOn~Spawn automático: presente neste MOD
lbl.botStateOff~Spawn automático: ainda não gravado
bot.noScript~Esta versão do jogo não tem script de compras dos bots (bot.data*.lua) em gamelogic.pak.
bot.sideMissing~A lista de compras dos bots não tem o lado «{0}».
bot.phaseMissing~A fase de compra {0} não existe (esta versão tem {1}).
msg.botFailed~Falha na entrada de spawn automático: {0}
rein.addedBoth~Reforços e spawn automático gravados para «{0}».
rein.botRemoved~Unidade «{0}» removida do spawn automático.
btn.skip~Ignorar
col.model~DEF (desempacote o pacote primeiro)

col.file~Arquivo
col.size~Tamanho
col.created~Criado
col.modified~Modificado
col.modDir~Pasta MOD
col.modSize~Tamanho do MOD
col.enabled~Ativado
col.directory~Pasta
col.group~Grupo
model.total~Total: {0}
chk.allGroups~Todas as pastas
subtab.weapon~Armamento
subtab.ammo~Munição
subtab.fire~Dados de tiro
subtab.shell~Projéteis
subtab.tank~Parâmetros
subtab.inc~Configuração INC
subtab.texture~Textura
subtab.speed~Velocidade
subtab.rotate~Elevação / velocidade de giro

subtab.paint~Pintura
warn.multiMod~Carregar vários MOD ao mesmo tempo costuma causar conflitos. Ative vários só se forem pinturas ou modelos isolados.
armor.front~Frontal
armor.side~Lateral
armor.rear~Trás
armor.top~Teto
armor.skirt~Ativar saias
speed.max~Máx.
speed.normal~Normal
speed.slow~Lenta
speed.track~Esteiras
speed.fuel~Combustível
speed.power~Potência
speed.paint~Pintura
stuff.hint~Os campos só ficam ativos se a chave existir no arquivo escolhido. Salvar substitui apenas números.
stuff.openAmmo~Abrir ammo
stuff.deleteAmmo~Excluir ammo
stuff.caliber~Calibre
stuff.speed~Velocidade inicial
stuff.damage~Dano
stuff.range~Alcance
stuff.rate~Tiros/min
stuff.reload~Recarga
stuff.restore~Tempo de restauração
stuff.gravity~Gravidade da curva
stuff.flight~Velocidade de voo
ext.find~Localizar
ext.replaceWith~Substituir por
ext.findPrev~Localizar acima
ext.findNext~Localizar abaixo
ext.replaceAll~Substituir tudo
ext.matchCase~Diferenciar maiúsculas
ext.modify~Modificar
ext.insert~Inserir
ext.delete~Excluir
ext.replacedCount~{0} substituição(ões).
inc.hint~Dica: se uma edição quebrar o MOD, deixe o arquivo vazio em vez de adivinhar.
inc.revert~Descartar alterações
fx.title~FX trajetória BMP → TGA, só AS2 3.260
fx.note~Cada .bmp vira um .tga 32 bits sem compactação ao lado. Arquivos .tga mais novos são ignorados.
fx.recursive~Incluir subpastas
fx.convert~BMP → TGA
fx.folder~Pasta FX
fx.confirm~Converter os BMP em\n{0}?
fx.converted~{0} arquivo(s) convertido(s).
fx.skipped~{0} arquivo(s) ignorado(s).
probe.title~Relatório de estrutura do pacote
btn.search~Pesquisar
wm.title~Montagens de arma
wm.type~Tipo
wm.weapon~Arma
wm.ammo~Munição
wm.magazine~Carregador
wm.muzzle~Boca
wm.weaponRequired~O nome da arma não pode ficar vazio.
wm.countInvalid~O tamanho do carregador deve ser um inteiro positivo.
wm.saved~Montagem de arma salva ({0}).
wm.place~Posição
wm.filling~Carregamento
wm.basic~Trocar com botão direito

wm.direction~Direção
wm.gunner~Atirador
wm.charger~Carregador
wm.add~Adicionar
wm.apply~Aplicar
wm.remove~Remover
wm.placeRequired~O nome da posição não pode ficar vazio.
wm.confirmRemove~Remover a posição {0}?
wm.typeAA~Antiaérea
wm.typeHull~Casco
wm.typeCoax~Coaxial
wm.typeRear~Traseiro
wm.typeLeft~Esquerdo
wm.typeRight~Direito
menu.copyDesktop~Copiar MOD para a área de trabalho
menu.copyOtherVersion~Copiar MOD para outra versão…
menu.bmpToTga~Ferramenta BMP → TGA…
menu.maxDir~Pasta de exportação do 3ds Max…
menu.openMaxDir~Abrir pasta de exportação do 3ds Max
menu.updateFiles~Atualizar arquivos de modelo
msg.copyDesktopDone~Copiado para {0}
msg.copyDesktopFailed~Falha ao copiar: {0}
msg.copyOtherPick~Escolha a pasta do jogo (a que contém mods).
msg.copyOtherDone~MOD copiado para {0}
msg.copyOtherExists~O destino já tem [{0}]. Sobrescrever?
msg.maxDirSet~Pasta de exportação do 3ds Max: {0}
msg.bmpPick~Escolha uma pasta com arquivos BMP
msg.bmpDone~{0} convertidos, {1} ignorados.
stuff.mass~Massa
stuff.penetration~Penetração
stuff.explosive~Explosivo
stuff.projectileDamage~Dano do projétil
stuff.weight~Peso
stuff.spreading~Dispersão
stuff.detonation~Espessura de detonação
stuff.revert~Reverter
stuff.editorTitle~Editor de armas e munições
stuff.editHint~A tabela é gerada a partir do arquivo selecionado, então cada versão do jogo mostra seus próprios campos. Salvar substitui apenas os valores alterados; os demais bytes permanecem intactos.
stuff.noParams~Nenhum parâmetro editável neste arquivo.
stuff.tab.basic~Básico
stuff.tab.numbers~Todos os números
stuff.tab.text~Texto
stuff.tab.flags~Opções
stuff.kind.gun~Canhão / arma
stuff.kind.weapon~Arma
stuff.kind.ammo~Munição / projétil
stuff.kind.other~Arquivo de parâmetros
stuff.pattern~Modelo
stuff.tags~Tags
stuff.badValue~{0} deve ser um número ou texto simples sem aspas.
menu.copyDesktopAll~Copiar todos os MOD para a área de trabalho…
msg.copyAllConfirm~Copiar {0} MOD para uma nova pasta na área de trabalho?
msg.copyAllNone~Nenhum MOD para copiar.
msg.copyAllDone~{0} MOD copiados para {1}
col.type~Tipo
btn.add~Adicionar
btn.modify~Alterar
btn.mountSave~Salvar alterações
btn.newDir~Novo
msg.newDirName~Nome da nova pasta de modelo (em resource\entity):
msg.newDirDone~Pasta de modelo [{0}] criada.
armor.shieldArgs~Parâmetros da saia
subtab.gun~Parâmetros do canhão
gun.title~Parâmetros do canhão
gun.hint~Lê e grava o arquivo .stuff do canhão da montagem selecionada; os demais bytes não são alterados.
gun.selectHint~Selecione uma montagem de arma acima para editar o arquivo do canhão.
gun.current~Canhão: {0}
gun.missing~Arquivo do canhão de [{0}] não encontrado neste MOD ou na pasta do jogo.
gun.binary~Este arquivo de canhão é binário e não pode ser editado graficamente.
gun.more~Mais parâmetros…
gun.adaptive~Trajetória curva (adaptive)
gun.automatic~Tiro automático
gun.from~origem (from)
gun.desc~Descrição
gun.caliber~Calibre
gun.mag~Carregador
gun.fireSound~Som do disparo
gun.reloadSound~Som de recarga
gun.recharge~Recarga
gun.recovery~Retorno
gun.gravity~Gravidade
gun.range~Alcance
gun.speed~Velocidade
gun.damage~Dano
gun.accuracy~Tabela de precisão
gun.penetration~Penetração
gun.rate~Cadência / min
gun.flight~Velocidade de voo
inv.item~Item
inv.preset~Predefinição
inv.size~Tamanho
inv.weight~Peso
inv.hint~Clique duas vezes em um item para editar; predefinições inserem um registro completo de inventário.
ammo.selectHint~Selecione uma montagem para listar os projéteis vinculados.
ammo.related~Projéteis vinculados ao calibre [{0}]
tank.turretSpeed~Velocidade da torre
tank.gunSpeed~Velocidade do canhão
tank.limitA~Limite A
tank.limitB~Limite B
inc.newBlock~Ainda não há bloco para este modelo; ao salvar será anexado em {0}
tex.file~Arquivo
tex.path~Caminho
tex.hint~Texturas referenciadas pelo .def/.mdl e imagens locais na pasta do modelo.
tex.filter~Imagens|*.dds;*.tga;*.bmp;*.png;*.jpg|Todos os arquivos|*.*
dlg.optionalHint~Os dados compartilhados vêm marcados por padrão: sem eles as unidades do MOD não carregam. Os arquivos do modelo são sempre instalados; desmarque apenas o que o jogo já possui.
paint.install~Instalar pintura…
paint.pack~Empacotar pintura…
paint.delete~Excluir pintura
paint.noModel~Selecione um modelo primeiro.
paint.noFiles~Não há imagens de pintura nessa pasta.
paint.installed~{0} arquivos de pintura instalados em {1}
paint.packDone~Pintura empacotada: {0} arquivos → {1}
paint.filter~Pacote de pintura|*.zip|Todos os arquivos|*.*
paint.deleteConfirm~Excluir este arquivo de pintura? {0}
paint.deleteDone~Arquivo de pintura excluído: {0}
paint.deleteBlocked~Só é possível excluir arquivos da pasta de texturas deste modelo. As texturas oficiais do jogo nunca são tocadas.
paint.selectFile~Selecione primeiro um arquivo de textura na lista.
lbl.unitName~Nome exibido
btn.deleteModel~Excluir modelo…
msg.deleteModelConfirm~Excluir somente este modelo? {0} | O modelo, suas variantes destruídas, suas texturas e suas entradas de menu, bot e nome são removidos. Armas, munição, sons e outros modelos compartilhados são mantidos.
msg.deleteModelDone~Modelo excluído: {0} ({1} itens)
msg.deleteModelFailed~Falha ao excluir: {0}
msg.nameFailed~Não foi possível gravar o nome da unidade: {0}
delete.noFolder~Pasta do modelo não encontrada: {0}
compat.title~Compatibilidade automática entre versões
compat.header~Compatibilidade automática ({0})
compat.applied~{0} correção(ões) automática(s), {1} aviso(s).
compat.noPak~A versão de destino não tem resource\gamelogic.pak; a compatibilidade automática não está disponível.
compat.noOfficial~Não foi possível ler os dados oficiais da versão de destino: {0}
compat.mapName~{0}: {1} → {2}
compat.comment~{0}: {1} não existe na versão de destino; linha desativada
compat.removeAttr~{0}: {1} não existe na versão de destino; atributo removido
compat.removePlace~{0}: {1} não existe na versão de destino; posição de arma desativada
compat.warning~aviso: {0}
compat.reportSaved~Relatório salvo: {0}
compat.installBody~Compatibilidade automática entre versões aplicada: {0}
goh.title~Reforço de conquista (Gates of Hell)
goh.intro~Gates of Hell não usa vehicles.set. A linha da unidade é clonada da lista de conquista e pesquisa desta versão, por isso todos os parâmetros permanecem nativos.
goh.side~Nação
goh.ref~Unidade de referência (mesma classe)
goh.refHint~A linha oficial da unidade de referência é clonada; apenas o id e o custo mudam.
goh.research~Desbloquear na pesquisa de conquista
goh.bot~Adicionar à lista de compras da IA (conquest lua)
goh.noPak~gamelogic.pak não encontrado; não é possível ler os dados de conquista.
goh.noUnits~Nenhuma lista de unidades de conquista encontrada para esta nação.
goh.noResearch~Arquivo de pesquisa não encontrado; a unidade é adicionada apenas à lista de conquista.
goh.noBot~Script de compras da IA não encontrado; entrada da IA ignorada.
goh.done~Unidade «{0}» adicionada à lista de conquista do MOD.
goh.removed~Unidade «{0}» removida da lista de conquista do MOD.
goh.stateOn~Entrada de conquista: presente neste MOD
goh.stateOff~Entrada de conquista: ainda não escrita
goh.failed~Falha ao escrever a entrada de conquista: {0}
compat.groupMapped~Substituídos por parâmetros da versão de destino ({0}):
compat.groupDropped~Não usados por esta versão, desativados ({0}):
compat.groupUnused~Não usados pelos modelos oficiais desta versão, mantidos ({0}):
compat.unusedValue~{0}: {1} não existe nesta versão; mantido como está
compat.unusedBlock~{0}: {1} não é usado pelos modelos oficiais desta versão; mantido como está
compat.summary~{0} substituído(s), {1} desativado(s), {2} não usado(s).
compat.dlgTitle~Relatório de compatibilidade
compat.dlgIntro~Destino: {0} · amostras de DEF oficiais: {1}. Verde = substituído por parâmetros da versão de destino; laranja = não usado por esta versão (desativado); cinza = não usado pelos modelos oficiais (mantido).
compat.noSchema~Nenhum entity pak oficial encontrado; o uso de parâmetros não foi verificado.
compat.previewTitle~Verificação de compatibilidade (pré-visualização)
compat.previewNote~Apenas pré-visualização: nada é gravado. Os arquivos do modelo e compat_report.txt permanecem inalterados.
compat.noDiff~Nenhuma diferença encontrada: o modelo já corresponde à versão de destino.
compat.notRun~A verificação de compatibilidade não foi executada: {0}
compat.catalogError~Dados oficiais da versão de destino: {0}
btn.compatCheck~&Verificar compatibilidade
compat.checkTitle~Verificação de compatibilidade: {0}
compat.checkDone~{0} verificado: {1} diferença(s).
compat.colFile~Arquivo
compat.colLine~Linha
compat.colParam~Parâmetro
compat.colFrom~No modelo
compat.colResult~Resultado
compat.resultMap~→ {0} (substituído)
compat.resultComment~desativado (não usado)
compat.resultRemove~atributo removido
compat.resultUnused~não usado (mantido)
compat.btnSave~Salvar relatório…
compat.btnCopy~Copiar
compat.btnClose~Fechar
compat.copied~Relatório copiado para a área de transferência.
compat.saved~Relatório salvo: {0}
compat.param.include~include
compat.param.macro~macro
compat.param.weapon~arma
compat.param.ammo~munição
compat.param.item~item
compat.param.pattern~padrão
compat.param.filling~carga
compat.param.entity~entidade
menu.psd~Gerar PSD dos ícones
dlg.psdTitle~Gerar PSD dos ícones
dlg.psdHint~O tamanho é medido no próprio jogo de destino: ícones já exportados neste MOD, a pasta interface extraída, o pak oficial e, por fim, os valores medidos nesta máquina. A biblioteca procura exatamente esse tamanho; um tamanho parecido nunca é usado no lugar, e quando não há o que medir a linha explica o motivo.
psd.role.icon~Ícone da unidade (4 estados)
psd.role.small~Ícone pequeno (4 estados)
psd.role.portrait~Retrato (4 estados)
psd.role.structure~Esquema da estrutura
psd.role.vehicle~Vista do veículo (body)
psd.col.use~Uso
psd.col.size~Tamanho medido
psd.col.group~Grupo de modelos
psd.col.state~Estado
psd.state.ready~Pronto
psd.state.readyMany~Pronto — grupo {0}
psd.source~Medido em {0}
psd.btn.generate~Gerar e abrir
psd.btn.copyOnly~Só copiar
psd.btn.openDir~Abrir pasta dos ícones
psd.wait~Espera (s)
psd.err.noRole~Uso de ícone desconhecido.
psd.err.noMod~Escolha primeiro uma pasta de MOD.
psd.err.noModel~Escolha primeiro um modelo.
psd.err.noSize~Não foi possível medir o tamanho real de {0} neste jogo.
psd.err.noTemplate~A biblioteca não tem modelos de {0} — necessário para {1}.
psd.err.writeFailed~Falha ao copiar os modelos.
psd.err.noEditor~Nenhum programa está associado a arquivos .psd nesta máquina.
psd.err.nothingWritten~Nada foi gravado.
psd.err.nothingSelected~Marque ao menos uma linha com “Pronto”.
psd.roleAbsent~Este jogo não tem ícones {0}.
psd.missing.vehicle~A vista do veículo também precisa de body/turret.ebm e dos arquivos damage, ainda não extraídos.
psd.library~Biblioteca de modelos: {0} grupo(s), {1} arquivo(s)
psd.models~Modelo(s): {0}
psd.modelsMany~{0} modelos, o primeiro: {1}
psd.busy~Copiando modelos, abrindo o editor, esperando e limpando…
psd.done~{0} PSD gerados, {1} removidos após {2} s. Exporte o ícone final como TGA com o mesmo nome nessa pasta.
psd.noEditor~{0} — os {1} PSD ficam no MOD.
psd.keptFiles~{0} PSD copiados, pasta {1}
menu.showHide~Mostrar / ocultar painel
msg.panelHidden~Painel direito oculto; a lista de modelos usa a largura toda.
msg.panelShown~Painel direito visível novamente.
btn.locateFile~Localizar arquivo
stuff.searchLabel~Pesquisar parâmetros
stuff.searchHits~{0} de {1} exibidos
btn.packAll~Empacotar tudo…
btn.c.packAll~Empacotar tudo
pack.batchHint~Empacota os {0} modelos da lista, um pacote cada, nesta pasta
busy.packing~Empacotando {0}…
busy.writing~Gravando {0}…
busy.compressing~Comprimindo {0}…
busy.installing~Instalando em {0}…
busy.compat~Corrigindo referências para a versão de destino…
busy.cancelling~Cancelando…
msg.packBatchNone~A lista está vazia - nada para empacotar.
msg.packBatchDone~Empacotados {0} modelos, {1} falharam. Pasta: {2}
msg.packBatchDoneShort~Empacotamento em lote: {0} ok, {1} falharam
msg.packBatchCancelled~Cancelado após {0} de {1} modelos.
menu.testMissionA~Missão de teste A (map\1\0.mi)
menu.testMissionB~Missão de teste B (map\1\99.mi)
msg.testMissionDone~{0} gravado em {1}\nAbra o mapa «1» no jogo para experimentar.
msg.testMissionBackedUp~O arquivo anterior foi guardado como {0}
msg.testMissionShort~Missão de teste atualizada: {0} -> {1}
menu.installBatch~Instalar vários pacotes…
msg.installBatchPick~Escolha a pasta com os pacotes .mow_quanolia
msg.installBatchNone~Não há pacote (.mow_quanolia / .mow_bak / zip / 7z / rar) nessa pasta.
msg.installBatchNeedGroup~Escolha antes a «Pasta de instalação dos modelos» na página de modelos: a instalação em lote coloca todas as unidades nessa mesma pasta.
msg.installBatchAsk~Instalar {0} pacote(s) no MOD {1}, pasta de modelos \\{2}? O material compartilhado (armas/munições/sons) é incluído; sem ele as unidades não carregam.
msg.installBatchDone~{0} pacote(s) instalados, {1} falharam. MOD: {2}
msg.installBatchDoneShort~Instalação em lote: {0} ok, {1} falharam
msg.installBatchCancelled~Cancelado após {0} de {1} pacotes.
msg.installBatchNoteSuffix~ caminhos corrigidos
menu.systemInfo~Informações do sistema…
dlg.systemInfoTitle~Informações do sistema
sysinfo.none~nenhum
sysinfo.app~Programa
sysinfo.env~Ambiente
sysinfo.paths~Caminhos
sysinfo.games~Jogos instalados
sysinfo.settings~Configurações atuais
sysinfo.protection~Proteção
sysinfo.selftest~Teste de compatibilidade
sysinfo.verified~O que foi realmente verificado
sysinfo.verifiedBody~Calibrado com dados reais: instalar -> reempacotar comparado byte a byte em 34 pacotes originais, disposição de instalação conferida na pasta mods de verdade, tamanhos de ícone medidos de paks e MODs de AS2/CTA, sintaxe da missão de teste tirada do 1.mi do próprio jogo e de uma missão oficial lida do map.pak.\nCoberto só com amostras sintéticas: alguns ramos de mapeamento entre versões, os caminhos de cancelamento e continuação da instalação e do empacotamento em lote.\nNão verificado no jogo: se a unidade instalada aparece e dispara — a máquina de desenvolvimento não sobe contexto GPU, esse último passo é com você.
btn.copyAll~Copiar tudo
msg.sysInfoCopied~copiado para a área de transferência
msg.gameDirMissing~A pasta do jogo nas configurações não existe: {0}  — procurando outras instalações neste computador…
dlg.preflightTitle~Verificação do MOD antes de jogar
menu.preflight~Verificação do MOD antes de jogar…
preflight.mod~Pasta do MOD
preflight.game~Pasta do jogo
preflight.scanned~Arquivos de texto verificados
preflight.clean~Tudo limpo — nada impede o jogo de iniciar.
preflight.found~{0} problema(s); {1} corrigível(is) automaticamente.
preflight.repair~Corrigir o corrigível
preflight.repairConfirm~Vai reescrever {0} arquivo(s) do MOD. De cada original fica uma cópia .bak ao lado. Continuar?
preflight.running~Verificando o MOD…
preflight.allFixed~O que era corrigível ficou corrigido; a nova verificação está limpa.
preflight.remaining~Ainda {0} problema(s) — esses arquivos precisam ser adicionados à mão.
preflight.repairFailed~A correção não foi executada.
sysinfo.gamelog~Registro próprio do jogo (game.log)
armor.title~Blindagem
msg.modelReadFailed~Não foi possível ler este modelo: {0} — {1} (detalhes na pasta logs)
sysinfo.slowui~Tempos da interface nesta sessão
sysinfo.slowHint~Ações acima de {0}ms vão para o registro; os números abaixo são desta sessão.
dlg.auditTitle~Teste de leitura
menu.auditRead~Teste de leitura (todos os modelos)…
audit.progress~Lendo modelo {0} / {1}…
audit.clean~Todos os {0} modelos foram lidos sem erro.
audit.found~{0} de {1} modelos não puderam ser lidos:\r\n
audit.slow~Lentos (acima de 800ms):\r\n{0}
speed.wheel~Rodas
armor.args~Fator de blindagem
compat.param.block~parâmetro
btn.settings~Configurações…
ask.packCompress~Compactar o pacote?\n«Sim» mantém apenas um .zip (mais fácil de compartilhar; este programa instala direto).\n«Não» mantém o pacote .mow_quanolia normal.
armor.none~Este def não tem linhas de blindagem (prédios têm apenas um fator; os valores podem estar em include / pattern).
stuff.tab.sem~Opções
stuff.tab.curve~Curvas
stuff.tab.preset~Edição rápida
stuff.sem.pattern~Tipo de munição
stuff.sem.keep~(sem alteração)
stuff.sem.trace~Efeito do traçante
stuff.sem.tags~Marcadores
stuff.flag.cannonCursor~Mira de canhão
stuff.flag.curveGun~Tiro curvo
stuff.flag.lockRange~Alcance travado
stuff.flag.aimTolerance~Tolerância de mira
stuff.flag.noView~Projétil invisível
stuff.flag.fireEffect~Efeito de incêndio
stuff.curve.damage~Dano a–e
stuff.curve.projectileDamageTable~Dano do projétil por distância
stuff.curve.radiusTable~Dispersão por distância
stuff.curve.speedTable~Tabela de velocidade
stuff.curve.spreadTable~Tabela de dispersão
stuff.curve.damageTable~Tabela de dano
stuff.curve.add~+ Adicionar ponto
stuff.curve.none~Este arquivo não tem curvas editáveis.
fx.group.particles~Fx partículas (código de efeito)
fx.group.textures~Fx texturas (efeitos e imagens de traçante)
fx.source~Origem
fx.source.game~pak do jogo
fx.copyToMod~Copiar para o MOD
fx.note2~Os itens oficiais ficam nos pak do jogo e são somente leitura: copie-os para o MOD para editar. Salvar sempre escreve apenas na pasta do MOD.
fx.existsInMod~Este arquivo já existe no MOD:\n{0}\nSobrescrever?
fx.copied~Copiado para o MOD: {0}
fx.savedFx~Salvo: {0}
tex.toLens~Tornar reflexivo (envmap)
tex.fromLens~Voltar ao normal (bump/simple)
tex.lensNeedMtl~Selecione primeiro um arquivo .mtl na lista.
tex.lensConfirm~Material de {0}\n{1} → {2}\n\nA entrada bump é renomeada para mask (e vice-versa). Caminhos de textura, comentários e codificação permanecem intactos. Aplicar?
tex.lensDone~{0}: material {1} → {2}
tex.lensNoChange~{0} já é deste tipo de material.
stuff.preset.pick~Predefinição
stuff.preset.name~Nome da predefinição
stuff.preset.body~Parâmetros
stuff.preset.apply~Aplicar ao arquivo
stuff.preset.capture~Obter do arquivo atual
stuff.preset.save~Salvar predefinição
stuff.preset.delete~Excluir predefinição
stuff.preset.hint~Um parâmetro por linha: chave valor… (chave=valor também funciona, ; inicia um comentário). As predefinições ficam em conn.ini, seção [快捷修改].
stuff.preset.empty~A predefinição não tem nenhuma linha de parâmetro.
stuff.preset.nothing~Nada a mudar ({0} chave(s) já coincidem).
stuff.preset.applied~Predefinição aplicada: {0} chave(s) em {1} ({2})
stuff.preset.noKeys~Este arquivo não tem nenhuma das chaves comuns para capturar.
stuff.preset.captured~{0} chave(s) capturadas do arquivo atual.
stuff.preset.needName~Digite primeiro um nome para a predefinição.
stuff.preset.saved~Predefinição “{0}” salva.
stuff.preset.confirmDelete~Excluir a predefinição “{0}”?
btn.invert~Inverter
btn.notNeeded~Não necessário
btn.selectAll~Selecionar tudo
dlg.optionalTitle~Arquivos de saída opcionais
label.installGroup~Pasta de instalação do modelo (ex.: tank)
lbl.optionalCount~{0} opcional(is)
lbl.optionalNone~(nenhum)
lbl.optionalPack~Pacote de recursos (sons / FX)
lbl.optionalShared~Dados compartilhados (canhões / munição / sons)
msg.badModelGroup~A pasta de instalação do modelo deve ser um único nome de pasta em resource\entity (sem unidade ou separadores de caminho).
msg.gameSelected~{0} — {1}
msg.needModelGroup~Informe a pasta de instalação do modelo (ex.: tank). Não cole um caminho completo.
msg.noGamesFound~Nenhum jogo instalado encontrado — instale um jogo ou clique em Procurar para escolher a pasta.
msg.notAGameDir~Esta pasta não é um jogo reconhecido da série Men of War.
msg.packModelFailed~Falha ao empacotar: {0}
msg.packModelSummary~Empacotados: {0} canhões, {1} projéteis, {2} arquivos de munição, {3} sons, {4} arquivos de modelo/textura.
msg.packModelTitle~Empacotar o modelo selecionado
msg.packNoSelection~Selecione primeiro um modelo na lista.
pack.modelFilter~Pacote MOW|*.mow_quanolia|Todos os arquivos|*.*
paint.active~Pintura
paint.bCreate~Criar
paint.bDelete~Excluir
paint.bExport~Exportar
paint.bImport~Importar
paint.bOpen~Abrir
paint.createPrompt~Digite um número, ex.: #1, #2, #winter — não precisa digitar o #.
paint.createTitle~Criar pintura
paint.created~Pintura criada: {0} ({1} arquivos)
paint.deleteConfirmVariant~Excluir a variante de pintura #{0}? A pintura padrão nunca é excluída.
paint.deleteDefault~A pintura padrão não pode ser excluída.
paint.deleted~Pintura excluída: {0} ({1} arquivos)
paint.exported~{0} arquivo(s) de pintura exportados para {1}
paint.hint~Dica: a imagem de pré-visualização pode ser arrastada diretamente.
paint.importTitle~Escolha a pasta da pintura
paint.imported~Pintura importada: {0} ({1} arquivos)
paint.noBase~Nenhuma textura base foi encontrada na pasta de texturas do modelo; não é possível copiar uma nova pintura.
paint.noTextureDir~Este modelo não tem pasta de texturas: \n{0}
paint.previewDropped~Pré-visualização atualizada: {0}
paint.previewFailed~Imagem de pré-visualização não aceita: {0}
paint.selectVariant~Selecione primeiro uma pintura na lista.
paint.variantDefault~Padrão
btn.c.editDef~Def
btn.c.editMdl~Mdl
btn.c.locate~Localizar
btn.c.rootDir~Raiz
btn.c.copyName~Copiar
btn.c.rename~Renomear
btn.c.pack~Empacotar
btn.c.install~Instalar
btn.c.redefineDef~Regenerar
btn.c.reinforce~Reforços
btn.c.compatCheck~Compat.
btn.c.deleteModel~Excluir
btn.c.settings~Configurações
label.c.modelRoot~Pasta de modelos:
chk.c.allGroups~Todas
dlg.settingsIcons~Mostrar ícones de modelos na lista
dlg.settingsIconsHint~Os ícones vêm do 0.jpg / 0.png do próprio modelo; apenas as linhas visíveis são decodificadas, então uma lista com dezenas de milhares de modelos continua rápida. Desative para linhas mais baixas.
msg.renameBadName~Sómente letras latinas, dígitos, - e _ são permitidos; sem caracteres chineses, espaços ou pontos.
msg.renameVariant~O nome não deve terminar em _x ou _xx: são os sufixos das variantes de camuflagem e destruição.
msg.renameSame~O novo nome é igual ao atual, não há nada a mudar.
msg.renameExists~O destino já existe: {0}
msg.renameOfficial~Um modelo oficial já usa [{0}]. Continuar substituirá o modelo oficial. Continuar?
msg.renameSummary~{0}: {1} item(ns) de caminho serão movidos e {2} arquivo(s) de texto reescritos. Continuar?
msg.handoffDone~[{0}] entregue ao Mow_Player: pressione ctrl+V no editor para colar o tanque com a tripulação.
msg.handoffMissing~Informações de entrega gravadas, mas Mow_Player.exe não foi encontrado: {0}
dlg.settingsFont~Fonte da interface
dlg.settingsFontSize~Tamanho da fonte
dlg.settingsFontHint~Vale para o programa todo; alguns campos de largura fixa podem precisar reiniciar para alinhar perfeitamente.
compat.precheckAsk~{0} referência(s) não encontrada(s) na versão de destino serão desativadas após a instalação. Instalar mesmo assim?
stuff.tab.official~Modelo oficial
stuff.official.append~Anexar a este arquivo
stuff.official.none~Sem lista oficial de {0} (jogo não selecionado ou pak ausente)
stuff.official.hint~É o arquivo oficial da versão de destino {0}/{1}; anexar não sobrescreve o texto existente.
stuff.official.appended~Oficial {0} anexado a {1}
msg.maxDirMissing~A pasta de exportação do 3ds Max não está definida ou falta: {0}
msg.syncDone~Atualização concluída: {0} arquivo(s) copiado(s) de {1} pasta(s) de exportação
");
            // Returns d as Load left it. This method does no check on how many entries were added,
            // so an empty or partial pack would still be returned.
            return d;
        }
    }
}
