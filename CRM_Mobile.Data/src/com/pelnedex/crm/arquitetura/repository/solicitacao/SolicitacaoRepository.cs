using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.solicitacao;
using com.pelnedex.crm.domain.solicitacaonivelpriorizacao;
using com.pelnedex.crm.domain.solicitacaostatus;
using com.pelnedex.crm.arquitetura.repository.solicitacaostatus;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.solicitacao
{
    /// <summary>
    /// Service requests (SOLICITACAO) with the names of their type, partner, business area,
    /// current status, service, criticality, contact, user and origin.
    /// </summary>
    public class SolicitacaoRepository : Repository
    {
        private static SolicitacaoRepository _Instance;
        public static SolicitacaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SolicitacaoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The active priority levels (SOLICITACAONIVELPRIORIZACAO) of the request type, by their
        /// starting score.
        /// </summary>
        public async Task<List<SolicitacaoNivelPriorizacao>> GetPriorizacao(long IDTipoSolicitacao)
        {
            return await SelectAsync<SolicitacaoNivelPriorizacao>(@"SELECT IDSOLICITACAONIVELPRIORIZACAO, IDTIPOSOLICITACAO, DESCRICAO, VALORINICIAL, VALORFINAL
                                                                      FROM SOLICITACAONIVELPRIORIZACAO
                                                                     WHERE IDTIPOSOLICITACAO = ?
                                                                       AND (ATIVO IS NULL OR ATIVO = 1)
                                                                     ORDER BY VALORINICIAL", new object[] { IDTipoSolicitacao }) ?? new List<SolicitacaoNivelPriorizacao>();
        }

        public bool ExisteSolicitacao(long IDSolicitacao)
        {
            return ExecuteScalar<int>("SELECT COUNT(*) FROM SOLICITACAO WHERE IDSOLICITACAO = ?", new object[] { IDSolicitacao }) > 0;
        }

        /// <summary>
        /// The request with its names; the type's requirement flags and whether the current user
        /// follows it come along.
        /// </summary>
        public async Task<Solicitacao> GetSolicitacaoAsync(long IDSolicitacao)
        {
            return (await SelectAsync<Solicitacao>(@"SELECT S.*,
                                                            TS.DESCRICAO AS DESCRICAOTIPOSOLICITACAO,
                                                            COALESCE(TS.REQUERACAOCORRETIVA, 0) AS REQUERACAOCORRETIVA, COALESCE(TS.REQUERPARCEIRO, 0) AS REQUERPARCEIRO,
                                                            COALESCE(TS.REQUERCONTATO, 0) AS REQUERCONTATO, COALESCE(TS.REQUERPRODUTOQTD, 0) AS REQUERPRODUTOQTD,
                                                            COALESCE(TS.REQUERLOTE, 0) AS REQUERLOTE, COALESCE(TS.REQUERNFPEDIDO, 0) AS REQUERNFPEDIDO,
                                                            P.NOME AS NOMEPARCEIRO, AN.DESCRICAO AS DESCRICAOAREADENEGOCIO,
                                                            SS.IDSTATUSSOLICITACAO, SS.DESCRICAO AS DESCRICAOSOLICITACAOSTATUS,
                                                            SV.DESCRICAO AS DESCRICAOSERVICO, TC.DESCRICAO AS DESCRICAOTIPOCRITICIDADE,
                                                            C.NOME AS CONTATO, U.NOME AS NOMEUSUARIO, SO.DESCRICAO AS DESCRICAOSOLICITACAOORIGEM,
                                                            CASE WHEN EXISTS (SELECT 1 FROM SOLICITACAOSEGUIDOR SG
                                                                               WHERE SG.IDSOLICITACAO = S.IDSOLICITACAO AND SG.IDUSUARIO = ?) THEN 1 ELSE 0 END AS SEGUIDOR
                                                       FROM SOLICITACAO S
                                                       LEFT JOIN TIPOSOLICITACAO TS ON TS.IDTIPOSOLICITACAO = S.IDTIPOSOLICITACAO
                                                       LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = S.IDPARCEIRO
                                                       LEFT JOIN AREADENEGOCIO AN ON AN.IDAREADENEGOCIO = S.IDAREADENEGOCIO
                                                       LEFT JOIN SOLICITACAOSTATUS SS ON SS.IDSOLICITACAOSTATUS = S.IDSOLICITACAOSTATUS
                                                       LEFT JOIN SERVICO SV ON SV.IDSERVICO = S.IDSERVICO
                                                       LEFT JOIN TIPOCRITICIDADE TC ON TC.IDTIPOCRITICIDADE = S.IDTIPOCRITICIDADE
                                                       LEFT JOIN CONTATO C ON C.IDCONTATO = S.IDCONTATO
                                                       LEFT JOIN USUARIO U ON U.IDUSUARIO = S.IDUSUARIO
                                                       LEFT JOIN SOLICITACAOORIGEM SO ON SO.IDSOLICITACAOORIGEM = S.IDSOLICITACAOORIGEM
                                                      WHERE S.IDSOLICITACAO = ?",
                                                   new object[] { MobileContext.Instance.getIdUsuario(), IDSolicitacao }))?.FirstOrDefault();
        }

        /// <summary>
        /// The requests of the user (the one responsible for them, their creator or a follower),
        /// newest first, with the names the request list shows.
        /// </summary>
        public async Task<List<Solicitacao>> GetSolicitacoesAsync(long idUsuario)
        {
            return await SelectAsync<Solicitacao>(@"SELECT S.*,
                                                           TS.DESCRICAO AS DESCRICAOTIPOSOLICITACAO,
                                                           P.NOME AS NOMEPARCEIRO, AN.DESCRICAO AS DESCRICAOAREADENEGOCIO,
                                                           SS.IDSTATUSSOLICITACAO, SS.DESCRICAO AS DESCRICAOSOLICITACAOSTATUS,
                                                           SO.DESCRICAO AS DESCRICAOSOLICITACAOORIGEM,
                                                           CASE WHEN EXISTS (SELECT 1 FROM SOLICITACAOSEGUIDOR SG
                                                                              WHERE SG.IDSOLICITACAO = S.IDSOLICITACAO AND SG.IDUSUARIO = ?) THEN 1 ELSE 0 END AS SEGUIDOR
                                                      FROM SOLICITACAO S
                                                      LEFT JOIN TIPOSOLICITACAO TS ON TS.IDTIPOSOLICITACAO = S.IDTIPOSOLICITACAO
                                                      LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = S.IDPARCEIRO
                                                      LEFT JOIN AREADENEGOCIO AN ON AN.IDAREADENEGOCIO = S.IDAREADENEGOCIO
                                                      LEFT JOIN SOLICITACAOSTATUS SS ON SS.IDSOLICITACAOSTATUS = S.IDSOLICITACAOSTATUS
                                                      LEFT JOIN SOLICITACAOORIGEM SO ON SO.IDSOLICITACAOORIGEM = S.IDSOLICITACAOORIGEM
                                                     WHERE S.IDUSUARIO = ?
                                                        OR S.IDUSUARIOCRIADOR = ?
                                                        OR EXISTS (SELECT 1 FROM SOLICITACAOSEGUIDOR SG
                                                                    WHERE SG.IDSOLICITACAO = S.IDSOLICITACAO AND SG.IDUSUARIO = ?)
                                                     ORDER BY S.DATAHORACADASTRO DESC",
                                                  new object[] { idUsuario, idUsuario, idUsuario, idUsuario }) ?? new List<Solicitacao>();
        }

        /// <summary>
        /// Inserts the request when no row has its id yet (taking a new id when it has none) and
        /// updates it otherwise; the update date is set to now.
        /// </summary>
        public bool Salvar(Solicitacao solicitacao)
        {
            bool inserir = solicitacao.IDSolicitacao <= 0 || !ExisteSolicitacao(solicitacao.IDSolicitacao);
            if (inserir)
            {
                // A new request is the logged-in user's, made by them at their branch.
                if (solicitacao.IDUsuario <= 0)
                    solicitacao.IDUsuario = MobileContext.Instance.getIdUsuario();
                if (solicitacao.IDUsuarioCriador <= 0)
                    solicitacao.IDUsuarioCriador = MobileContext.Instance.getIdUsuario();
                if (solicitacao.IDFilial <= 0)
                    solicitacao.IDFilial = MobileContext.Instance.getIdFilial();
            }
            solicitacao.DataUltimaAtualizacao = DateTime.Now;
            object[] valores =
            {
                solicitacao.Codigo, solicitacao.IDFilial, solicitacao.IDUsuario, solicitacao.IDUsuarioCriador, solicitacao.IDLocal, solicitacao.Interna,
                solicitacao.IDTipoCriticidade, solicitacao.IDAreaDeNegocio, solicitacao.IDTipoSolicitacao, solicitacao.Descricao, solicitacao.IDParceiro,
                solicitacao.PessoaReferida, solicitacao.PecaMaquina, solicitacao.IDServico, solicitacao.DataPrevistaConclusao,
                solicitacao.JustificativaCancelamento, solicitacao.DataUltimaAtualizacao, solicitacao.IDSolicitacaoStatus, solicitacao.IDContato,
                solicitacao.IdSolicitacaoNivelPriorizacao, solicitacao.IDSolicitacaoOrigem
            };
            const string colunas = "CODIGO, IDFILIAL, IDUSUARIO, IDUSUARIOCRIADOR, IDLOCAL, INTERNA, IDTIPOCRITICIDADE, IDAREADENEGOCIO, IDTIPOSOLICITACAO, " +
                                   "DESCRICAO, IDPARCEIRO, PESSOAREFERIDA, PECAMAQUINA, IDSERVICO, DATAPREVISTACONCLUSAO, JUSTIFICATIVACANCELAMENTO, " +
                                   "DATAULTIMAATUALIZACAO, IDSOLICITACAOSTATUS, IDCONTATO, IDSOLICITACAONIVELPRIORIZACAO, IDSOLICITACAOORIGEM";

            if (inserir)
            {
                if (solicitacao.IDSolicitacao <= 0)
                {
                    solicitacao.IDSolicitacao = DralaTra.getInstance().getNextID("SOLICITACAO");
                }
                if (solicitacao.DataHoraCadastro == default(DateTime))
                {
                    solicitacao.DataHoraCadastro = DateTime.Now;
                }
                if (Insert("INSERT INTO SOLICITACAO (IDSOLICITACAO, DATAHORACADASTRO, " + colunas + ") VALUES (?, ?, " + string.Join(", ", valores.Select(v => "?")) + ")",
                           new object[] { solicitacao.IDSolicitacao, solicitacao.DataHoraCadastro }.Concat(valores).ToArray()) != 1)
                    return false;
                if (solicitacao.IDSolicitacaoStatus > 0)
                    return true;
                // It starts open: its first status row becomes its current status.
                var status = new SolicitacaoStatus { IDSolicitacao = solicitacao.IDSolicitacao, IDStatusSolicitacao = (long)DCStatusSolicitacao.Aberta, Descricao = solicitacao.DescricaoSolicitacaoStatus };
                if (!SolicitacaoStatusRepository.Instance.Salvar(status))
                    return false;
                solicitacao.IDSolicitacaoStatus = status.IDSolicitacaoStatus;
                solicitacao.IDStatusSolicitacao = status.IDStatusSolicitacao;
                return true;
            }

            return Execute("UPDATE SOLICITACAO SET " + string.Join(", ", colunas.Split(',').Select(c => c.Trim() + " = ?")) + " WHERE IDSOLICITACAO = ?",
                           valores.Concat(new object[] { solicitacao.IDSolicitacao }).ToArray()) == 1;
        }
    }
}
