/*
 * Saves CAMPOMAPEAMENTODADOS rows and reads them by parent mapping or by validity. It also tests
 * whether a given record is referenced by any of these rows. Queries alias the table as CMD for
 * the column list from GetStringPersistableAttributes, and each call opens and disposes its own
 * ISQLQuery. Salvar draws a new ID from Controller.GetNextID only for rows that GetGenericExists
 * does not find.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampoMapeamentoDadosDAO : AbstractDAO<CampoMapeamentoDados>
    {
        public CampoMapeamentoDadosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public void Salvar(CampoMapeamentoDados CampoMapeamentoDados)
        {
            if (!GetGenericExists(CampoMapeamentoDados))
            {
                CampoMapeamentoDados.IDCampoMapeamentoDados = Controller.GetNextID(CampoMapeamentoDados.__TableName);
            }

            SaveChanges(CampoMapeamentoDados);
        }

        /// <summary>
        /// Returns the fields that belong to one MAPEAMENTODADOS parent.
        /// </summary>
        public List<CampoMapeamentoDados> GetListByIDMapeamentoDados(long IDMapeamentoDados)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CMD")}
                                    FROM CAMPOMAPEAMENTODADOS CMD
                               WHERE CMD.IDMAPEAMENTODADOS = @IDMAPEAMENTODADOs";

                oSQL.ParamByName["IDMAPEAMENTODADOS"] = IDMapeamentoDados;

                return oSQL.Open<CampoMapeamentoDados>();
            }
        }

        /// <summary>
        /// Keeps only rows whose parent MAPEAMENTODADOS has ATIVO = 1 and whose validity window
        /// contains today. DATE() drops the time, so both ends count as whole days. A null
        /// DATAFIMVIGENCIA is replaced by CURRENT_DATE, which leaves the window open-ended. For
        /// example, a row that started yesterday with no end date is included, and one that starts
        /// tomorrow is not.
        /// </summary>
        public async Task<List<CampoMapeamentoDados>> GetListVigentesAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CMD")}
                                    FROM CAMPOMAPEAMENTODADOS CMD
                                INNER JOIN MAPEAMENTODADOS MPD ON MPD.IDMAPEAMENTODADOS = CMD.IDMAPEAMENTODADOS AND MPD.ATIVO = 1
                                WHERE CURRENT_DATE BETWEEN DATE(CMD.DATAINICIOVIGENCIA) AND COALESCE(DATE(CMD.DATAFIMVIGENCIA), CURRENT_DATE)";

                return await oSQL.OpenAsync<CampoMapeamentoDados>();
            }
        }

        /// <summary>
        /// Answers whether any mapping field points at the given CampoFuncionalidade. Only the
        /// first matching row is read, and the result is true when that read is not null.
        /// </summary>
        public bool GetExistByIDCampoFuncionalidade(long IDCampoFuncionalidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CMD")}
                                    FROM CAMPOMAPEAMENTODADOS CMD
                               WHERE CMD.IDCAMPOFUNCIONALIDADE = @IDCAMPOFUNCIONALIDADE";

                oSQL.ParamByName["IDCAMPOFUNCIONALIDADE"] = IDCampoFuncionalidade;

                return oSQL.OpenFirstOrDefault<CampoMapeamentoDados>() != null;
            }
        }

        /// <summary>
        /// Runs the same existence test as GetExistByIDCampoFuncionalidade, keyed on
        /// IDFINALIDADERETENCAO instead.
        /// </summary>
        public bool GetExistByIDFinalidadeRetencao(long IDFinalidadeRetencao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CMD")}
                                    FROM CAMPOMAPEAMENTODADOS CMD
                               WHERE CMD.IDFINALIDADERETENCAO = @IDFINALIDADERETENCAO";

                oSQL.ParamByName["IDFINALIDADERETENCAO"] = IDFinalidadeRetencao;

                return oSQL.OpenFirstOrDefault<CampoMapeamentoDados>() != null;
            }
        }
    }
}
