-- Rows of the demo database (databaseDemo.db, the asset the demo login copies and opens): its
-- schema is the client migration's (MigrationsScripts/Scripts), these are the rows the demo
-- account reads. The demo user logs in as user01; its password is the one the login screen
-- compares (not stored here).
INSERT INTO usuario (idusuario, login, nome, ativo, root, usachat, notificacaonaofechamento)
VALUES (1, 'user01', 'Usuário de demonstração', 1, 0, 0, 0);
-- The device's database id of the demo user (the menu's access-block lookup starts from it).
INSERT INTO dcdbid (iddcdbid, dbid, idusuario, inicioultimatransmissao, transmisaofinalizada) VALUES (1, 1, 1, '2000-01-01', 1);
-- The device's id range (DralaTra.getNextID issues new records' ids from it, counting down).
INSERT INTO dralatra (iddralatra, sequencia, inicioatual, finalatual, solicitafaixa) VALUES (1, 1000000, 1000000, 900000, 0);

-- The demo user's branch (what the login's branch lookup joins: FILIAL, LOCAL, PARCEIRO, EMPRESA,
-- USUARIOFILIAL), open from 2000 on with no end.
INSERT INTO grupoempresarial (idgrupoempresarial, descricao) VALUES (1, 'Grupo de demonstração');
INSERT INTO parceiro (idparceiro, nome, ativo, tipopessoa, idgrupoempresarial)
VALUES (1, 'Empresa de demonstração', 1, 'J', 1);
INSERT INTO empresa (idempresa, descricao, idgrupoempresarial, idparceiro) VALUES (1, 'Empresa de demonstração', 1, 1);
INSERT INTO local (idlocal, descricao, ativo, eliminado, idparceiro, faturamentoentrega, outrafilial)
VALUES (1, 'Filial de demonstração', 1, 0, 1, 0, 0);
INSERT INTO filial (idfilial, descricao, sigla, idlocal, idparceiro, centrodistribuicao, dma) VALUES (1, 'Filial de demonstração', 'DEMO', 1, 1, 0, 0);
INSERT INTO usuariofilial (idusuariofilial, idusuario, idfilial, datainiciovigencia, datafimvigencia) VALUES (1, 1, 1, '2000-01-01', NULL);

-- Its access profile on that branch and the profile's permissions: one ITEMMENUWEB row (id = the
-- DCPermissao code) for each entry of the main menu.
INSERT INTO perfilacessoweb (idperfilacessoweb, descricao, idparceiro) VALUES (1, 'Perfil de demonstração', 1);
INSERT INTO perfilusuariofilialweb (idperfilusuariofilialweb, idfilial, idperfilacessoweb, idusuario, datainiciovigencia, datafimvigencia)
VALUES (1, 1, 1, 1, '2000-01-01', NULL);
INSERT INTO itemmenuweb (iditemmenuweb, descricao) VALUES
    (193, 'CadastroParceiro_Agenda_Consultar'),
    (200, 'CadastroParceiro_Atendimento_Consultar'),
    (201, 'CadastroParceiro_Croqui'),
    (202, 'Informativos_CorreioMensagem'),
    (204, 'CadastroParceiro_Listar'),
    (211, 'CadastroParceiro_CadastroPropriedade'),
    (273, 'InformacoesGerenciais_SOLMERA'),
    (316, 'CadastroParceiro_Aniversariantes'),
    (318, 'CadastroParceiro_AgendaTrabalho'),
    (432, 'Pedidos_IncluirPedido'),
    (436, 'CadastroParceiro_Agenda_ConsultarPlanejamento'),
    (441, 'CadastroParceiro_Titulos'),
    (460, 'CadastroParceiro_PedidoVenda'),
    (464, 'InformacoesGerenciais_SOLMERAPecuaria'),
    (467, 'ContaCorrente_AcompanhamentoComissoes'),
    (492, 'CadastroParceiro_InformacoesDoParceiro'),
    (502, 'CadastroParceiro_Obra'),
    (558, 'CadastroParceiro_Visualizar_Consultar'),
    (614, 'CadastroParceiro_SolicitacaoVisita'),
    (616, 'CadastroParceiro_ServicosObrigatorios'),
    (626, 'CadastroParceiro_Solicitacao'),
    (627, 'CadastroParceiro_AvaliacaoDeMaquinaUsada'),
    (631, 'CadastroParceiro_MenuEscoamento'),
    (636, 'CadastroParceiro_MenuOrdemDeCarregamento'),
    (637, 'CadastroParceiro_MenuSubstituicaoItens'),
    (660, 'CadastroParceiro_MenuFluxoAcompanhamento'),
    (668, 'CadastroParceiro_Dashboard'),
    (670, 'CadastroParceiro_MenuExecucaoServico'),
    (695, 'CadastroParceiro_CampoDemonstrativoAvaliacao'),
    (733, 'CadastroParceiro_MenuAtendimentoChat'),
    (811, 'CadastroParceiro_MenuConsultaComissao'),
    (875, 'CadastroParceiro_MenuLead'),
    (881, 'CadastroParceiro_MenuGestaoEventos'),
    (899, 'CadastroParceiro_MenuReembolsoDeDespesas'),
    (903, 'CadastroParceiro_MenuRealizarAtiviadesPlanejadas'),
    (9781, 'CadastroParceiro_MenuConsultaPrecoEstoqueProdutos'),
    (9810, 'CadastroParceiro_MenuMapas'),
    (9822, 'CadastroParceiro_MenuClima'),
    (9826, 'CadastroParceiro_MenuRelatorioDePedidosEmAberto'),
    (20030, 'CRM_GestaoOportunidades_Funil_AlterarStatus'),
    (20032, 'CadastroParceiro_AcompanhamentoSafra_GerarPA'),
    (20033, 'CadastroParceiro_AtendimentoCompraAVendaJaCadastrada'),
    (20034, 'CadastroParceiro_AtendimentoDeItens'),
    (20035, 'CadastroParceiro_Atendimento_GerarPA'),
    (20036, 'CadastroParceiro_PAEPresciScontrole'),
    (20037, 'CadastroParceiro_SAC_Parceiro'),
    (20038, 'Campanha_Cadastrar'),
    (20039, 'Campanha_Cadastrar_VisualizacaoQuestionario'),
    (20040, 'ContaCorrente_RelatorioAceitePisotecnico'),
    (20041, 'ContaCorrente_TrocaProdutos'),
    (20045, 'FormPersonalizado_Visualizar'),
    (20064, 'Pedidos_RealizarCompras'),
    (20065, 'Pedidos_Relatorio_CongelamentoEstoque'),
    (20066, 'Pedidos_Relatorio_ExtratoPedidos'),
    (20076, 'Viagem_Historico');
INSERT INTO permissaoweb (iditemmenuweb, idperfilacessoweb) SELECT iditemmenuweb, 1 FROM itemmenuweb;

-- The livestock SOLMERA entry is titled by its group's configurator.
INSERT INTO configuradorrtrpecuaria (idconfiguradorrtrpecuaria, idgrupoempresarial, nomenclaturasolmerapecuaria) VALUES (1, 1, 'SOLMERA Pecuária');
