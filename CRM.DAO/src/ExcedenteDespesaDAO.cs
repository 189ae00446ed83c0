/*
 * Reads expense excess records (EXCEDENTEDESPESA) in three ways: by the current business group
 * from Contexto.Instance; for a grid that adds user and expense names and a validity flag; or for
 * one user and expense pair. Every method opens and disposes its own query on the DAO's
 * TransactionDB.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ExcedenteDespesaDAO : AbstractDAO<ExcedenteDespesa>
    {
        public ExcedenteDespesaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public List<ExcedenteDespesa> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM EXCEDENTEDESPESA
                            WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<ExcedenteDespesa>();
            }
        }
        public List<ExcedenteDespesa> GetListGrid()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Columns carry the ED prefix because joined tables are also selected. VIGENTE
                // compares dates only, without the time part. A null end counts as now, so a range
                // that started on a past day and has no end is current. A null start makes the
                // flag null.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("ED")}, U.NOME AS USUARIODESCRICAO, D.DESCRICAO AS DESPESADESCRICAO,
                                    DATE(CURRENT_TIMESTAMP) BETWEEN DATE(ED.DATAHORAINICIOVIGENCIA) AND DATE(COALESCE(ED.DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)) AS VIGENTE
                                FROM EXCEDENTEDESPESA ED
                                INNER JOIN USUARIO U ON U.IDUSUARIO = ED.IDUSUARIO
                                INNER JOIN DESPESA D ON D.IDDESPESA = ED.IDDESPESA
                                WHERE ED.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                return oSQL.Open<ExcedenteDespesa>();
            }

        }

        /// <summary>
        /// Unlike the other two reads, this one has no group filter and no validity filter, so
        /// every row for the pair is returned whatever its dates.
        /// </summary>
        public List<ExcedenteDespesa> GetPorIDUsuarioEDespesa(long IDUsuario, long IDDespesa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM EXCEDENTEDESPESA 
                               WHERE IDUSUARIO = @IDUSUARIO
                                 AND IDDESPESA = @IDDESPESA";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDDESPESA"] = IDDespesa;
                return oSQL.Open<ExcedenteDespesa>();
            }
        }

    }
}
