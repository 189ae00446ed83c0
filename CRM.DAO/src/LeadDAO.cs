/*
 * Reads and updates LEAD rows scoped by the company group that Contexto.Instance supplies.
 * PrepareSqlBuscaLead builds the filtered search SQL and binds its parameters on a query object
 * that GetLeads or GetLeadsAsync created and then open. The three Possui methods each fetch the
 * matching lead IDs and report whether any exist, so an etapa, setor or origem can be checked for
 * use before it changes. Saves go to the base class, while the conversion update writes the etapa
 * and partner columns directly with its own UPDATE.
 */
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for leads on top of AbstractDAO, which supplies the column list, key lookup and
    /// save logic.
    /// </summary>
    public class LeadDAO : AbstractDAO<Lead>
    {
        public LeadDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) 
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns active leads of the current company group that pass every non-null filter,
        /// ordered by NOME.
        /// </summary>
        public List<Lead> GetLeads(TipocCadastroLeadEnum tipoCadastro, long? IdUsuario, long? IdUnidadeFederativa, long? IDCidade, long? IDEtapa, List<long> ListIDsUsuarios)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSqlBuscaLead(oSQL, tipoCadastro, IdUsuario, IdUnidadeFederativa, IDCidade, IDEtapa, ListIDsUsuarios);

                return oSQL.Open<Lead>();
            }
        }

        public async System.Threading.Tasks.Task<List<Lead>> GetLeadsAsync(TipocCadastroLeadEnum tipoCadastro, long? IdUsuario, long? IdUnidadeFederativa, long? IDCidade, long? IDEtapa, List<long> ListIDsUsuarios)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSqlBuscaLead(oSQL, tipoCadastro, IdUsuario, IdUnidadeFederativa, IDCidade, IDEtapa, ListIDsUsuarios);

                return await oSQL.OpenAsync<Lead>();
            }
        }

        /// <summary>
        /// Unlike the search, this applies no ATIVO filter and no etapa join, so it returns
        /// inactive leads and leads with any etapa of the group.
        /// </summary>
        public List<Lead> GetTodosLeadsPorGrupoEmpresarial()
        {
            var IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes("L") + @"
                             FROM LEAD L
                             LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                             LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA =  C.IDUNIDADEFEDERATIVA
                             WHERE L.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                   ";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;

                return oSQL.Open<Lead>();

            }
        }

        public Lead GetLead(long IdLead)
        {
            return GetGeneric(IdLead);
        }


        /// <summary>
        /// Verifica se um setor está sendo utilizado por algum lead.
        /// </summary>
        /// <param name="IDSetorLead">ID do setor do lead</param>
        /// <returns>Retorna se possui ou não lead com o mesmo setor</returns>
        public bool PossuiSetorLead(long IDSetorLead)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                          IDLEAD
                             FROM LEAD 
                             WHERE IDSETORLEAD = @IDSETORLEAD 
                                   ";

                oSQL.ParamByName["IDSETORLEAD"] = IDSetorLead;

                // Every matching IDLEAD row is loaded and Any() reports whether the list is
                // non-empty; true means at least one lead points to this setor.
                return oSQL.Open<Lead>().Any();
            }

        }

        /// <summary>
        /// Verifica se uma etapa está sendo utilizada por algum lead.
        /// </summary>
        /// <param name="IDEtapaLead">ID da etapa do lead</param>
        /// <returns>Retorna se possui ou não lead com a mesma etapa</returns>
        public bool PossuiEtapaLead(long IDEtapaLead)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                          IDLEAD
                             FROM LEAD 
                             WHERE IDETAPALEAD = @IDETAPALEAD 
                                   ";

                oSQL.ParamByName["IDETAPALEAD"] = IDEtapaLead;

                // True when at least one lead row, active or not, still uses this etapa.
                return oSQL.Open<Lead>().Any();
            }

        }

        /// <summary>
        /// Verifica se uma origem está sendo utilizada por algum lead.
        /// </summary>
        /// <param name="IDTipoOrigem">ID do tipo de origem do Lead</param>
        /// <returns>Retorna se possui ou não lead com a mesmo origem</returns>
        public bool PossuiOrigemLead(long IDTipoOrigem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT
	                          IDLEAD
                             FROM LEAD 
                             WHERE IDORIGEMLEAD = @IDTIPOORIGEM 
                                   ";

                oSQL.ParamByName["IDTIPOORIGEM"] = IDTipoOrigem;

                // The parameter is named IDTIPOORIGEM but is matched against the IDORIGEMLEAD
                // column.
                return oSQL.Open<Lead>().Any();
            }

        }

        public async System.Threading.Tasks.Task<Lead> GetLeadAsync(long IdLead)
        {
            return await GetGenericAsync(IdLead);
        }

        private void PrepareSqlBuscaLead(interfaces.ISQLQuery oSQL, TipocCadastroLeadEnum tipoCadastro, long? IdUsuario, long? IdUnidadeFederativa, long? IDCidade, long? IDEtapa, List<long> ListIDsUsuarios)
        {
            var IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;

            string sqlWhereAdicional = "";

            if (IdUsuario != null)
            {
                sqlWhereAdicional += " AND L.IDUSUARIO = @IDUSUARIO";
            }

            if (IdUnidadeFederativa != null)
            {
                sqlWhereAdicional += " AND UF.IDUNIDADEFEDERATIVA = @IDUNIDADEFEDERATIVA";
            }

            if (IDCidade != null)
            {
                sqlWhereAdicional += " AND L.IDCIDADE = @IDCIDADE";
            }
            if (IDEtapa != null)
            {
                sqlWhereAdicional += " AND L.IDETAPALEAD = @IDETAPA";
            }
            if (ListIDsUsuarios != null && ListIDsUsuarios.Count > 0)
            {
                sqlWhereAdicional += " AND L.IDUSUARIO IN (" + string.Join(",", ListIDsUsuarios) + ")";
            }

            // The INNER JOIN to ETAPALEAD with EL.ATIVO = 1 leaves out leads whose etapa is
            // inactive or missing, and PARCEIRO is joined with no column selected from it.
            oSQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes("L") + @"
                             FROM LEAD L
                             INNER JOIN ETAPALEAD EL ON EL.IDETAPALEAD = L.IDETAPALEAD AND EL.ATIVO = 1
                             LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                             LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA =  C.IDUNIDADEFEDERATIVA
                             LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                             WHERE L.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL 
                                   AND L.ATIVO = 1
                                   " + sqlWhereAdicional + @"
                                   ORDER BY NOME ASC";

            // All five parameters are assigned even when their clause was not appended, with null
            // for the filters that were left out.
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
            oSQL.ParamByName["IDUSUARIO"] = IdUsuario;
            oSQL.ParamByName["IDUNIDADEFEDERATIVA"] = IdUnidadeFederativa;
            oSQL.ParamByName["IDCIDADE"] = IDCidade;
            oSQL.ParamByName["IDETAPA"] = IDEtapa;
        }

        public void Salvar(Lead _Lead)
        {
            // Insert or update is decided by the base class SaveChanges.
            SaveChanges(_Lead);
        }

        public async System.Threading.Tasks.Task SalvarAsync(Lead _Lead)
        {
            await SaveChangesAsync(_Lead);
        }

        /// <summary>
        /// Marca o lead como convertido e vincula o parceiro
        /// </summary>
        /// <param name="IDLead"></param>
        /// <param name="IDParceiro"></param>
        public void AtualizarStatusConverterLead(long IDLead, long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Sets IDETAPALEAD to the fixed value -2 and links the partner; the search query
                // lists the lead afterwards only if an active ETAPALEAD row with that ID exists,
                // and no affected-row count is checked here.
                oSQL.SQL = @"UPDATE LEAD SET IDETAPALEAD = -2, IDParceiro = @IDPARCEIRO WHERE IDLEAD = @IDLEAD";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDLEAD"] = IDLead;
                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Retorna a região de acordo com a cidade.
        /// </summary>
        public Cidaderegiao VerificaRegiaoCidade(long idregiao, long? idcidade = null)
        {
            string sqlWhereadicional = "";
            if (idcidade != null)
            {
                sqlWhereadicional = @" AND IDCIDADE = @IDCIDADE";
            }

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDCIDADEREGIAO
                             FROM CIDADEREGIAO
                             WHERE IDREGIAO = @IDREGIAO " + sqlWhereadicional + " ";
                oSQL.ParamByName["IDREGIAO"] = idregiao;
                // IDCIDADE is bound even when it is null and the clause using it was not added.
                oSQL.ParamByName["IDCIDADE"] = idcidade;


                return oSQL.OpenFirstOrDefault<Cidaderegiao>();
            }
        }

    }
}
