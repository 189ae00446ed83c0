/*
 * Stores the users who follow a solicitação in SOLICITACAOSEGUIDOR and finds which users may still
 * be added. Reads join USUARIO for the follower's name, and one lookup is limited to the user id
 * from MobileContext. GetSeguidoresDisponiveisAsync lists users of the current business group who
 * do not follow yet. Salvar chooses insert or update through ExisteSolicitacaoSeguidor. Salvar and
 * Remover call UpdateDataHoraUltimaAtualizacao only after a write affects a row.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.solicitacaoproduto;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.solicitacaoseguidor
{
    public class SolicitacaoSeguidorRepository : Repository
    {
        #region Propriedades
        private static SolicitacaoSeguidorRepository _Instance;
        public static SolicitacaoSeguidorRepository Instance { get { _Instance = (_Instance == null) ? new SolicitacaoSeguidorRepository() : _Instance; return _Instance; } }
        #endregion Propriedades

        #region Métodos

        /// <summary>
        /// Lists followers newest first; the INNER JOIN leaves out any follower whose user row is
        /// missing.
        /// </summary>
        public async Task<List<SolicitacaoSeguidor>> GetSolicitacaoSeguidoresAsync(long IDSolicitacao)
        {

            String sSQL = String.Format(@"SELECT  S.IDSOLICITACAOSEGUIDOR,
                                    S.IDSOLICITACAO,
                                    S.FEEDBACK,
                                    S.IDUSUARIO,
                                    USU.NOME AS NOMEUSUARIO,
                                    S.DATAHORACADASTRO
                               FROM SOLICITACAOSEGUIDOR S 
                               INNER JOIN USUARIO USU ON (USU.IDUSUARIO = S.IDUSUARIO)
                               WHERE S.IDSOLICITACAO = {0}
                              ORDER BY S.DATAHORACADASTRO DESC", IDSolicitacao);
            return await SelectAsync<SolicitacaoSeguidor>(sSQL);
        }

        /// <summary>
        /// Returns one follower by id, or null when no row comes back. Unlike the list, it does not
        /// select DATAHORACADASTRO.
        /// </summary>
        public async Task<SolicitacaoSeguidor> GetSolicitacaoSeguidorAsync(long IDSolicitacaoSeguidor)
        {
            String sSQL = String.Format(@"SELECT S.IDSOLICITACAOSEGUIDOR,
                                    S.IDSOLICITACAO,
                                    S.FEEDBACK,
                                    S.IDUSUARIO,
                                    USU.NOME AS NOMEUSUARIO
                               FROM SOLICITACAOSEGUIDOR S 
                               INNER JOIN USUARIO USU ON (USU.IDUSUARIO = S.IDUSUARIO) 
                              WHERE S.IDSOLICITACAOSEGUIDOR = {0}", IDSolicitacaoSeguidor);

            return (await SelectAsync<SolicitacaoSeguidor>(sSQL)).FirstOrDefault();
        }

        /// <summary>
        /// The filter also uses the current user's id. It returns that user's follow row for the
        /// solicitação, or null when the user does not follow it; no name is joined.
        /// </summary>
        public async Task<SolicitacaoSeguidor> GetSolicitacaoSeguidorPorUsuarioAsync(long IDSolicitacao)
        {
            String sSQL = String.Format(@"SELECT  S.IDSOLICITACAOSEGUIDOR,
                                    S.IDSOLICITACAO,
                                    S.FEEDBACK,
                                    S.IDUSUARIO
                               FROM SOLICITACAOSEGUIDOR S 
                              WHERE S.IDSOLICITACAO = {0} AND S.IDUSUARIO = {1}", IDSolicitacao, MobileContext.Instance.getIdUsuario());

            return (await SelectAsync<SolicitacaoSeguidor>(sSQL)).FirstOrDefault();
        }

        /// <summary>
        /// Returns true for -1, a follower never stored, without deleting. Returns false when
        /// Delete removes no row, and then the last-update call is skipped.
        /// </summary>
        public bool Remover(long IDSolicitacaoSeguidor)
        {
            if (IDSolicitacaoSeguidor == -1)
                return true;

            if (this.Delete("SOLICITACAOSEGUIDOR", IDSolicitacaoSeguidor) == 0)
                return false;

            this.UpdateDataHoraUltimaAtualizacao("SOLICITACAO", "SOLICITACAOSEGUIDOR", IDSolicitacaoSeguidor);
            return true;
        }

        /// <summary>
        /// Inserts or updates; on insert the passed object receives its new id and
        /// DATAHORACADASTRO. An update can change only FEEDBACK and IDUSUARIO.
        /// </summary>
        public bool Salvar(SolicitacaoSeguidor solicitacaoSeguidor)
        {
            List<object> oLstParametro = new List<object>();
            String sSQL = null;
            Boolean bResultado = true;

            DCTipoOperacao enTipoOperacao = (ExisteSolicitacaoSeguidor(solicitacaoSeguidor.IDSolicitacaoSeguidor) == false) ? DCTipoOperacao.Inclusao : DCTipoOperacao.Alteracao;

            if (enTipoOperacao == DCTipoOperacao.Inclusao)
            {
                solicitacaoSeguidor.IDSolicitacaoSeguidor = DralaTra.getInstance().getNextID("SOLICITACAOSEGUIDOR");
                solicitacaoSeguidor.DataHoraCadastro = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual;
            }

            switch (enTipoOperacao)
            {
                case DCTipoOperacao.Inclusao:
                    {
                        sSQL = @"INSERT INTO SOLICITACAOSEGUIDOR ( IDSOLICITACAOSEGUIDOR, IDSOLICITACAO, FEEDBACK, IDUSUARIO, DATAHORACADASTRO)
                                                              VALUES (?,?,?,?,?)";
                        oLstParametro.Add(solicitacaoSeguidor.IDSolicitacaoSeguidor);
                        oLstParametro.Add(solicitacaoSeguidor.IDSolicitacao);
                        // The bool is stored as 1 or 0, the form the FEEDBACK = 1 checks in these
                        // repositories compare against.
                        oLstParametro.Add(solicitacaoSeguidor.Feedback ? 1:0);
                        oLstParametro.Add(solicitacaoSeguidor.IDUsuario);
                        oLstParametro.Add(solicitacaoSeguidor.DataHoraCadastro);

                        bResultado = Insert(sSQL, oLstParametro.ToArray()) > 0;
                        break;
                    }

                case DCTipoOperacao.Alteracao:
                    {
                        sSQL = @"UPDATE SOLICITACAOSEGUIDOR SET
                                        FEEDBACK = ?,
                                        IDUSUARIO = ?
                                  WHERE IDSOLICITACAOSEGUIDOR = ?";

                        oLstParametro.Add(solicitacaoSeguidor.Feedback ? 1 : 0);
                        oLstParametro.Add(solicitacaoSeguidor.IDUsuario);
                        oLstParametro.Add(solicitacaoSeguidor.IDSolicitacaoSeguidor);

                        bResultado = Execute(sSQL, oLstParametro.ToArray()) > 0;
                        break;
                    }
            }

            if (bResultado == true)
                this.UpdateDataHoraUltimaAtualizacao("SOLICITACAO", "SOLICITACAOSEGUIDOR", solicitacaoSeguidor.IDSolicitacaoSeguidor);

            return bResultado;
        }

        /// <summary>
        /// Returns candidate followers: users linked through USUARIOEMPRESA to a company of the
        /// current business group, excluding root users and anyone already following this
        /// solicitação.
        /// </summary>
        public async Task<List<Usuario>> GetSeguidoresDisponiveisAsync(long IDSolicitacao)
        {
            // The LEFT JOIN with WHERE SS.IDUSUARIO IS NULL keeps only users with no follow row.
            // The IDSOLICITACAO test must stay inside ON; in WHERE it would reject those null rows
            // and return nothing. DISTINCT collapses a user linked to several companies of the
            // group into one row. ROOT <> 1 also drops users whose ROOT is NULL.
            string sSQL = string.Format(@"SELECT DISTINCT U.IDUSUARIO, 
                                                     U.NOME, 
                                                     U.NOME AS DESCRICAO, 
                                                     U.LOGIN, 
                                                     U.IDPARCEIRO,  
                                                     U.EMAIL 
                                       FROM USUARIO U
                                      INNER JOIN USUARIOEMPRESA UE USING(IDUSUARIO)
                                      INNER JOIN EMPRESA E ON E.IDPARCEIRO = UE.IDPARCEIRO
                                      LEFT JOIN SOLICITACAOSEGUIDOR SS ON (U.IDUSUARIO = SS.IDUSUARIO AND SS.IDSOLICITACAO = {0})
                                      WHERE SS.IDUSUARIO IS NULL
                                      AND E.IDGRUPOEMPRESARIAL = {1} AND U.ROOT <> 1 ORDER BY U.NOME", IDSolicitacao, MobileContext.Instance.getIdGrupoEmpresarial());

            return await SelectAsync<Usuario>(sSQL);
        }

        public bool ExisteSolicitacaoSeguidor(long IDSolicitacaoSeguidor)
        {
            // An id of -1 marks an unsaved follower and is answered without a query.
            if (IDSolicitacaoSeguidor == -1)
                return false;

            return ExecuteScalar<Decimal>("SELECT COUNT(1) FROM SOLICITACAOSEGUIDOR WHERE IDSOLICITACAOSEGUIDOR = ?", IDSolicitacaoSeguidor) > 0;
        }


        #endregion Métodos
    }
}
