/*
 * Reads expense exceptions (EXCECAODEDESPESA) limited to the business group and user held in
 * Contexto.Instance, and finds the exception that applies to a given user, expense and date.
 * PreparaSQLGet builds the shared joined query used by Get, GetExcecaoDeDespesa, GetList and
 * GetListAsync, and can narrow it to one ID. The grid query repeats the same joins and adds a flag
 * for current validity. GetPorIDUsuarioEDespesa reads the plain persistable columns instead and
 * has no group or user filter.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CRM.DAO.dao
{

    public class ExcecaoDeDespesaDAO : AbstractDAO<ExcecaoDeDespesa>
    {
        public ExcecaoDeDespesaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Group and creator are bound from Contexto.Instance, so the results depend on who is
        /// logged in. The inner joins drop any exception whose user, expense or group row is
        /// absent. USUARIODDESCRICAO combines name and login: NOME 'X' with LOGIN 'y' gives 'X
        /// (y)'.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDExcecaoDeDespesa = null)
        {
            oSQL.SQL = @" SELECT EDP.*,
                                U.NOME || ' (' || U.LOGIN || ')' AS USUARIODDESCRICAO,
                                D.DESCRICAO AS DESPESADESCRICAO
                                FROM EXCECAODEDESPESA EDP
                            JOIN USUARIO U ON EDP.IDUSUARIO = U.IDUSUARIO
                            JOIN DESPESA D ON EDP.IDDESPESA = D.IDDESPESA
                            JOIN GRUPOEMPRESARIAL GE ON EDP.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL
                            WHERE EDP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                            AND EDP.IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO";
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
            oSQL.ParamByName["IDUSUARIOCADASTRO"] = Contexto.Instance.IDUsuario;

            // The ID clause is appended after the base text, so it is ANDed with the group and
            // creator filters. With a null ID the query is not limited by key.
            if (IDExcecaoDeDespesa != null)
            {
                oSQL.SQL += " AND IDEXCECAODEDESPESA = @IDEXCECAODEDESPESA ";
                oSQL.ParamByName["IDEXCECAODEDESPESA"] = IDExcecaoDeDespesa;
            }
        }
        /// <summary>
        /// With no ID, this returns the first row the limited query yields rather than one specific
        /// exception.
        /// </summary>
        public ExcecaoDeDespesa Get(long? IDExcecaoDeDespesa = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDExcecaoDeDespesa);

                return oSQL.OpenFirstOrDefault<ExcecaoDeDespesa>();
            }
        }
        public List<ExcecaoDeDespesa> GetEListxcecaoDeDespesaGrid()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // VIGENTE treats a missing start or end date as today, so open-ended ranges count
                // as current. For a row that ended yesterday the test becomes today BETWEEN today
                // AND yesterday, which is false.
                oSQL.SQL = @"SELECT EDP.*,
                               U.NOME || ' (' || U.LOGIN || ')' AS USUARIODDESCRICAO,
                               D.DESCRICAO AS DESPESADESCRICAO,
                                CURRENT_DATE BETWEEN COALESCE(EDP.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(EDP.DATAFIMVIGENCIA, CURRENT_DATE)  VIGENTE
                            FROM EXCECAODEDESPESA EDP
                             JOIN USUARIO U ON EDP.IDUSUARIO = U.IDUSUARIO
                             JOIN DESPESA D ON EDP.IDDESPESA = D.IDDESPESA
                             JOIN GRUPOEMPRESARIAL GE ON EDP.IDGRUPOEMPRESARIAL = GE.IDGRUPOEMPRESARIAL
                           WHERE  EDP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                 AND EDP.IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = Contexto.Instance.IDUsuario;
                return oSQL.Open<ExcecaoDeDespesa>();
            }
        }

        public ExcecaoDeDespesa GetExcecaoDeDespesa(long IDExcecaoDeDespesa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDExcecaoDeDespesa);

                return oSQL.OpenFirstOrDefault<ExcecaoDeDespesa>();
            }
        }

        /// <summary>
        /// The date must fall inside the validity range. A missing end date is replaced by today's
        /// date text with ' 00:00:00' appended. A missing start date, or a null data, makes BETWEEN
        /// unknown, so that row is not returned. Only one row is read even if several ranges
        /// overlap.
        /// </summary>
        public ExcecaoDeDespesa GetPorIDUsuarioEDespesa(long iDUsuario, long IDDespesa, DateTime? data)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM EXCECAODEDESPESA 
                               WHERE IDUSUARIO = @IDUSUARIO
                                 AND IDDESPESA = @IDDESPESA
                                 AND @DATA BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE || ' 00:00:00')";
                oSQL.ParamByName["IDUSUARIO"] = iDUsuario;
                oSQL.ParamByName["IDDESPESA"] = IDDespesa;
                oSQL.ParamByName["DATA"] = data;
                return oSQL.OpenFirstOrDefault<ExcecaoDeDespesa>();
            }
        }
        public List<ExcecaoDeDespesa> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, null);

                return oSQL.Open<ExcecaoDeDespesa>();
            }
        }

        public async Task<List<ExcecaoDeDespesa>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, null);

                return await oSQL.OpenAsync<ExcecaoDeDespesa>();
            }
        }

    }

}
