/*
 * Lists activity-flow follow-up records with their flow, harvest, partner, property and field
 * details, limited to what the current user may see. GetListAsync starts from a fixed SQL string
 * holding the access rules and a restriction on who created each record. It then binds the user
 * and branch from the global context and appends one AND clause for each optional parameter that
 * has a value. DISTINCT collapses the repeated rows the joins on access profiles, branches and
 * futures contracts can produce.
 */
using CRM.DAO.utils;
using CRM.Entidades.container;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using System.Threading.Tasks;
using CRM.Entidades.enums;

namespace CRM.DAO.dao
{
    public class ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO : AbstractDAO<ContainerBuscaFluxoDeAtividadeAcompanhamento>
    {

        public ContainerBuscaFluxoDeAtividadeAcompanhamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// IDsUsuariosHierarquia must not be null. The method adds the current user's id to that
        /// same list, so the caller sees the extra id after the call.
        /// </summary>
        public async Task<List<ContainerBuscaFluxoDeAtividadeAcompanhamento>> GetListAsync(ContainerBuscaFluxoDeAtividadeAcompanhamentoParam Parametros, List<long> IDsUsuariosHierarquia)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Adding the current user keeps the creator filter from ever being IN(). For
                // example, hierarchy [12, 15] with user 9 gives IN(12,15,9), and an empty list
                // gives IN(9).
                IDsUsuariosHierarquia.Add(Contexto.Instance.IDUsuario);
                                
                // A record passes the access check in three cases: the user holds a web profile at
                // the current branch tied to the flow's mobile access profile, the flow has no
                // mobile access profile in force today (a null end date counts as in force), or a
                // futures contract on the flow belongs to the user. The INNER JOIN on
                // FLUXODEATIVIDADEFILIAL drops flows that have no branch row.
                oSQL.SQL = @"SELECT DISTINCT FAA.IDFLUXODEATIVIDADEACOMPANHAMENTO,
	                                 FA.IDFLUXODEATIVIDADE,
	                                 FA.DESCRICAO AS FLUXO,
	                                 FAA.IDSAFRA,
	                                 S.DESCRICAO AS SAFRA,
	                                 P.IDPARCEIRO,
	                                 P.NOME AS PARCEIRO,
	                                 PR.IDPROPRIEDADE,
	                                 PR.DESCRICAO AS PROPRIEDADE,
	                                 FAA.DATAINICIOVIGENCIA AS DATAINICIO,
	                                 FAA.DATAFIMVIGENCIA AS DATATERMINO,
	                                 TF.NOME AS TALHAOFISICO,
	                                 TF.AREA AS AREAPLANTIO,
	                                 TF.IDTALHAOFISICO,
	                                 PR.AREATOTAL AS AREA,
	                                 FAA.SITUACAO
                                FROM FLUXODEATIVIDADEACOMPANHAMENTO FAA 
	                           INNER JOIN FLUXODEATIVIDADE FA ON FA.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE 
	                           INNER JOIN SAFRA S ON S.IDSAFRA = FAA.IDSAFRA
	                           INNER JOIN PARCEIRO P ON FAA.IDPARCEIRO = P.IDPARCEIRO
	                           INNER JOIN PROPRIEDADE PR ON FAA.IDPROPRIEDADE = PR.IDPROPRIEDADE
	                            LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = FAA.IDTALHAOFISICO
                        LEFT JOIN FLUXODEATIVIDADEPERFILACESSOMOVEL FAPAM ON FAPAM.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE
                        INNER JOIN FLUXODEATIVIDADEFILIAL FAF ON FAF.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE
                        LEFT JOIN PERFILUSUARIOFILIALWEB PUFW ON PUFW.IDPERFILACESSOWEB = FAPAM.IDPERFILACESSOWEB
                        LEFT JOIN CONTRATOFUTURO CF ON CF.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE 
                    WHERE 
                        (
                              (
                                (PUFW.IDFILIAL = @IDFILIAL AND PUFW.IDUSUARIO = @IDUSUARIO)
	                            OR NOT EXISTS (SELECT 1 
			                               FROM FLUXODEATIVIDADEPERFILACESSOMOVEL FLUXO_ACESSO
			                               WHERE FLUXO_ACESSO.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE
			                               AND CURRENT_DATE BETWEEN FLUXO_ACESSO.DATAINICIOVIGENCIA AND COALESCE(FLUXO_ACESSO.DATAFIMVIGENCIA, CURRENT_DATE))
                              ) 
                              OR CF.IDUSUARIO = @IDUSUARIO
                        )
                        AND FAA.IDUSUARIOCADASTRO IN (" + string.Join(",", IDsUsuariosHierarquia) + @")";

                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                // The branch comes from the global context, not from the parameters object.
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

                // Each optional filter is appended after the IN(...) clause, so all of them
                // combine with AND.
                if (Parametros.IDParceiro != null)
                {
                    oSQL.SQL += " AND FAA.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = Parametros.IDParceiro.Value;
                }

                if (Parametros.IDFluxoDeAtividade != null)
                {
                    oSQL.SQL += " AND FA.IDFLUXODEATIVIDADE = @IDFLUXODEATIVIDADE";
                    oSQL.ParamByName["IDFLUXODEATIVIDADE"] = Parametros.IDFluxoDeAtividade.Value;
                }

                if (Parametros.IDPropriedade != null)
                {
                    oSQL.SQL += " AND FAA.IDPROPRIEDADE = @IDPROPRIEDADE";
                    oSQL.ParamByName["IDPROPRIEDADE"] = Parametros.IDPropriedade.Value;
                }

                if (Parametros.IDSafra != null)
                {
                    oSQL.SQL += " AND FAA.IDSAFRA = @IDSAFRA";
                    oSQL.ParamByName["IDSAFRA"] = Parametros.IDSafra.Value;
                }

                if (Parametros.IDPlanoSafra != null)
                {
                    oSQL.SQL += " AND FAA.IDPLANOSAFRA = @IDPLANOSAFRA";
                    oSQL.ParamByName["IDPLANOSAFRA"] = Parametros.IDPlanoSafra.Value;
                }

                // SEM_PLANTIO is handled like an absent situation: no SITUACAO clause is added,
                // and records of every situation are returned.
                if (Parametros.Situacao != null && Parametros.Situacao.Value != FluxoDeAtividadeAcompanhamentoSituacao.SEM_PLANTIO)
                {
                    oSQL.SQL += " AND FAA.SITUACAO = @SITUACAO";
                    oSQL.ParamByName["SITUACAO"] = Parametros.Situacao.Value;
                }

                // The await finishes before the using block disposes the query object.
                return await oSQL.OpenAsync<ContainerBuscaFluxoDeAtividadeAcompanhamento>(false);
            }
        }
    }
}
