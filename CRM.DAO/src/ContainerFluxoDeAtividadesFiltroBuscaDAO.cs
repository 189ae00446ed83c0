/*
 * Lists the activity-flow follow-ups the current user may see, with flow, partner, property and
 * harvest descriptions, narrowed by optional filters. The base query admits a follow-up when the
 * user's access profile covers the flow in the current branch, or when the user is on a future
 * contract linked to that flow. Each filter that is set appends one AND clause and binds its
 * parameter, so the clauses and parameters always stay paired. The query runs synchronously and
 * returns every matching row.
 */
using System.Collections.Generic;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.enums;

namespace CRM.DAO.dao
{
    public class ContainerFluxoDeAtividadesFiltroBuscaDAO : AbstractDAO<ContainerFluxoDeAtividadesFiltroBusca>
    {
        public ContainerFluxoDeAtividadesFiltroBuscaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public List<ContainerFluxoDeAtividadesFiltroBusca> GetDadosFluxoAcomapanhamento(ContainerFluxoDeAtividadesFiltro Filtros)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // DISTINCT is needed because the joins to access profiles, branches, user profiles
                // and future contracts can multiply the rows of a single follow-up. The INNER JOIN
                // to FLUXODEATIVIDADEFILIAL excludes flows with no branch entry. WHERE 1 = 1 lets
                // every later clause begin with AND.
                oSQL.SQL = @"SELECT DISTINCT
                                FAA.SITUACAO AS SITUACAOINT,
                                FAA.IDFLUXODEATIVIDADE,
                                FA.DESCRICAO AS FLUXODEATIVIDADEDESCRICAO,
                                FAA.IDPARCEIRO,
                                P.NOME AS PARCEIRODESCRICAO,
                                FAA.IDPROPRIEDADE,
                                PROP.DESCRICAO AS PROPRIEDADEDESCRICAO,
                                FAA.IDSAFRA,
                                S.DESCRICAO AS SAFRADESCRICAO
                            FROM FLUXODEATIVIDADEACOMPANHAMENTO FAA
                                INNER JOIN FLUXODEATIVIDADE FA ON FA.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE

                                INNER JOIN FLUXODEATIVIDADEPERFILACESSO FAPA ON FAPA.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE
                                INNER JOIN FLUXODEATIVIDADEFILIAL FAF ON FAF.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE
                                INNER JOIN PERFILUSUARIOFILIALWEB PUFW ON PUFW.IDPERFILACESSOWEB = FAPA.IDPERFILACESSOWEB
                                LEFT JOIN CONTRATOFUTURO CF ON CF.IDFLUXODEATIVIDADE = FAA.IDFLUXODEATIVIDADE 

                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = FAA.IDPARCEIRO
                                INNER JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = FAA.IDPROPRIEDADE
                                INNER JOIN SAFRA S ON S.IDSAFRA = FAA.IDSAFRA
                            WHERE 1 = 1

                            AND ((PUFW.IDFILIAL = @IDFILIAL AND PUFW.IDUSUARIO = @IDUSUARIO) OR CF.IDUSUARIO = @IDUSUARIO) ";

                // User and branch come from the session context, not from Filtros, so the same
                // filters give different results for different logged-in users.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;

                if (Filtros.Situacao != FluxoDeAtividadeAcompanhamentoSituacao.Todos)
                {
                    oSQL.SQL += " AND FAA.SITUACAO = @SITUACAO ";
                    oSQL.ParamByName["SITUACAO"] = (int)Filtros.Situacao;
                }

                // A null filter object adds no clause. When set, only its id is used, so the other
                // fields of the object have no effect.
                if (Filtros.FluxoDeAtividade != null)
                {
                    oSQL.SQL += " AND FAA.IDFLUXODEATIVIDADE = @IDFLUXODEATIVIDADE ";
                    oSQL.ParamByName["IDFLUXODEATIVIDADE"] = Filtros.FluxoDeAtividade.IDFluxoDeAtividade;
                }

                if (Filtros.Parceiro != null)
                {
                    oSQL.SQL += " AND FAA.IDPARCEIRO = @IDPARCEIRO ";
                    oSQL.ParamByName["IDPARCEIRO"] = Filtros.Parceiro.IDParceiro;
                }

                if (Filtros.Propriedade != null)
                {
                    oSQL.SQL += " AND FAA.IDPROPRIEDADE = @IDPROPRIEDADE ";
                    oSQL.ParamByName["IDPROPRIEDADE"] = Filtros.Propriedade.IDPropriedade;
                }

                if (Filtros.Safra != null)
                {
                    oSQL.SQL += " AND FAA.IDSAFRA = @IDSAFRA ";
                    oSQL.ParamByName["IDSAFRA"] = Filtros.Safra.IDSafra;
                }

                // Rows are returned in whatever order the database produces, since no ORDER BY is
                // added.
                return oSQL.Open<ContainerFluxoDeAtividadesFiltroBusca>();
            }
        }
    }
}
