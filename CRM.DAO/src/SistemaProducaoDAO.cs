/*
 * Reads and writes rows of the SISTEMAPRODUCAO table and checks whether other tables or rows
 * conflict with them. Each query method gets a new query object from Contexto.Util on the DAO's
 * TransactionDB, sets its SQL text and named parameters, and maps the result rows into
 * SistemaProducao objects. The using blocks dispose the query objects. Lookups by id and saving
 * are passed on to the AbstractDAO base class.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using _Interfaces = CRM.DAO.interfaces;


namespace CRM.DAO.dao
{
    public class SistemaProducaoDAO : AbstractDAO<SistemaProducao>
    {
        /// <summary>
        /// TransactionDB and Controller go to the base constructor, and the query methods later
        /// read TransactionDB from the base.
        /// </summary>
        public SistemaProducaoDAO(
            _Interfaces.ITransactionDB TransactionDB = default(_Interfaces.ITransactionDB),
            DralaTraController Controller = default(DralaTraController),
            int LimitResultados = default(int)
        ) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Returns every row, active or inactive, with the column list that
        /// GetStringPersistableAttributes builds.
        /// </summary>
        public List<SistemaProducao> GetSistemaProducaoList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes() + @"
                             FROM SISTEMAPRODUCAO";

                return oSQL.Open<SistemaProducao>();
            }


        }

        public SistemaProducao GetSistemaProducao(long IdSistemaProducao)
        {

            // The single-row read by id is done by the base class's GetGeneric.
            return GetGeneric(IdSistemaProducao);

        }

        public async System.Threading.Tasks.Task<SistemaProducao> GetAsyncOperadora
            (long IdOperadora)
        {
            // This is the same id lookup as GetSistemaProducao, awaited through the base class's
            // async variant.
            return await GetGenericAsync(IdOperadora);
        }
        public void Salvar(SistemaProducao sistemaProducao)
        {

            SaveChanges(sistemaProducao);

        }

        /// <summary>
        /// The row is deleted whether or not inspection rows still reference it; PossuiRebanho is
        /// the check for those references.
        /// </summary>
        public void Excluir(long IdSistemaProducao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = "DELETE FROM SISTEMAPRODUCAO WHERE IDSISTEMAPRODUCAO = @IDSISTEMAPRODUCAO";
                oSQL.ParamByName["IDSISTEMAPRODUCAO"] = IdSistemaProducao;
                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Returns true when at least one VISTORIAREBANHOLEITEIRO row carries this id. Only the
        /// first row is read, so the number of matches does not change the result.
        /// </summary>
        public bool PossuiRebanho(long IdSistemaProducao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT IDSISTEMAPRODUCAO
                             FROM VISTORIAREBANHOLEITEIRO
                            WHERE IDSISTEMAPRODUCAO = @IDSISTEMAPRODUCAO
                            ";
                oSQL.ParamByName["IDSISTEMAPRODUCAO"] = IdSistemaProducao;

                return oSQL.OpenFirstOrDefault<SistemaProducao>() != null;
            }
        }

        public List<SistemaProducao> GetSistemaProducaoListDescricao(string descricao)
        {

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {

                string totalStrings = "";

                // A null or empty descricao leaves out the filter, so the query returns every
                // active row.
                if (!string.IsNullOrEmpty(descricao))
                {

                    totalStrings = " AND UPPER(DESCRICAO) LIKE UPPER(@DESCRICAO)";

                }

                oSQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes() + @"
                             FROM SISTEMAPRODUCAO
                             WHERE ATIVO = 1
                             " + totalStrings;

                // The parameter is set only when the LIKE clause was added above, so the SQL and
                // its parameters stay in step. With "lei", the pattern becomes "%lei%". Both sides
                // go through UPPER, so it matches "Leite" in any case.
                if (!string.IsNullOrEmpty(descricao))
                {
                    oSQL.ParamByName["DESCRICAO"] = "%" + descricao + "%";
                }

                return oSQL.Open<SistemaProducao>();
            }

        }

        public async System.Threading.Tasks.Task<List<SistemaProducao>> GetSistemaProducaoListAndroidAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Only the id and description columns are selected, so the other properties keep
                // their default values.
                oSQL.SQL = @"SELECT
	                        IDSISTEMAPRODUCAO, DESCRICAO
                             FROM SISTEMAPRODUCAO
                             WHERE ATIVO = 1";

                return await oSQL.OpenAsync<SistemaProducao>(false);
            }

        }

        public List<SistemaProducao> GetSistemaProducaoListAndroid()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // This uses the same ATIVO filter as the async version but selects every
                // persistable column.
                oSQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes() + @"
                             FROM SISTEMAPRODUCAO
                            WHERE ATIVO = 1";

                return oSQL.Open<SistemaProducao>();
            }

        }

        /// <summary>
        /// Returns true when some row has exactly this description. The test uses = instead of the
        /// UPPER/LIKE search above. When an id is given, that row is left out, so a record that
        /// keeps its own description is not counted as a duplicate.
        /// </summary>
        public bool PossuiSistemaComMesmasDescricao(string Descricao, long? IdSISTEMAPRODUCAO = null)
        {
            var descricao = default(SistemaProducao);

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                string strIdSistemaProducao = IdSISTEMAPRODUCAO.HasValue ? " AND IDSISTEMAPRODUCAO <> @IDSISTEMAPRODUCAO" : string.Empty;

                oSQL.SQL = @"SELECT IDSISTEMAPRODUCAO,
                                DESCRICAO
                             FROM SISTEMAPRODUCAO
                             WHERE DESCRICAO = @DESCRICAO 
                            " + strIdSistemaProducao;

                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDSISTEMAPRODUCAO"] = IdSISTEMAPRODUCAO;

                descricao = oSQL.OpenFirstOrDefault<SistemaProducao>();
            }
            return descricao != null;
        }

    }
}
